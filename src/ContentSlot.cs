/*
 * List entry for one bundle: UpdateSlot stores its names and link and shows the title, and
 * SetActiveThis asks ContentManager to load it and moves the selection indicator here from the
 * slot kept in the static slot.
 */
using UnityEngine;
using UnityEngine.UI;
public class ContentSlot : MonoBehaviour {

    /// <summary>
    /// Hides the inherited Object.name, so setting it does not rename the GameObject.
    /// </summary>
    public string name { get; set; }
    public string bundleName { get; set; }
    public string URL { get; set; }
    [SerializeField]
    Text title;
    [SerializeField]
    Image indicator;

    public void UpdateSlot(string prefabName, string bundleName, string URL)
    {
        name = prefabName;
        this.bundleName = bundleName;
        this.URL = URL;
        Debug.LogFormat("{0} {1} {2}", prefabName, bundleName, URL);
        SetTitle(prefabName);
    }
    public void UpdateSlot(Bundle bundle)
    {
        UpdateSlot(bundle.name, bundle.name, bundle.link);
    }
    void SetTitle(string text)
    {
        title.text = text;
    }
    public static ContentSlot slot;
    public void SetActiveThis()
    {
        ContentManager.Instance.StartLoadBundle(name);
        if (slot != null)
            slot.indicator.enabled = false;
        indicator.enabled = true;
        slot = this;
    }
}
