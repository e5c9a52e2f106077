/*
 * Edit-mode tool driven by two inspector ticks. GetImages loads every sprite under a Resources
 * path and gathers the child Images; SetNew gives each Image the loaded sprite of the same name.
 * Each flag resets itself, so each tick acts once.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
public class ChangeToAtals : MonoBehaviour {

    [SerializeField]
    Sprite[] sprites;
    [SerializeField]
    Image[] images;
    [SerializeField]
    bool GetImages;
    [SerializeField]
    bool SetNew;
    void Update()
    {
        if (GetImages)
        {
            GetImages = false;
            sprites = Resources.LoadAll<Sprite>("12312312312");
            images = GetComponentsInChildren<Image>();
        }
        if (SetNew)
        {
            SetNew= false;
            foreach (var image in images)
                foreach (var spr in sprites)
                {
                    if (image.sprite!=null &&spr.name == image.sprite.name)
                        image.sprite = spr;
                }
        }
    }
}
