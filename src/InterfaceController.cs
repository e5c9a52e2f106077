/*
 * Drives the game HUD: it mirrors stat fills, gold, the day count, the clock hand and the cooking
 * button from events, and switches panels and tabs so at most one of each is visible. OnEnable
 * subscribes every handler and OnDisable removes the same set, so the handlers only fire while the
 * component is enabled. Other scripts reach it through the lazily found static Instance.
 * SetActivePanel raises onSetActiveInterfacePanel with the requested panel before any panel is
 * switched, and InventoryDB uses that event to rebuild its inventory slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameEvents;
using GameItems;

/// <summary>
/// Awake and OnEnable also run in the editor outside play mode.
/// </summary>
[ExecuteInEditMode]
public class InterfaceController : MonoBehaviour
{
	/// <summary>
	/// Raised with the panel being requested, before the switch happens.
	/// </summary>
	public event GameObjectHandler onSetActiveInterfacePanel;
	protected static InterfaceController instance;

	public static InterfaceController Instance
	{
		get
		{
			// Falls back to a scene search when Awake has not yet set the instance (or it went with its scene).
			return instance != null ? instance : (instance = FindObjectOfType<InterfaceController>());
		}
	}

    [SerializeField]
    GameObject gameCanvas;

    public Toggle runToggle;
	public Toggle crouchToggle;
	public GameObject gameOverPanel;
	public GameObject healButton;
	public Text goldCountText;
	public Text daysCountText;
	public RectTransform timePointer;
	public RectTransform bagTransform;
	public Image hpImage;
	public Image eatImage;
	public Image temperatureImage;
	public Image waterImage;
	public Image damageIndicator;
    [SerializeField]
	Image screenFade;
	public Text arrowText;
	public Image torchSlotImage;
	public GameObject sleepIcon;
	public GameObject cookingButton;
	public GameObject upgradeButton;
	//Filter
	public GameObject containerCraft;
	public GameObject containerInventory;
	public GameObject containerCooking;
	//Panel
	public GameObject PlayerCanvas;
	public GameObject InventroyTab;

	//tabs
	public GameObject[] Panels;
	// Indices into Panels; placing shows the game canvas (0), whose placing buttons LockAttack turns on.
	public enum panelType { placing }
	public GameObject[] PlayerTabs;
	public Text tabName;
    public GameObject crouch;
    public GameObject controls;
    public GameObject placing;

	/// <summary>
	/// Skips raising when nothing is subscribed.
	/// </summary>
	public void OnSetActiveInterfacePanel(GameObject go)
	{
		if (onSetActiveInterfacePanel != null)
			onSetActiveInterfacePanel(go);
	}

	/// <summary>
	/// Logs an error instead of throwing when the object is missing.
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
		else
			Debug.LogError("InterfaceController: panel " + go + " not found");
	}

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		EventManager.Instance.onFinishAddingGold += OnFinishAddingGold;
		GameCook.CookingPot.onCookingTriggerEnter += SetActiveCookButton;
		GameCook.CookingPot.onCookingTriggerExit += SetInactiveCookButton;
		EventManager.Instance.updateInterfaceEat += UpdateInterfaceEat;
		EventManager.Instance.updateInterfaceHealth += UpdateInterfaceHealth;
		EventManager.Instance.updateInterfaceTemperature += UpdateInterfaceTemperature;
		EventManager.Instance.updateInterfaceWater += UpdateInterfaceWater;
		EventManager.Instance.updateInterfaceTime += UpdateInterfaceTime;
		SunController.Instance.timeController.OnDay += RefreshDaysCounter;
		PlayerStats.playerStart += PlayerStart;
	}

	/// <summary>
	/// Shows the Day component of the sky cycle's current date.
	/// </summary>
	void RefreshDaysCounter()
	{
		Debug.LogWarning("RefreshDaysCounter");
			Instance.daysCountText.text = TOD_Sky.Instance.Cycle.DateTime.Day.ToString();
	}

	void OnDisable()
	{
		SunController.Instance.timeController.OnDay -= RefreshDaysCounter;
		EventManager.Instance.onFinishAddingGold -= OnFinishAddingGold;
		GameCook.CookingPot.onCookingTriggerEnter -= SetActiveCookButton;
		GameCook.CookingPot.onCookingTriggerExit -= SetInactiveCookButton;
		EventManager.Instance.updateInterfaceTime -= UpdateInterfaceTime;
		EventManager.Instance.updateInterfaceEat -= UpdateInterfaceEat;
		EventManager.Instance.updateInterfaceHealth -= UpdateInterfaceHealth;
		EventManager.Instance.updateInterfaceTemperature -= UpdateInterfaceTemperature;
		EventManager.Instance.updateInterfaceWater -= UpdateInterfaceWater;
		PlayerStats.playerStart -= PlayerStart;
	}

    /// <summary>
    /// Fades the overlay in and out over time seconds along a half sine, fully colored midway and
    /// clear at both ends; for example, time 2 and elapsed 1 give sin(π/2) = 1.
    /// </summary>
    public IEnumerator InterfaceSleep(float time,Color color)
	{
		sleepIcon.SetActive(false);
		screenFade.enabled = true;
		float elapsed = 0f;
		while (elapsed < time)
		{
			screenFade.color = Color.Lerp(Color.clear, color, Mathf.Sin(Mathf.PI * elapsed / time));
			// elapsed grows only after the yield, so the first frame is drawn clear.
			yield return null;
			elapsed += Time.deltaTime;
		}
		// A zero or negative time skips the loop, so the overlay is only switched on and off.
		screenFade.enabled = false;
    }

	/// <summary>
	/// Goes through SetActivePanel so that panel listeners also hear about the game canvas.
	/// </summary>
	void PlayerStart()
	{
			SetActivePanel(gameCanvas);
	}

	public void SetActiveHealButton(bool state)
	{
		healButton.SetActive(state);
	}

	/// <summary>
	/// Example: a value of 120 shows "120" with the localized gold label on the next line.
	/// </summary>
	void OnFinishAddingGold(object sender, IntValue e)
	{
			goldCountText.text = e.val + "\n" + Localization.GetTip("GOLD");
	}

	void SetInactiveCookButton(GameCook.CookingPot pot)
	{
		cookingButton.SetActive(false);
	}

	void SetActiveCookButton(GameCook.CookingPot pot)
	{
		cookingButton.SetActive(true);
	}

	/// <summary>
	/// true shows the placing controls and hides the movement and crouch controls; false reverses
	/// it.
	/// </summary>
	public void LockAttack(bool state)
	{
		placing.SetActive(state);
		controls.SetActive(!state);
		crouch.SetActive(!state);
	}

	#region Tabs
	/// <summary>
	/// Activates only the matching tab and sets the header from that object's name; a tab not in
	/// PlayerTabs hides them all and leaves the header unchanged.
	/// </summary>
	public void SetActiveTab(GameObject tab)
	{
		foreach (var item in PlayerTabs)
		{
			item.SetActive(item == tab);
			if (item == tab) tabName.text = Localization.GetTabName(item.name);
		}
	}

	/// <summary>
	/// The event fires first, so listeners see the requested panel while the old one is still
	/// showing; a panel not in Panels leaves all of them hidden.
	/// </summary>
	public void SetActivePanel(GameObject panel)
	{
	    OnSetActiveInterfacePanel(panel);
       foreach (var item in Panels)
		{
			item.SetActive(item == panel);
		}
	}

	public bool IsInventoryTab(GameObject panel)
	{
		return panel == InventroyTab;
	}

	public bool IsPlayerPanel(GameObject panel)
	{
	    return panel == PlayerCanvas;
	}

	/// <summary>
	/// num must be a valid index into Panels.
	/// </summary>
	public void SetActivePanel(int num)
	{
		SetActivePanel(Panels[num]);
	}

	/// <summary>
	/// The enum value is used directly as the index.
	/// </summary>
	public void SetActivePanel(panelType type)
	{
		SetActivePanel((int)type);
	}
	#endregion

	/// <summary>
	/// Fill values go to Image.fillAmount, which Unity clamps to the 0..1 range.
	/// </summary>
	void UpdateInterfaceEat(object sender, FloatValue fillValue)
	{
		eatImage.fillAmount = fillValue.val;
	}

	void UpdateInterfaceHealth(object sender, FloatValue fillValue)
	{
		hpImage.fillAmount = fillValue.val;
	}

	void UpdateInterfaceTemperature(object sender, FloatValue fillValue)
	{
		temperatureImage.fillAmount = fillValue.val;
	}

	void UpdateInterfaceWater(object sender, FloatValue fillValue)
	{
		waterImage.fillAmount = fillValue.val;
	}

	void UpdateInterfaceTime(float rotation)
	{
		// Offsets the hand by half a turn: a rotation of 90 gives z 270.
		timePointer.rotation = Quaternion.Euler(0, 0, rotation + 180);
	}
}
