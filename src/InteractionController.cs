/*
 * Turns a screen touch into timed pickup-progress effects on nearby interactable objects, and
 * batches spawned pickup items so they are used together after a short pause. OnClick casts a ray
 * from the touch through every collider in reach and, for each hit that carries a usable
 * interactable, starts a progress effect whose callback calls Use. SpawnPickupable merges each
 * spawned item into the shared pending list by id. A spawned item that cannot be interacted with
 * starts DelayedPickup, which later flies an icon to the bag, despawns that item and uses and
 * clears every pending item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class InteractionController : MonoBehaviour
{
    public static InteractionController instance;
    /// <summary>
    /// Seconds DelayedPickup waits before handing the item over.
    /// </summary>
    const float pickupPause = 2;
    /// <summary>
    /// Holds at most one entry per id, because a later spawn with a known id adds to the stored
    /// count instead.
    /// </summary>
    private List<GameItems.DB_Item> itemsToAdd = new List<GameItems.DB_Item>();
    /// <summary>
    /// Raised by DelayedPickup with the item, before its icon effect and despawn.
    /// </summary>
    public System.Action<GameItems.DB_Item> ItemPickuped;
    private void Awake()
    {
        instance = this;
    }

    public static void OnClick()
    {
        bool foundAnyInteractable = false;
        // Reads the first touch, so it must be called while at least one touch is active.
        Touch t = Input.GetTouch(0);
        var ray = SettingsController.Instance.GetNPCamera().ScreenPointToRay(t.position);
        var hits = Physics.RaycastAll(ray, PickupTrigger.instance.InteractRange);
        if (hits.Any())
        {
            foreach (var hit in hits)
            {
                // GetComponents returns an empty array rather than null when nothing is found, so
                // the parent lookup runs when that array is empty.
                var interactables = hit.collider.GetComponents<GameItems.Interactable>().Length > 0 ? hit.collider.GetComponents<GameItems.Interactable>() :
                                    hit.collider.GetComponentsInParent<GameItems.Interactable>();
                if (interactables == null) return;
                // Only the first interactable that currently allows interaction counts; hits
                // without one are skipped.
                var firstInteractable = interactables.FirstOrDefault(i => i.canInteract == true);
                if (firstInteractable == null) continue;
                MonoBehaviour interactable = (MonoBehaviour)firstInteractable;
                if (interactable == null) continue;

                // Each qualifying hit gets its own effect, so several objects along the ray can
                // each show progress.
                PuckupProgressArgs args = new PuckupProgressArgs
                {
                    WorldPosition = hit.point,
                    Time = firstInteractable.interactTime,
                    Callback = delegate { firstInteractable.Use(); }

                };
                RootMotion.Singleton<EffectController>.instance.CreateEffect(Effect2DType.PickupProgress, args);
                foundAnyInteractable = true;
            }
        }
        // When nothing qualified, an effect with zero time and no callback is still created.
        if (!foundAnyInteractable)
        {
            PuckupProgressArgs args = new PuckupProgressArgs
            {
                WorldPosition = Vector3.zero,
                Time = 0,
                Callback = null

            };
            RootMotion.Singleton<EffectController>.instance.CreateEffect(Effect2DType.PickupProgress, args);
        }
    }

    public void SpawnPickupable(GameObject prefab, Vector3 position, Quaternion rot)
    {
        GameObject go = SmartPool.Instance.Spawn(prefab, position, rot);
        GameItems.DB_Item dbItem = go.GetComponentInParent<GameItems.DB_Item>();
        // Example: a pending id 5 with count 2 plus a spawn of id 5 with count 3 leaves one
        // pending entry with count 5, and the new object is not listed.
        GameItems.DB_Item item = itemsToAdd.FirstOrDefault(x => x.id == dbItem.id);
        if (item == null)
			itemsToAdd.Add(dbItem);
        else item.count += dbItem.count;
        // Only non-interactable spawns schedule a pickup; interactable ones wait in the list until
        // some delayed pickup runs.
        if (dbItem.canInteract == false)
            StartCoroutine(DelayedPickup(dbItem));
    }

    private IEnumerator DelayedPickup(GameItems.DB_Item item)
    {
        yield return new WaitForSeconds(pickupPause);
        if (ItemPickuped != null)
        {
            ItemPickuped.Invoke(item);
        }

	    // The icon starts at the item's viewport position, read before Despawn, and flies to the
	    // bag.
	    Effect2DMoveIconArgs args = new Effect2DMoveIconArgs
	    {
		    ViewportPosition = SettingsController.Instance.GetNPCamera().WorldToViewportPoint(item.transform.position),
		    dest = MoveIconDestination.Bag,
		    Icon = GameItems.DB_Core.GetItemSprite(((GameItems.AllItems)item.id).ToString())
        };
        RootMotion.Singleton<EffectController>.instance.CreateEffect(Effect2DType.MoveIcon, args);
	    item.Despawn();


		// Whichever delayed pickup finishes first uses every pending item, so later ones find only
		// items added since.
		foreach (var dbItem in itemsToAdd)
			dbItem.Use();

	    itemsToAdd.Clear();
    }

}
