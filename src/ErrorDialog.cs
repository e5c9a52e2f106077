/*
 * Shows a single modal panel with a message and up to two buttons. The message comes either from
 * an ErrorType looked up in a built-in English table or from a raw string. Either one is first
 * tried as a key prefixed with "Error." in the localization manager, and it is used as-is when
 * that lookup yields an empty string. Each SetError clears and rebinds the listeners on the
 * buttons it uses, so only the newest action runs.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.UI;
using UnityEngine.Events;

public class ErrorDialog : MonoBehaviour {

    [SerializeField]
    private static ErrorDialog instance;

	public enum ErrorType
	{
		CantSleep,
		CraftFail,
		Fishing,
		NotEnoughtMoney,
		CantPlace,
		EmptyCraftRecepie,
		HookLosed,
		VideoFailed,
		ShopSure,
        CraftSkip,
        RewardNotReady,
        IslandLoad,
        NotEnogugIngredients
	}

    public enum ActionType
    {
        onlyCansel,
        onlyAction,
        ActionCansel
    }

    [SerializeField]
    private Text errorText;

    [SerializeField]
    private GameObject panel;

    [SerializeField]
    private GameObject ActionButton;

    [SerializeField]
    private GameObject CloseButton;
    
    /// <summary>
    /// Finds the dialog in the scene; failing that, it loads ErrorScene additively and searches
    /// again.
    /// </summary>
    public static ErrorDialog Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType <ErrorDialog>();
            }
            if(instance == null) {
                UnityEngine.SceneManagement.SceneManager.LoadScene("ErrorScene", UnityEngine.SceneManagement.LoadSceneMode.Additive);
                instance = FindObjectOfType<ErrorDialog>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    Dictionary <ErrorType, UnityAction> errorAction;
    Dictionary <ErrorType, string> errorString;

	/// <summary>
	/// Filled in the constructor, so the tables exist before Awake or any SetError call.
	/// </summary>
	public ErrorDialog()
	{
		errorString = new Dictionary<ErrorType, string>();
		errorAction = new Dictionary<ErrorType, UnityAction>();

		// Each of the 13 ErrorType values gets an entry here, and the English text also forms the
		// localization key, for example "Error.Not enough money!".
		errorString.Add (ErrorType.CantSleep, "You can sleep only at night.");

		errorString.Add (ErrorType.Fishing, "You can't go fishing here.");

		errorString.Add (ErrorType.NotEnoughtMoney, "Not enough money!");

		errorString.Add (ErrorType.CantPlace, "This object should be combined!");

		errorString.Add (ErrorType.CraftFail, "Not enough resources! Do you wanna get it? Ads will be shown!");

        errorString.Add(ErrorType.EmptyCraftRecepie, "Select what you want to craft.");

        errorString.Add(ErrorType.HookLosed, "Fishing failed. You lost a hook.");

        errorString.Add(ErrorType.VideoFailed, "Video failed to load.");

        errorString.Add(ErrorType.ShopSure, "Are you sure you want to buy this?");

        errorString.Add(ErrorType.CraftSkip, "Are you sure you want to spend 5 GOLD to skip?");

        errorString.Add(ErrorType.RewardNotReady, "Reward video not yet available.");
        errorString.Add(ErrorType.IslandLoad, "Island was loaded.");
        errorString.Add(ErrorType.NotEnogugIngredients, "Not enough ingredients!");
    }

    Button.ButtonClickedEvent tempOnClickHandler;

    /// <summary>
    /// Buttons are toggled by actionType, and any action comes from errorAction, keyed by the same
    /// ErrorType.
    /// </summary>
    public void SetError (ErrorType error, ActionType actionType)
    {
        Debug.LogFormat("SetError");
        SetActive(true);
        // onlyCansel hides the action button, onlyAction hides the close button, and ActionCansel
        // shows both.
        ActionButton.SetActive(actionType != ActionType.onlyCansel);
        CloseButton.SetActive(actionType != ActionType.onlyAction);
        string errorS;
        // A missing entry leaves errorS null, so the key becomes just "Error.".
        errorString.TryGetValue(error, out errorS);
        errorText.text = LanguageManager.Instance.GetTextValue("Error." + errorS);

        // An empty translation falls back to the English text and logs a warning.
        if(errorText.text == string.Empty)
        {
            errorText.text = errorS;
            Debug.LogWarning("Error translation not found " + errorS) ;
        }

        if (actionType != ActionType.onlyCansel)
        {
            UnityAction errorBehaviour;
            RemoveListeners(ActionButton);
            // Old listeners are dropped even when no action is registered, which leaves the button
            // with none.
            if (errorAction.TryGetValue(error, out errorBehaviour))
                ActionButton.GetComponent<Button>().onClick.AddListener(errorBehaviour);
        }
    }

    public void SetError(ErrorType error, UnityAction action)
    {
        Debug.LogFormat("SetError");
        SetActive(true);
        // The close button is always shown, and its listeners are left as they were.
        CloseButton.SetActive(true);
        string errorS;
        errorString.TryGetValue(error, out errorS);
        errorText.text = LanguageManager.Instance.GetTextValue("Error."+errorS);

        if (errorText.text == string.Empty)
        {
            errorText.text = errorS;
            Debug.LogWarning("Error translation not found " + errorS);
        }

        // A null action hides the action button instead of leaving an old listener attached.
        if (action != null) {
            RemoveListeners(ActionButton);
            ActionButton.SetActive(true);
            ActionButton.GetComponent<Button>().onClick.AddListener(action);
        } else {
            ActionButton.SetActive(false);
        }
    }

    public void SetError(string message, UnityAction action, UnityAction canselAction)
    {
        Debug.LogFormat("SetError");
        SetActive(true);

        // The close listeners are replaced by canselAction, and later overloads that take no
        // cancel action keep that listener.
        tempOnClickHandler = CloseButton.GetComponent<Button>().onClick;
        RemoveListeners(CloseButton);
        CloseButton.GetComponent<Button>().onClick.AddListener(canselAction);
        CloseButton.SetActive(true);
        errorText.text = LanguageManager.Instance.GetTextValue("Error." + (message));

        if (errorText.text == string.Empty)
        {
            // No warning is logged on this fallback, unlike in the ErrorType overloads.
            errorText.text = (message);
        }

        if (action != null)
        {
            RemoveListeners(ActionButton);
            ActionButton.SetActive(true);
            ActionButton.GetComponent<Button>().onClick.AddListener(action);
        }
        else
        {
            ActionButton.SetActive(false);
        }
    }

    /// <summary>
    /// Same flow as the string overload, but the message comes from the ErrorType table and missing
    /// translations are logged.
    /// </summary>
    public void SetError(ErrorType error, UnityAction action, UnityAction canselAction)
    {
        Debug.LogFormat("SetError");
        SetActive(true);
        
        tempOnClickHandler = CloseButton.GetComponent<Button>().onClick;
        RemoveListeners(CloseButton);
        CloseButton.GetComponent<Button>().onClick.AddListener(canselAction);
        CloseButton.SetActive(true);
        string errorS;
        errorString.TryGetValue(error, out errorS);
        errorText.text = LanguageManager.Instance.GetTextValue("Error." + errorS);

        if (errorText.text == string.Empty)
        {
            errorText.text = errorS;
            Debug.LogWarning("Error translation not found " + errorS);
        }

        if (action != null)
        {
            RemoveListeners(ActionButton);
            ActionButton.SetActive(true);
            ActionButton.GetComponent<Button>().onClick.AddListener(action);
        }
        else
        {
            ActionButton.SetActive(false);
        }
    }

    /// <summary>
    /// Removes runtime listeners only; listeners set in the inspector stay.
    /// </summary>
    void RemoveListeners (GameObject go)
    {
        go.GetComponent<Button>().onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Only toggles the panel; button states and listeners persist until the next SetError.
    /// </summary>
    public void SetActive (bool state)
    {
        panel.SetActive(state);
    }
}
