/*
 * Single popup menu for an inventory item. SetActive notifies onChooseItem subscribers, moves the
 * menu under the given transform, and shows buttons for the item's types. Eat, Place and Equip
 * each hide the menu and forward the remembered item id to another system.
 */
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Patterns;

namespace GameItems
{
	public class ContextMenu : MonoBehaviour
	{
		private static ContextMenu _instance;

		public static ContextMenu Instance
		{
			get
			{
				// Before Awake has run, this falls back to a scene search.
				return _instance ?? GameObject.FindObjectOfType<ContextMenu>();
			}
		}

		private static IntHandler chooseItemHandlers;

		[SerializeField]
		private GameObject eatButton;
		[SerializeField]
		private GameObject placeButton;
		[SerializeField]
		private GameObject equipButton;
		[SerializeField]
		private GameObject throwButton;

		private int activeID;

		private Canvas _canvas;

		/// <summary>
		/// The handlers are static, so subscriptions are kept on the class rather than on any menu
		/// instance.
		/// </summary>
		public static event IntHandler onChooseItem
		{
			add
			{
				chooseItemHandlers += value;
			}

			remove
			{
				chooseItemHandlers -= value;
			}
		}

		protected Canvas canvas
		{
			get
			{
				if (_canvas == null)
				{
					_canvas = GetComponent<Canvas>();
				}

				return _canvas;
			}
		}

		private void Awake()
		{
			_instance = this;
		}

		private void OnChooseItem(int id)
		{
			if (chooseItemHandlers != null)
			{
				chooseItemHandlers(id);
			}
		}

		public void SetActive(Transform trans, ItemTypes[] types, int id)
		{
			OnChooseItem(id);

			Debug.Log("ContextMenu SetActive " + id);

			activeID = id;

			this.transform.SetParent(trans);
			// The menu sits 100 units above the parent's origin with unit scale, whatever the
			// parent's size.
			this.transform.localPosition = Vector3.zero + Vector3.up * 100;
			this.transform.localScale = Vector3.one;
			canvas.enabled = true;

			// These buttons are hidden first, so buttons shown for a previous item do not stay
			// visible.
			eatButton.SetActive(false);
			placeButton.SetActive(false);
			equipButton.SetActive(false);

			foreach (var item in types)
			{
				if (item == ItemTypes.Weapon || item == ItemTypes.Armour)
					equipButton.SetActive(true);

				if (item == ItemTypes.Consumable)
					eatButton.SetActive(true);

				if (item == ItemTypes.Constructions)
					placeButton.SetActive(true);

				// Both ThrowAble and Constructions reveal the place button.
				if (item == ItemTypes.ThrowAble)
					placeButton.SetActive(true);
			}
		}

		public void Disable()
		{
			transform.SetParent(null);
			canvas.enabled = false;
		}

		public void Eat()
		{
			Debug.Log(activeID);
			Disable();
			GameEvents.EventManager.Instance.OnEat(activeID);
		}

		public void Place()
		{
			Disable();
			PlacingItemSystem.Instance.Place(activeID);
		}

		public void Equip()
		{
			Disable();
			// The data for activeID goes out with the unequip event before the item is equipped.
			GameEvents.EventManager.Instance.OnUnequip(DataService.GetItemData(activeID));
			GameEvents.EventManager.Instance.OnEquip(activeID);
		}
	}
}
