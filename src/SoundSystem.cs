/*
 * Picks a looping background clip from where the first-person camera sits relative to the water
 * surface and cross-fades to it, and plays one-shot effects on the same AudioSource. PlayerUpdate
 * runs on each PlayerStats.playerUpdate event, PlayBackGround starts at most one MusicSwap
 * coroutine at a time, and _musicSwap is the flag they share. MySingleton's masterVolume is both
 * the fade ceiling and the scale for the event-driven one-shots.
 */
using UnityEngine;
using System.Collections;
using GameEvents;
using GALMEZA.Patterns;

[RequireComponent(typeof(AudioSource))]
public class SoundSystem : MonoBehaviour
{
    public static SoundSystem instance;

    private Transform WaterTransform
    {
        get
        {
            // With no GameWater instance the water height is taken from this object's own
            // transform.
            if (GameWater.instance == null)
            {
                return transform;
            }

            return GameWater.instance.transform;
        }
    }
    private Transform _cam;
    private bool _underwater;

    private Transform Camera
    {
        get
        {
            // Fetched lazily and cached; it is re-read only while _cam compares equal to null, so
            // until the settings camera exists PlayerUpdate does nothing.
            if (_cam == null && SettingsController.Instance.FPCamera != null)
            {
                _cam = SettingsController.Instance.FPCamera.transform;
            }

            return _cam;
        }
    }

    [SerializeField]
    private AudioSource audioSource;

    public AudioClip buttonClickSound;
    public AudioClip eatSound;
    public AudioClip gameOverSound;
    public AudioClip goldSound;

    public bool isInCave = false;

    public AudioClip lionAttackSound;
    private IEnumerator _musicSwap;
    public AudioClip openInventorySound;
    public AudioClip placeSound;
    public Transform player;
    public AudioClip takeCoinSound;
    public AudioClip takeHpBottleSound;
    public AudioClip takeItemSound;

    public AudioClip underwater;
    public AudioClip beach;
    public AudioClip jungleDay;
    public AudioClip jungleNight;

    void Awake()
    {
        instance = this;
    }

    void PlayerUpdate()
    {
        if (Camera) {
            // The lens starts drying when the camera comes up out of the water.
            if (_underwater && Camera.position.y >= WaterTransform.position.y)
                EventManager.Instance.DryLense();
            _underwater = Camera.position.y < WaterTransform.position.y;
            // Three height bands: below the surface plays underwater, up to 2.1 above it plays
            // beach, and higher plays jungle by day or night; with water at y 0, a camera at 1.5
            // gets beach and one at 3 gets jungle.
            if(Camera.position.y < WaterTransform.position.y) {
                PlayBackGround(this.underwater);
            }
            else if (Camera.position.y < WaterTransform.position.y + 2.1f) {
                PlayBackGround(this.beach);
            }
            else {
                if(SunController.isNight()) {
                    PlayBackGround(this.jungleNight);
                } else {
                    PlayBackGround(this.jungleDay);
                }
            }
        }
    }

    public void SetVolume(float value)
    {
        MySingleton.Instance.masterVolume = value;
        audioSource.volume = value;
    }

    public void SetVolume(bool state)
    {
        SetVolume(state ? 1 : 0);
    }

    public void PlayBackGround(AudioClip clip)
    {
        if (this.audioSource.clip == clip) {
            return;
        }

        // A request arriving during a swap is dropped, not queued; it takes effect only if
        // PlayBackGround is called again after _musicSwap clears.
        if (_musicSwap != null)
            return;

        _musicSwap = MusicSwap(clip);
        StartCoroutine(_musicSwap);
    }

    IEnumerator MusicSwap(AudioClip clip)
    {
        // At zero master volume nothing is faded or switched and the flag is cleared, so the old
        // clip stays set and a later call tries again.
        if (MySingleton.Instance.masterVolume == 0f)
        {
            this._musicSwap = null;
            yield break;
        }
        // 30 steps of 0.03 s and 0.03 volume, about 0.9 s each way. From 1.0 it dips to about 0.1
        // and returns to 1.0; volume is clamped to 0..1, so from 0.5 it bottoms at 0, and the rise
        // stops at the set volume.
        for (int i = 0; i < 30; i++)
        {
            yield return new WaitForSeconds(0.03f);
            audioSource.volume = audioSource.volume - 0.03f;
        }

        // The clip changes at the bottom of the fade, so the switch happens at low volume.
        audioSource.clip = clip;
        audioSource.Play();

        for (int i = 0; i < 30; i++)
        {
            yield return new WaitForSeconds(0.03f);
            audioSource.volume = Mathf.Min(audioSource.volume + 0.03f, MySingleton.Instance.masterVolume);
        }

        // Clearing the flag last is what lets the next PlayBackGround start a swap.
        this._musicSwap = null;
    }

    public void PlayOneshot(AudioClip clip, float volume)
    {
        audioSource.PlayOneShot(clip, volume);
    }

    public void playLionAttackSound()
    {
        audioSource.PlayOneShot(this.lionAttackSound, 1f);
    }

    public void playButtonSound()
    {
        audioSource.PlayOneShot(buttonClickSound);
    }

    public void playInventoryOpenSound()
    {
        audioSource.PlayOneShot(openInventorySound);
    }

    public void playTakeItemSound()
    {
        audioSource.PlayOneShot(takeItemSound);
    }

    public void playTakeCoinSound()
    {
        audioSource.PlayOneShot(takeCoinSound);
    }

    public void playGameOverSound()
    {
        audioSource.PlayOneShot(gameOverSound);
    }

    private void OnEnable()
    {
        EventManager.Instance.onEat += PlayEatSound;
        EventManager.Instance.onFinishAddingGold += OnFinishAddingGold;
        EventManager.Instance.setSoundEnabled += this.SetVolume;
        PlayerStats.playerUpdate += PlayerUpdate;
    }

    private void OnDisable()
    {
        EventManager.Instance.onEat -= PlayEatSound;
        EventManager.Instance.onFinishAddingGold -= OnFinishAddingGold;
        EventManager.Instance.setSoundEnabled -= this.SetVolume;
        PlayerStats.playerUpdate -= PlayerUpdate;
    }

    void OnFinishAddingGold(object sender, IntValue e)
    {
        // Event-driven one-shots are scaled by masterVolume, while the play helpers above use the
        // default or a fixed scale.
        this.audioSource.PlayOneShot(goldSound, MySingleton.Instance.masterVolume);
    }

    private void PlayEatSound(int id)
    {
        this.audioSource.PlayOneShot(eatSound, MySingleton.Instance.masterVolume);
    }
}
