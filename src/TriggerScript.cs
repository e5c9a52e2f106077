using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// This script is applied to collider objects in your scene 
/// to trigger a tutorial level
/// </summary>

public class TriggerScript : MonoBehaviour {

	public enum TriggerType {
		TutorialCrouch,
		TutorialBucket,
		TutorialRockFall
	}
	public TriggerType type;
    public static event Action crouch;
    public static event Action bucket;
    public static event Action rockFall;

    public Dictionary<TriggerType, Action> actions;

    private void OnTriggerEnter(Collider _collider) {

		// Rebuilt on each entry so it picks up the static events' current subscribers.
		actions = new Dictionary<TriggerType, Action>{
			{TriggerType.TutorialCrouch,  crouch},
			{TriggerType.TutorialBucket, bucket},
			{TriggerType.TutorialRockFall, rockFall}
		};
	    Action act;
        // Fires only for colliders carrying PlayerStats, and only when the event has listeners.
        if (_collider.GetComponent<PlayerStats>() && actions.TryGetValue(type, out act) && act != null)
        {
            act();
        }
	}
}
