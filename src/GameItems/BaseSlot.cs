using UnityEngine;
using UnityEngine.UI;

namespace GameItems
{
	/// <summary>
	/// A slot of the interface showing an item: its image, its count and a background that marks
	/// the chosen slot.
	/// </summary>
	public abstract class BaseSlot : DB_Core, Slot
	{
		public Image image;
		public Text countText;
		public Image backGround;
		public Color activeColor;
		public bool isEmpty;

		public abstract void InitializeSlot(int id, int count);

		public void InitializeSlot(string name, int count)
		{
			InitializeSlot(name.NameToId(), count);
		}

		public abstract void SetActive();

		public void SetActiveCountText(bool state)
		{
			if (countText != null)
				countText.gameObject.SetActive(state);
		}

		/// <summary>
		/// Greys the image (an item that ran out) or restores it.
		/// </summary>
		public void SetInactive(bool state)
		{
			image.color = state ? Color.gray : Color.white;
		}

		public void SetEmpty(bool state)
		{
			isEmpty = state;
			image.color = state ? Color.clear : Color.white;
			SetActiveCountText(!state);
		}

		/// <summary>
		/// The previous choice loses its mark, this slot becomes the choice and gets it.
		/// </summary>
		public void ChangeActive(ref BaseSlot activeSlot)
		{
			if (activeSlot != null)
				activeSlot.backGround.color = Color.white;
			activeSlot = this;
			backGround.color = activeColor;
		}

		public void Despawn()
		{
			SmartPool.Instance.Despawn(gameObject);
		}
	}
}
