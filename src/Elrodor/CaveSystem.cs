/*
 * Declares edit-mode fields for a tag, a nearest cave and transforms to update, without methods.
 */
using UnityEngine;
namespace Elrodor
{
	[ExecuteInEditMode]
	public class CaveSystem : MonoBehaviour
	{
		public string Tag = "CSystem";
		public Transform nearestCave;
		public Transform[] transformsToUpdate;
		Transform thisTransform;
	}
}
