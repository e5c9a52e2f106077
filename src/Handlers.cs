using UnityEngine;

/// <summary>
/// Something a fire heats while it is inside the fire's trigger.
/// </summary>
public interface IWarmable
{
	void Warm(bool state);
}

/// <summary>
/// Marks objects of the world that take damage.
/// </summary>
public interface IEnviromentObject
{
}

public delegate void GameObjectHandler(GameObject go);
public delegate void MaterialHandler(Material material);
public delegate void CookingPotHandler(GameCook.CookingPot pot);
