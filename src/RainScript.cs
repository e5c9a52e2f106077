using UnityEngine;

/// <summary>
/// The weather: while isRain is set the player gets cold outdoors.
/// </summary>
public class RainScript : MonoBehaviour
{
	public static RainScript instance;
	public bool isRain;

	void Awake()
	{
		instance = this;
	}
}
