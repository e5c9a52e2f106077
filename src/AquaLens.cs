/*
 * Plays a wet-lens overlay whenever EventManager raises dryLense. Dry shows the renderer at full
 * cutout, Rundown steps through the spray textures over dryingTime, Dryng fades the material's
 * _Cutout value, and then the renderer is hidden. dryEnum holds the running sequence, so events
 * arriving while it runs are ignored.
 */
using UnityEngine;
using System.Collections;

public class AquaLens : MonoBehaviour
{
    [Header("Set how long the lens stays wet after diving up.")]
    public float wetTime = 1.0f;

    [Space(5)]
    [Header("Set how long the lens needs to dry.")]
    public float dryingTime = 1.5f;

    public float rundownSpeed = 72.0f;
    [SerializeField]
    private Material airLensMaterial;
    [SerializeField]
    private Renderer _render;
    [Space(5)]
    public Texture2D[] sprayFrames;
    public Texture2D[] sprayFramesCutout;
    [SerializeField]
    private bool dry;
    private int _sprayFrameIndex;
    private System.Collections.IEnumerator dryEnum;
    public AquaLens(Material airLensMaterial)
    {
        this.airLensMaterial = airLensMaterial;
    }
    void OnEnable()
    {
        GameEvents.EventManager.Instance.dryLense += StartDrying;
        // Disabling the lens stopped a running drying; it goes on from there.
        if (dryEnum != null)
            StartCoroutine(dryEnum);
    }
    void OnDisable()
    {
        GameEvents.EventManager.Instance.dryLense -= StartDrying;
    }
    void StartDrying()
    {
        if (dryEnum!=null)
            return;
        dryEnum = Dry();
            StartCoroutine(dryEnum);
    }
    System.Collections.IEnumerator Rundown()
    {
        foreach (Texture2D tex in sprayFrames)
            {
                // Each step waits an equal share: dryingTime 1.5 with 10 frames waits 0.15 s per
                // step.
                yield return new WaitForSeconds(dryingTime / sprayFrames.Length);
                NextFrame();
            }
    }
    System.Collections.IEnumerator Dryng()
    {
        // i runs from 1 down past -0.1 in real time, so the fade takes about 1.1 s whatever
        // wetTime is; wetTime only scales the values, e.g. 2 starts the cutout at 0.5.
        float i = 1.0f;
        while (i > -0.1)
        {
            SetCutout(i / wetTime);
            yield return null;
            i -= Time.deltaTime;
        }
    }

    System.Collections.IEnumerator Dry()
    {

        _render.enabled = true;
        SetCutout(1);
        yield return Rundown();
        yield return Dryng();
        // Cleared before the end so the next dryLense event can start a fresh sequence.
        dryEnum = null;
        _render.enabled = false;
    }

    void NextFrame()
    {
        // At the last index it wraps to 0 without setting textures, so only textures 0 to Length-2
        // are shown.
        if (_sprayFrameIndex >= sprayFrames.Length - 1)
            _sprayFrameIndex = 0;
        else
        {
            airLensMaterial.SetTexture("_CutoutReferenceTexture", sprayFramesCutout[_sprayFrameIndex]);
            airLensMaterial.SetTexture("_Normal", sprayFrames[_sprayFrameIndex]);
            _sprayFrameIndex++;
        }
    }

    void SetCutout(float value)
    {
        airLensMaterial.SetFloat("_Cutout", value);
    }
}
