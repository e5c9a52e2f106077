using System.Collections.Generic;
using System.IO;
using GameEvents;
using GameItems;
using SQLite;
using UnityEngine;

/// <summary>
/// One SQLite database: the file Application.persistentDataPath/&lt;name&gt;.db, copied from
/// StreamingAssets on first use; a save suffix names a per-save copy (&lt;name&gt;.db0, ...).
/// The inventory keeps its rows in the table InventoryDB_Record; recipe databases hold one table
/// per item, named by the item, whose rows are the ingredients; "Items" holds the ItemData table.
/// </summary>
public class DataService
{
	public SQLiteConnection _connection;

	static DataService items;

	public DataService(string databaseName) : this(databaseName, string.Empty)
	{
	}

	public DataService(string databaseName, string saveSuffix)
	{
		_connection = new SQLiteConnection(SetDataBasePath(databaseName) + saveSuffix);
	}

	public static string SetDataBasePath(string databaseName)
	{
		string path = Application.persistentDataPath + "/" + databaseName + ".db";
		if (!File.Exists(path))
			File.Copy(Application.streamingAssetsPath + "/" + databaseName + ".db", path);
		return path;
	}

	/// <summary>
	/// Makes the inventory table if the file has none; an existing one keeps its rows.
	/// </summary>
	public void CreatDatabase()
	{
		_connection.CreateTable<InventoryDB_Record>((SQLite.CreateFlags)SQLite4Unity3d.CreateFlags.ImplicitPK);
	}

	public List<string> GetAllTableNames()
	{
		return _connection.QueryScalars<string>("SELECT name FROM sqlite_master WHERE type = 'table'");
	}

	public List<InventoryDB_Record> GetTableData(string tableName)
	{
		return _connection.Query<InventoryDB_Record>("SELECT * FROM \"" + tableName + "\"");
	}

	public List<InventoryDB_Record> GetTableData(AllItems item)
	{
		return GetTableData(DB_Core.IdToName((int)item));
	}

	/// <summary>
	/// An item the inventory never held reads as a record of count 0.
	/// </summary>
	public InventoryDB_Record GetRecord(int id)
	{
		return _connection.FindWithQuery<InventoryDB_Record>("SELECT * FROM InventoryDB_Record WHERE id = ?", id)
			?? new InventoryDB_Record { id = id, name = DB_Core.IdToName(id) };
	}

	public void AddItem(int id, int count)
	{
		InventoryDB_Record record = GetRecord(id);
		record.count += count;
		record.pickuped = true;
		_connection.InsertOrReplace(record);
		EventManager.Instance.OnItemAdded(id);
	}

	public void AddItem(int id)
	{
		AddItem(id, 1);
	}

	/// <summary>
	/// The count stops at 0 and the row stays, so an equipped weapon keeps its durability. The
	/// item-added event is raised too, so the inventory and the fast bar show the new count.
	/// </summary>
	public void RemoveItem(int id, int count)
	{
		_connection.Execute("UPDATE InventoryDB_Record SET count = max(count - ?, 0) WHERE id = ?", count, id);
		EventManager.Instance.OnItemAdded(id);
	}

	public void RemoveItem(int id)
	{
		RemoveItem(id, 1);
	}

	public void SetDurability(int id, int value)
	{
		_connection.Execute("UPDATE InventoryDB_Record SET durability = ? WHERE id = ?", value, id);
	}

	public void Close()
	{
		_connection.Close();
	}

	/// <summary>
	/// An id the item data does not list reads as an item of no type.
	/// </summary>
	public static ItemData GetItemData(int id)
	{
		if (items == null)
			items = new DataService(InventoryDB.itemsDBName);
		return items._connection.FindWithQuery<ItemData>("SELECT * FROM ItemData WHERE id = ?", id) ?? new ItemData { id = id };
	}

	public static ItemData GetItemData(AllItems item)
	{
		return GetItemData((int)item);
	}
}

namespace SQLite4Unity3d
{
	public class PrimaryKeyAttribute : SQLite.PrimaryKeyAttribute { }
}
