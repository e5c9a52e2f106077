using GameItems;
using UnityEngine;

/// <summary>
/// A world object the player uses by a tap (fire, boat, door, an item: DB_Core). While it is in reach, the icon
/// prefab Resources/Icons/&lt;path&gt; stands above it; a zero interactTime acts at once.
/// </summary>
public abstract class InteractableBase : MonoBehaviour, Interactable
{
	public abstract GameObject icon { get; set; }

	public virtual float interactTime { get { return 0; } }

	public abstract string path { get; }

	public abstract bool canInteract { get; }

	public abstract void Use();

	public void SpawnIcon()
	{
		if (icon == null)
			icon = SmartPool.Instance.Spawn((GameObject)Resources.Load("Icons/" + path), transform.position + Vector3.up, Quaternion.identity);
	}

	public void DespawnIcon()
	{
		if (icon == null)
			return;
		SmartPool.Instance.Despawn(icon);
		icon = null;
	}
}
