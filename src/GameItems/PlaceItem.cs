using System.Collections.Generic;
using UnityEngine;

namespace GameItems
{
	/// <summary>
	/// A building item as PlacingItemSystem places it: how it follows the aim, what it snaps onto
	/// and which checks it must pass before it is put down.
	/// </summary>
	public class PlaceItem : DB_Core, PlaceAble
	{
		/// <summary>
		/// The parts (usually the spots of AllItems) this item snaps onto.
		/// </summary>
		public List<AllItems> combineName = new List<AllItems>();
		/// <summary>
		/// As a spot: added to the spot's rotation for the item snapped onto it.
		/// </summary>
		public Vector3 deltaRotation;
		/// <summary>
		/// As a spot: the cell offset from its root part that an item snapped onto it takes.
		/// </summary>
		public Vector2 pointDelta;
		/// <summary>
		/// The building grid this part belongs to; 0 for none.
		/// </summary>
		public int matrixId;
		public bool normalize;
		public bool isCheckDif;
		public Vector3 rayOffSet;
		public float maxHeightDif = 1f;
		public bool isCheckCollisions;
		public bool requierCombine;
		public bool isMatrixPart;

		public override float interactTime { get { return 1; } }

		public override string path { get { return IconPath.SleepIcon.ToString(); } }

		/// <summary>
		/// A tent, once put down, is slept in.
		/// </summary>
		public override bool canInteract { get { return id == (int)AllItems.Tent && !GetComponent<BoxCollider>().isTrigger; } }

		/// <summary>
		/// Only at night: the screen fades and the clock moves on to the morning, when the night ends.
		/// </summary>
		public override void Use()
		{
			if (!SunController.isNight())
			{
				ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CantSleep, ErrorDialog.ActionType.onlyCansel);
				return;
			}
			InterfaceController.Instance.StartCoroutine(InterfaceController.Instance.InterfaceSleep(4, Color.black));
			System.DateTime now = SunController.GetDayTime();
			SunController.Instance.SetDayTime(now.Date.AddDays(now.Hour < 5 ? 0 : 1).AddHours(5));
		}

		/// <summary>
		/// While the item follows the aim its body collider is a trigger, which the placing casts
		/// skip; put down, the body turns solid and the other PlaceAble parts of the object are
		/// placed too (a campfire lights, a pot starts warming).
		/// </summary>
		public void Place()
		{
			BoxCollider body = GetComponent<BoxCollider>();
			if (body != null)
				body.isTrigger = false;
			foreach (PlaceAble part in GetComponents<PlaceAble>())
			{
				if (part != (object)this)
					part.Place();
			}
		}
	}
}
