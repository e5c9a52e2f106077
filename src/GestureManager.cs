using UnityEngine;

/// <summary>
/// The animated hint of the gesture the player should make: it shows itself and plays the
/// animation state named after the gesture on its Animator.
/// </summary>
public class GestureManager : MonoBehaviour
{
	public enum GestureType
	{
		Tap,
		SlideVertical,
		SlideHorizontal,
		SlideAllAxis
	}

	public void StartGesture(GestureType type)
	{
		gameObject.SetActive(true);
		GetComponent<Animator>().Play(type.ToString());
	}
}
