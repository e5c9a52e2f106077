/*
 * Adds one pooled log entry under this object for each onAddLog event received while enabled,
 * filled with the item's id and count.
 */
using UnityEngine;
using UnityEngine.UI;
using MyTools.Extensions;
using GameEvents;
using GameItems;

public class Interface_Log : MonoBehaviour
{
	public static Interface_Log instance;

	public GameObject prefab;
	public void AddLog(object sender, ItemData data)
	{
		var slot = SmartPool.Instance.Spawn (prefab);
		slot.transform.SetParent(transform);
		// Scale is reset after parenting, since SetParent keeps the world scale by default.
		slot.transform.localScale = Vector3.one;
        slot.GetComponent<LoggingSlot>().InitializeSlot(data.id, data.count);
    }

	void OnEnable()
	{
		EventManager.Instance.onAddLog += AddLog;
	}

	void OnDisable()
	{
		EventManager.Instance.onAddLog -= AddLog;
	}

	void Awake()
	{
		instance = this;
	}
}
