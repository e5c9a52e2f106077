/*
 * Shows a target's name and fill bar, then hides them five seconds after the latest update.
 */
using System.Collections;
using MyTools.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class Interface_TargetInfo : MonoBehaviour
{
	public static Interface_TargetInfo instance;

	[SerializeField]
	Text targetName;
	[SerializeField]
	Image backGroung;
	[SerializeField]
	Image fillBar;

	/// <summary>
	/// Handle to the running hide timer, so a new update can stop it.
	/// </summary>
	IEnumerator disable;

	IEnumerator Disable()
	{
		yield return new WaitForSeconds(5f);
		SetActive(false);
	}

	void Awake()
	{
		instance = this;
		// Starting the timer here hides the display five seconds after load even if nothing was
		// shown.
		disable = Disable();
		StartCoroutine(disable);
	}

	/// <summary>
	/// Example: calls at 0 s and 3 s stop the first timer, so the display hides at 8 s.
	/// </summary>
	public void SetInto(float fill, string name)
	{
        // The object is activated first so that StartCoroutine can run.
        gameObject.SetActive(true);
		SetActive(true);
		fillBar.fillAmount = fill;
		targetName.text = name;
		if (disable != null)
			StopCoroutine(disable);
		disable = Disable();
		StartCoroutine(disable);

	}

	/// <summary>
	/// Toggles only the graphics, leaving the object and its timer running.
	/// </summary>
	void SetActive(bool state)
	{
		backGroung.enabled = state;
		fillBar.enabled = state;
		targetName.enabled = state;
	}
}
