/*
 * Sets this transform's rotation every Update, in the editor as well, based on mode. LookTo faces
 * the direction from the target toward this object, EulerAngle applies offset, and Quater also
 * takes the LookTo path.
 */
using UnityEngine;

[ExecuteInEditMode]
public class QuaternionTest : MonoBehaviour 
{
	enum QaternionMode
	{
		LookTo,
		EulerAngle,
		Quater
	}
	[SerializeField]
	private Vector3 offset;
	[SerializeField]
	private Quaternion quater;
	[SerializeField]
	private Transform target;
	[SerializeField]
	private QaternionMode mode;

	void Update () 
	{
		switch (mode) {
		case QaternionMode.EulerAngle:
			Angle ();
			break;
		case QaternionMode.LookTo:
			LookTo ();
			break;
		case QaternionMode.Quater:
			LookTo ();
			break;
		default:
			break;
		}

	}
	void LookTo()
	{
		// The forward axis points away from the target, not toward it.
		transform.rotation = Quaternion.LookRotation(transform.position - target.position, Vector3.up);

	}
	void Angle()
	{
		transform.rotation = Quaternion.Euler(offset) ;

	}
	void Quater()
	{
		transform.rotation = Quaternion.Euler(offset) ;

	}
}
