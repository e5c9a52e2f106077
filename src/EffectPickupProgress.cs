/*
 * Fills a radial indicator over a world position across a given time, then hides it and runs the
 * callback. Calling Init during a run stops the old coroutine, which drops its callback, and
 * starts over with the new arguments.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PuckupProgressArgs : IEffect2DArgs
{
	public Vector3 WorldPosition;
	public float Time;
	public Action Callback;

	public string Name
	{
		get
		{
			return "Puckup progress effect";
		}
	}
}

public class EffectPickupProgress : MonoBehaviour {
	
	[SerializeField]
	private Image pickupIndicator;

	[SerializeField]
	private RectTransform _canvRect;

	private bool _inProgress;
	private PuckupProgressArgs _args;
	private IEnumerator pickup;

	public void Init(IEffect2DArgs args)
	{
		if (_inProgress) {
			StopCoroutine (pickup);
			pickup = null;
		}

		_inProgress = true;
		_args = (PuckupProgressArgs) args;
		pickup = Pickup ();
		StartCoroutine (pickup);
	}

	private IEnumerator Pickup ()
	{
		pickupIndicator.gameObject.SetActive (true);

		Vector2 viewPos = (Vector2)SettingsController.Instance.GetNPCamera ().WorldToViewportPoint (_args.WorldPosition);

		// Viewport coordinates times the canvas size and scale give the screen position; for
		// example, viewport (0.5, 0.25) on an 800x600 canvas at scale 1 lands at (400, 150).
		Vector2 canvasPos = new Vector2 (_canvRect.sizeDelta.x * viewPos.x * _canvRect.transform.lossyScale.x, _canvRect.sizeDelta.y * viewPos.y * _canvRect.transform.lossyScale.y);

		pickupIndicator.transform.position = canvasPos;

		// A Time of zero makes the step infinite, so the loop ends after one frame.
		for (float i = 0; i < 1; i += Time.deltaTime / _args.Time) {
			pickupIndicator.fillAmount = i;
			yield return null;
		}

		pickupIndicator.gameObject.SetActive (false);

		if (_args.Callback != null) {
			_args.Callback ();
		}

		_inProgress = false;
		pickup = null;
	}
}
