/*
 * Wraps serialized references to a download status panel so callers can show or hide it and its
 * canvas, set the title, message and fill-based progress, and switch it between loading and
 * playable states. The playable switch also shows the play and settings buttons and drives the
 * panel animator.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
[System.Serializable]
public class ContentDownloadIndicator
{
    [SerializeField]
    GameObject panel;
    [SerializeField]
    Canvas canvas;

    [SerializeField]
    Text Title;
    [SerializeField]
    Text Message;
    [SerializeField, Space(5)]
    GameObject retry;
    [SerializeField]
    GameObject playOffline;
    [SerializeField]
    GameObject play;
    [SerializeField, Space(5)]
    GameObject settingsButton;
    [SerializeField]
    Animator panelAnimator;
    [SerializeField]
    Image progresImage;

    bool playableState = false;

    public void SetActive(bool state)
    {
        panel.SetActive(state);
    }
    public void SetTitle(string str)
    {       
        Title.text =  str;
    }
    public void SetMessage(string str)
    {
        Message.text = str;
    }

    public void SetPlayable(bool state)
    {
        // Only acts on a change, so repeated calls with the same state neither log nor fire the
        // animator triggers again.
        if (playableState != state)
        {
            playableState = state;
            Debug.Log("SetAbleToPlay " + state);
            play.SetActive(state);

            settingsButton.SetActive(state);

            // Clears the opposite trigger before setting the new one, so a trigger still pending
            // from an earlier switch cannot play after this one.
            panelAnimator.ResetTrigger(state ? "In" : "Out");
            panelAnimator.SetTrigger(state ? "Out" : "In");
        }
    }

    public void SetCanvas(bool state)
    {
        canvas.gameObject.SetActive(state);
    }

    public void SetProgress(float progress)
    {
        progresImage.fillAmount = progress;
    }
}
