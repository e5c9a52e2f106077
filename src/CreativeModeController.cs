/*
 * On Awake, hides every object listed as creative and shows every non-creative one, so the scene
 * starts in normal mode.
 */
using UnityEngine;

public class CreativeModeController : MonoBehaviour
{
	[SerializeField]
	private GameObject[] creative;
	[SerializeField]
	private GameObject[] notCreative;

	private void Awake()
	{
		foreach (var item in creative)
		{
			item.SetActive(false);
		}

		foreach (var item in notCreative)
		{
			item.SetActive(true);
		}
	}
}
