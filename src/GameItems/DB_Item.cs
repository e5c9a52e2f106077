/*
 * Pickable world item. Use calls AddItem, which adds a random amount to the inventory, logs it and
 * plays an icon effect that flies to the bag. The object is then destroyed or returned to the
 * pool, or, when DontDestroyOnPickup is set, it is only blocked from pickup until refreshTime
 * elapses. DB_Items grants several item types by chance instead.
 */
using UnityEngine;
using RootMotion;

namespace GameItems
{
	[ExecuteInEditMode]
	public class DB_Item : DB_Core
	{
		#region override

		public bool isPickupAble;
		public bool DontUsePool;
		public bool DontDestroyOnPickup;
		[SerializeField]
		private GameObject pointer;
		[SerializeField]
		private int maxCount = 1;
		[SerializeField]
		private float refreshTime = 60f;

		public override float interactTime
		{
			get
			{
				return pickupTime;
			}
		}

		public override GameObject icon
		{
			get; set;
		}

		public override string path
		{
			get
			{
				return IconPath.PickUpIcon.ToString();
			}
		}

		public override bool canInteract
		{
			get
			{
				return isPickupAble;
			}
		}

		public override void Use()
		{
			AddItem();
		}

		#endregion

		public float pickupTime = 1f;
		public float pickupChance = 1f;

		public void SetPointer(GameObject pointer)
		{
			this.pointer = pointer;
		}

		public void DespawnPointer()
		{
			if (pointer == null)
				return;
			SmartPool.Instance.Despawn(pointer);
			pointer = null;
		}

		public void Despawn()
		{
			SmartPool.Instance.Despawn(gameObject);
		}

		public virtual void AddItem()
		{
			DespawnIcon();

			// The integer overload excludes maxCount, so a count of 1 with a maxCount of 3 gives 1
			// or 2.
			int count = UnityEngine.Random.Range(this.count, maxCount);

			InventoryDB.inventoryDB.AddItem(id, count);

			GameEvents.EventManager.Instance.OnAddLog(id, count);
			
			PickupEffect();
			if (!DontDestroyOnPickup)
			{
				if (DontUsePool)
				{
					Destroy(gameObject);
				}
				else
				{
					SmartPool.Instance.Despawn(gameObject);
				}
			}
			else
			{
				isPickupAble = false;
				// Invoke runs SetPickupAble by name after refreshTime seconds, re-enabling pickup.
				Invoke("SetPickupAble", refreshTime);
			}
		}

		protected void PickupEffect()
		{
			// The item's world position is converted to a viewport point so the icon starts where
			// the item appears on screen.
			Effect2DMoveIconArgs arg = new Effect2DMoveIconArgs()
			{
				ViewportPosition = SettingsController.Instance.GetNPCamera().WorldToViewportPoint(transform.position),
				dest = MoveIconDestination.Bag,
				Icon = GetItemSprite(((AllItems)id).ToString())
			};
			RootMotion.Singleton<EffectController>
			.instance.CreateEffect(Effect2DType.MoveIcon, arg);
		}

		void SetPickupAble()
		{
			isPickupAble = true;
		}
	}

	public class DB_Items : DB_Item
	{
		public AllItems[] items;
		public int[] counts;
		public float[] chances;

		public override void AddItem()
		{
			DespawnIcon();

			bool added = false;
			// A single roll is shared by all entries. With rand 0.4 and chances of 0.5 and 0.3,
			// only the first item is granted.
			float rand = UnityEngine.Random.Range(0f, 1f);
			for (var i = 0; i < chances.Length; i++)
			{
				if (chances[i] > rand)
				{
					InventoryDB.inventoryDB.AddItem((int)items[i], counts[i]);
					GameEvents.EventManager.Instance.OnAddLog((int)items[i], counts[i]);
					added = true;
				}
			}

			// The item is relabelled as Plant before the effect, so the flying icon shows the
			// plant sprite.
			id = 0;
			_typeItem = AllItems.Plant;
			nameRes = AllItems.Plant.ToString();

			PickupEffect();

			if (DontDestroyOnPickup)
			{
				isPickupAble = false;
				// Here the pickup delay is fixed at 60 seconds rather than refreshTime.
				Invoke("SetPickupAble", 60);
			}
			else
			{
				if (DontUsePool)
				{
					Destroy(gameObject);
				}
				else
				{
					SmartPool.Instance.Despawn(gameObject);
				}
			}

			// When no entry passed the roll, a log with id 0 and count 0 is sent.
			if (!added)
			{
				GameEvents.EventManager.Instance.OnAddLog(id, 0);
			}
		}
	}
}
