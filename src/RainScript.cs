using System.Collections;
using UnityEngine;

/// <summary>
/// The weather: dry spells and showers take turns (their lengths in seconds); while isRain is set
/// the player gets cold outdoors.
/// </summary>
public class RainScript : MonoBehaviour
{
	public static RainScript instance;
	public bool isRain;
	[SerializeField]
	float dryTime = 60f;
	[SerializeField]
	float rainTime = 30f;

	void Awake()
	{
		instance = this;
	}

	IEnumerator Start()
	{
		while (true)
		{
			yield return new WaitForSeconds(dryTime);
			isRain = true;
			yield return new WaitForSeconds(rainTime);
			isRain = false;
		}
	}
}
