using System;
using UnityEngine;

namespace Scenario
{
	/// <summary>
	/// The trigger off the tutorial island ("Leave this island."): the player reaching it ends the
	/// tutorial.
	/// </summary>
	public class TutorialTrigger : MonoBehaviour
	{
		public static event Action tutorialEnd;

		private void OnTriggerEnter(Collider other)
		{
			if (other.GetComponent<PlayerStats>() && tutorialEnd != null)
				tutorialEnd();
		}
	}
}
