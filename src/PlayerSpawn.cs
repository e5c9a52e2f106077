/*
 * On Awake, spawns the assigned prefab at this object's position and rotation.
 */
using UnityEngine;

public class PlayerSpawn : MonoBehaviour 
{
	[SerializeField]
	private GameObject menPrefab;
	bool isMen;

	void Awake () 
	{
		Instantiate(menPrefab,transform.position,transform.rotation);
	}

}
