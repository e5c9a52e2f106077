/*
 * Declares an empty component that adds no behavior or data.
 */
using UnityEngine;

public class PlayerInsideTrigger : MonoBehaviour
{
	
}
