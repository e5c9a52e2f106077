/*
 * On Start, gives SettingsController this rig's third- and first-person cameras and colour
 * correction, and makes the sky's SimpleFollow track this transform.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
public class CameraSetup : MonoBehaviour {

	public Camera TPCamera;
	public Camera FPCamera;
    public ColorCorrectionCurves cc;
	// Use this for initialization
	void Start () {
		SettingsController.Instance.TPCamera = TPCamera;
		SettingsController.Instance.FPCamera = FPCamera;
        SettingsController.Instance.CC = cc;
        TOD_Sky.Instance.GetComponent<SimpleFollow>().m_transform = transform;
	}
	
}
