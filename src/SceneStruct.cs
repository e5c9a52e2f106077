using System;
using UnityEngine;

/// <summary>
/// One map segment: the scene "x_z" of a bundle and its position in the world.
/// </summary>
[Serializable]
public struct SceneStruct
{
	public string sceneName;
	public Vector3 coords;
	public string bundleName;
}
