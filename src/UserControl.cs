using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// The player's control settings: the run and crouch toggles and the sensitivity slider call
/// these, the water raises swimming.
/// </summary>
public class UserControl : MonoBehaviour
{
	public static event BoolHandler onSetSwim;
	public static event BoolHandler onSetRun;
	public static event BoolHandler onSetCrouch;
	public static event IntHandler onChangeSensetivity;

	public static void SetSwim(bool state)
	{
		if (onSetSwim != null)
			onSetSwim(state);
	}

	public void SetRun(bool state)
	{
		if (onSetRun != null)
			onSetRun(state);
	}

	public void SetCrouch(bool state)
	{
		if (onSetCrouch != null)
			onSetCrouch(state);
	}

	public void ChangeSensetivity(float value)
	{
		if (onChangeSensetivity != null)
			onChangeSensetivity((int)value);
	}
}
