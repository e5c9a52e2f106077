using UnityEngine;

/// <summary>
/// Keeps this object at deltaPosition from m_transform. The camera rig, whose target is set in
/// the scene, is the instance; the sky's follower gets its target at run time (CameraSetup).
/// </summary>
public class SimpleFollow : MonoBehaviour
{
	public static SimpleFollow instance;
	public Transform m_transform;
	public Vector3 deltaPosition;

	void Awake()
	{
		if (m_transform != null)
			instance = this;
	}

	void LateUpdate()
	{
		if (m_transform != null)
			transform.position = m_transform.position + deltaPosition;
	}
}
