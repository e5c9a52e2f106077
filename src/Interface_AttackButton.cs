/*
 * Shows the equipped weapon's icon and durability fill on the attack button and forwards presses
 * as attack-start events; durability updates arrive through onAttackComplete while the button is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using GameEvents;

public class Interface_AttackButton : MonoBehaviour
{
	public static Interface_AttackButton instance;
	public Image weaponDurability;
	public Image weaponSlotImage;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		EventManager.Instance.onAttackComplete += SetDurability;
	}

	void OnDisable()
	{
		EventManager.Instance.onAttackComplete -= SetDurability;
	}

	public void AttackButtonClick()
	{
		EventManager.Instance.OnAttackStart();
	}

	/// <summary>
	/// A durability of zero or below hides the weapon icon and empties the fill.
	/// </summary>
	public void SetDurability(object sender, FloatValue durability01)
	{
		if (durability01.val > 0)
		{
			weaponDurability.fillAmount = durability01.val;
		}
		else
			Disable();
	}

	public void SetInfo(float fillPercents, Sprite sprite)
	{
		weaponSlotImage.color = Color.white;
		weaponSlotImage.sprite = sprite;
		weaponDurability.fillAmount = fillPercents;
	}

	/// <summary>
	/// Clearing the color hides the sprite without removing it.
	/// </summary>
	public void Disable()
	{
		weaponSlotImage.color = Color.clear;
		weaponDurability.fillAmount = 0f;
	}

}
