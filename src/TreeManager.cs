using UnityEngine;

/// <summary>
/// Holds the falling copies of the trees; a felled tree spawns the one with its name.
/// </summary>
public class TreeManager : MonoBehaviour
{
	public static TreeManager instance;
	public GameObject[] trees;

	void Awake()
	{
		instance = this;
	}
}
