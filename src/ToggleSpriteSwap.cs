using UnityEngine;
using UnityEngine.UI;

//Swaps the toggle's sprite according to its state
public class ToggleSpriteSwap : MonoBehaviour {
    [SerializeField] Image tergetGraphic;
    [SerializeField] Sprite on;
    [SerializeField] Sprite off;

    /// <summary>
    /// Shows the on sprite when the toggle is on, otherwise the off one.
    /// </summary>
    public void SetSprite(Toggle toggle) {
        tergetGraphic.sprite = toggle.isOn ? on : off;
    }
}
