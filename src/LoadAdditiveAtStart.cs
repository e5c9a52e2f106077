using UnityEngine;

public class LoadAdditiveAtStart : MonoBehaviour {

	[SerializeField]   private	string Name;
	// Use this for initialization
	void Start () {
				// Adds scene Name on top of the open scenes without unloading them.
				Application.LoadLevelAdditive(Name);
	}


}
