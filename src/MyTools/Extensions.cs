/*
 * Switches every object of an array on or off in one call.
 */
using UnityEngine;

namespace MyTools.Extensions
{
	public static class GameObjectExtensions
	{
		public static void SetActiveAll(this GameObject[] objects, bool state)
		{
			foreach (var obj in objects)
				obj.SetActive(state);
		}
	}
}
