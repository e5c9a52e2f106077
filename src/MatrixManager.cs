using System.Collections.Generic;
using GameData.SaveStruct;
using GameItems;
using UnityEngine;

/// <summary>
/// The building grids. A part put down on its own starts a new grid at cell (0, 0); a part snapped
/// onto a spot of a grid part joins that grid, the spot's pointDelta away from that part's cell.
/// Saved with the game (matrix.xml, one entry per part and save slot) and restored on load.
/// </summary>
public class MatrixManager : MonoBehaviour
{
	public static MatrixManager instance;

	private readonly Dictionary<PlaceItem, SerializableMatrix> cells = new Dictionary<PlaceItem, SerializableMatrix>();
	private int lastMatrixId;

	private void Awake()
	{
		instance = this;
	}

	private void OnEnable()
	{
		SaveController.onSave += Save;
		SaveController.onLoad += Load;
	}

	private void OnDisable()
	{
		SaveController.onSave -= Save;
		SaveController.onLoad -= Load;
	}

	public void NewElement(PlaceItem root, PlaceItem element, int matrixId, Vector2 delta)
	{
		SerializableMatrix rootCell;
		if (matrixId == 0 || !cells.TryGetValue(root, out rootCell))
			rootCell = new SerializableMatrix { matrixId = ++lastMatrixId };
		element.matrixId = rootCell.matrixId;
		cells[element] = new SerializableMatrix
		{
			matrixId = rootCell.matrixId,
			x = rootCell.x + delta.x,
			y = rootCell.y + delta.y,
			part = new SerialObject(element.gameObject, DB_Core.IdToName(element.id))
		};
	}

	/// <summary>
	/// Replaces the save slot's entries in matrix.xml and keeps the other slots' entries.
	/// </summary>
	public void Save()
	{
		int saveID = MySingleton.saveID;
		List<SerializableMatrix> all = SaveLoadMatrix.Load().FindAll(saved => saved.saveID != saveID);
		foreach (SerializableMatrix cell in cells.Values)
		{
			cell.saveID = saveID;
			all.Add(cell);
		}
		SaveLoadMatrix.Save(all);
	}

	public void Load()
	{
		foreach (SerializableMatrix cell in SaveLoadMatrix.Load().FindAll(saved => saved.saveID == MySingleton.saveID))
		{
			GameObject go = Instantiate(Resources.Load(SaveController.resoursesPath + cell.part.GetObjectPath())) as GameObject;
			go.transform.position = cell.part.GetPosition();
			go.transform.rotation = cell.part.GetRotation();
			PlaceItem element = go.GetComponent<PlaceItem>();
			element.Place();
			element.matrixId = cell.matrixId;
			cells[element] = cell;
			lastMatrixId = Mathf.Max(lastMatrixId, cell.matrixId);
		}
	}
}
