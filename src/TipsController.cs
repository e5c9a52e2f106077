/*
 * Shows on-screen tips raised through GameEvents. SetTip runs a timed coroutine that shows
 * localized text for three seconds, hides the frame and then fades the text. SetStaticTip shows
 * text with no timer. The running coroutine is kept in tip, so each new request, static tip or
 * SetActive call stops it first. A block flag, set by event, silences only timed tips.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TipsController : MonoBehaviour {
    public static TipsController instance;
    [SerializeField]Text tipText;
    [SerializeField]Image background;
	[SerializeField]Image border;
    public IEnumerator tip;
    bool isBlockedTip;

    void OnEnable() {
        instance = this;
        GameEvents.EventManager.Instance.setTip += SetTip;
        GameEvents.EventManager.Instance.setStaticTip += SetStaticTip;
        GameEvents.EventManager.Instance.setTipBlock += SetBlock;
    }

    void OnDisable() {
        GameEvents.EventManager.Instance.setTip -= SetTip;
        GameEvents.EventManager.Instance.setStaticTip -= SetStaticTip;
        GameEvents.EventManager.Instance.setTipBlock -= SetBlock;
    }

    void SetBlock(bool state) {
        isBlockedTip = state;
    }

    public IEnumerator Tip(string msg) {
        if (background != null) {
            background.enabled = true;
			border.enabled = true;
        }
        // An empty result from GetTip is treated as a missing entry, so the raw key is shown.
        tipText.text = Localization.GetTip(msg) == string.Empty ? msg : Localization.GetTip(msg); 
        tipText.color = Color.white;
        yield return new WaitForSeconds (3f);
        if (background != null) {
            background.enabled = false;
			border.enabled = false;
        }
        yield return ExclusiveAddingItems.AlphaFade (tipText, false, 1.0f);
        tip = null;
    }

    public void SetTip(string msg) {
        // Only timed tips are blocked; SetStaticTip ignores this flag.
        if (isBlockedTip) {
            return;
        }
        if (tip != null) {
            // Stopping the old timer keeps it from hiding or fading the new text.
            StopCoroutine (tip);
        }
        tip = Tip (msg);
        StartCoroutine (tip);
    }

    public void SetStaticTip(string msg) {
        if (tip != null) {
            StopCoroutine (tip);
            tip = null;
        }
        background.enabled = true;
		border.enabled = true;
        tipText.text = Localization.GetTip(msg) == string.Empty ? msg : Localization.GetTip(msg);
        tipText.color = Color.white;
    }

    public void SetActive(bool state = false) {
        if (tip != null) {
            StopCoroutine (tip);
            tip = null;
        }
        background.enabled = state;
		border.enabled = state;
    }
}
