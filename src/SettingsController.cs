using GameEvents;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The game scene's settings: its cameras, quality level, view distance, water materials and
/// the sound switch.
/// </summary>
public class SettingsController : MonoBehaviour
{
	private static SettingsController instance;

	public static SettingsController Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<SettingsController>();
			return instance;
		}
	}

	public Camera TPCamera;
	public Camera FPCamera;
	public ColorCorrectionCurves CC;
	public Material[] waterMaterials;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The camera the player looks through: the first-person one while it is active.
	/// </summary>
	public Camera GetNPCamera()
	{
		return FPCamera != null && FPCamera.gameObject.activeInHierarchy ? FPCamera : TPCamera;
	}

	/// <summary>
	/// A quality level of the project's list; 4 is the low one.
	/// </summary>
	public void SetSettings(int level)
	{
		QualitySettings.SetQualityLevel(level);
	}

	public void SetCameraFar(float far)
	{
		foreach (var cam in new[] { TPCamera, FPCamera })
			if (cam != null)
				cam.farClipPlane = far;
	}

	/// <summary>
	/// Called by the sound toggle.
	/// </summary>
	public void SetSound(bool state)
	{
		EventManager.Instance.SetSoundEnabled(state);
	}
}
