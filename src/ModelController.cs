/*
 * Unequips everything by destroying every child object under the left-hand and right-hand
 * transforms.
 */
using UnityEngine;

public class ModelController : EnviromentObject {
		public Transform leftHand;
		public Transform rightHand;

		public void UnequipAll()
		{
		foreach(Transform i in leftHand)
		{
			Destroy(i.gameObject);
		}
		foreach(Transform i in rightHand)
		{
			
			Destroy(i.gameObject);
		}
		}
}
