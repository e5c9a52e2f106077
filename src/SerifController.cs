using UnityEngine;

/// <summary>
/// Leaves a notch where a hit struck, facing out of the surface and moving with the object hit.
/// </summary>
public class SerifController : MonoBehaviour
{
	static SerifController instance;
	[SerializeField]
	private GameObject serif;

	void Awake()
	{
		instance = this;
	}

	public static void CreateSerif(RaycastHit hit, GameItems.DamageType type)
	{
		var mark = Instantiate(instance.serif, hit.point, Quaternion.LookRotation(hit.normal));
		mark.transform.SetParent(hit.collider.transform);
	}
}
