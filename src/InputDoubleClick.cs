using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// The screen's tap input. A tap attacks in battle mode and interacts otherwise; a second tap
/// within doubleClickTime, or the battle-mode button, switches battle mode instead.
/// </summary>
public class InputDoubleClick : MonoBehaviour
{
	public static event BoolHandler OnSetAgresive;
	public float doubleClickTime = 0.3f;
	private bool isAgresive;
	private float lastTap = float.MinValue;

	void Update()
	{
		if (Input.touchCount == 0 || Input.GetTouch(0).phase != TouchPhase.Began || PlayerAttack.instance.isSwipe)
			return;
		if (Time.time - lastTap < doubleClickTime)
		{
			lastTap = float.MinValue;
			SetAgresive();
			return;
		}
		lastTap = Time.time;
		if (isAgresive)
			PlayerAttack.OnClick();
		else
			InteractionController.OnClick();
	}

	/// <summary>
	/// Called by the battle-mode button.
	/// </summary>
	public void SetAgresive()
	{
		isAgresive = !isAgresive;
		if (OnSetAgresive != null)
			OnSetAgresive(isAgresive);
	}
}
