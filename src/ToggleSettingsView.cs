/*
 * A write-only setter sets the sibling Toggle's state, then has ToggleSpriteSwap redraw its sprite
 * to match, caching both components on first use.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(ToggleSpriteSwap))]
[RequireComponent(typeof(Toggle))]
public class ToggleSettingsView : MonoBehaviour {
	
	private Toggle toggleComponent;
	
	private ToggleSpriteSwap toggleSpriteSwap;

    public bool IsOn {
        set {
			if (!toggleComponent) {
				toggleComponent = GetComponent<Toggle> ();
			}
			if (!toggleSpriteSwap) {
				toggleSpriteSwap = GetComponent<ToggleSpriteSwap> ();
			}
			toggleComponent.isOn = value;
			toggleSpriteSwap.SetSprite (toggleComponent);
        }
    }
}
