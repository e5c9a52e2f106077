/*
 * Each time it is enabled, including in the editor, sets a random rotation of up to maxAngles per
 * axis, composed with the fixed multiAngle rotation.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RandomizeRotation : MonoBehaviour 
{
	[SerializeField]
	private Vector3 maxAngles;
	[SerializeField]
	private Vector3 multiAngle;

	void OnEnable () 
	{
		transform.rotation = Quaternion.Euler ( Random.Range ( 0f , maxAngles.x ) ,
		                                       Random.Range ( 0f , maxAngles.y ) ,
		                                       Random.Range ( 0f , maxAngles.z ) )
		                                                      * Quaternion.Euler( multiAngle.x , multiAngle.y , multiAngle.z );
	}
}
