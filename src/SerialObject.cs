using System;
using UnityEngine;

/// <summary>
/// A placed object as a save stores it: its path under Resources/Items/ and its pose, in plain
/// fields that both BinaryFormatter and XmlSerializer write.
/// </summary>
[Serializable]
public class SerialObject
{
	public string path;
	public float[] position;
	public float[] angles;

	public SerialObject()
	{
	}

	public SerialObject(GameObject go, string path)
	{
		this.path = path;
		Vector3 pos = go.transform.position;
		Vector3 euler = go.transform.eulerAngles;
		position = new[] { pos.x, pos.y, pos.z };
		angles = new[] { euler.x, euler.y, euler.z };
	}

	public string GetObjectPath()
	{
		return path;
	}

	public Vector3 GetPosition()
	{
		return new Vector3(position[0], position[1], position[2]);
	}

	public Quaternion GetRotation()
	{
		return Quaternion.Euler(angles[0], angles[1], angles[2]);
	}
}
