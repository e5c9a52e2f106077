using UnityEngine;

/// <summary>
/// A flame that is only lit or out, such as the torch's.
/// </summary>
public class SimpleGameFire : MonoBehaviour
{
	[SerializeField]
	private GameObject fireObject;

	public void SetFire(bool state)
	{
		fireObject.SetActive(state);
	}

	public bool IsFire()
	{
		return fireObject.activeSelf;
	}
}
