/*
 * Runs a sphere trigger that shows an icon on each usable interactable entering its radius, hides
 * it on exit, and raises a static event after each entry. The radius follows InteractRange. The
 * aggressive-mode toggle from InputDoubleClick sets it to zero, or back to the default, while the
 * component is enabled.
 */
using GameItems;
using UnityEngine;

public class PickupTrigger : MonoBehaviour
{
	/// <summary>
	/// Raised at the end of OnTriggerEnter, after the icon loop, whether or not any interactable
	/// could be used.
	/// </summary>
	public static event System.Action pickupTriggerEnter;
	[SerializeField]
	const float defaultRange = 2.5f;
	[SerializeField]
	float _interactRange = defaultRange;

	public static PickupTrigger instance;


	public SphereCollider spCollider;

	public float InteractRange
	{
		get
		{
			return _interactRange;
		}
		set
		{
			// Writes the field and the collider radius together so the two stay equal. It needs
			// spCollider to be set, which Awake does from the same object if the inspector left it
			// empty.
			spCollider.radius = _interactRange = value;
		}
	}




	public void PickupTriggerEnter()
	{
		if (pickupTriggerEnter != null)
			pickupTriggerEnter();
	}

	private void Awake()
	{
		// The most recently awakened trigger becomes the static instance.
		instance = this;
		if (!spCollider)
			spCollider = GetComponent<SphereCollider>();
	}
	private void OnEnable()
	{
		InputDoubleClick.OnSetAgresive += SetRange;
	}
	private void OnDisable()
	{
		InputDoubleClick.OnSetAgresive -= SetRange;
	}
	void SetRange(bool state)
	{
		// Aggressive mode shrinks the radius to 0 so nothing can enter. Leaving it restores 2.5.
		InteractRange = state ? 0 : defaultRange;
	}
	void OnTriggerEnter(Collider _collider)
	{
		// Components on the collider itself take priority. Only when there are none is the parent
		// chain searched.
		Interactable[] interactables = _collider.GetComponents<Interactable>().Length > 0 ? _collider.GetComponents<Interactable>() : _collider.GetComponentsInParent<Interactable>();
	



		if (interactables == null)
			return;
		foreach (var interactable in interactables)
		{
			if (!interactable.canInteract)
				continue;
			
			// Interactables whose interact time is zero get no icon on entry.
			if(!Mathf.Approximately(interactable.interactTime,0))
			interactable.SpawnIcon();
		}
		PickupTriggerEnter();
	}

	void OnTriggerExit(Collider _collider)
	{
		Interactable[] interactables = _collider.GetComponents<Interactable>().Length > 0 ? _collider.GetComponents<Interactable>() : _collider.GetComponentsInParent<Interactable>();

		if (interactables == null)
			return;

		foreach (var interactable in interactables)
		{
			// On exit, every interactable that can still be used has its icon despawned.
			if (interactable.canInteract)
				interactable.DespawnIcon();
		}
	}




}
