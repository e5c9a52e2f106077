/*
 * Saves and loads a list of SerializableMatrix as XML in matrix.xml under the persistent data
 * path. Save overwrites the file. Load goes through the generic reader, which returns an empty
 * list instead of throwing when the file is missing or unreadable.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;
using GameItems;
using GALMEZA.Patterns;
using GameEvents;
using GameData;
using GameData.SaveStruct;
internal static class SaveLoadMatrix
{
	private static readonly string filename = "matrix.xml";
	
	/// <summary>
	/// Under Application.persistentDataPath, with the game's other saves.
	/// </summary>
	private  static string fullPath { get { return Application.persistentDataPath + "/" + filename; } }
	
	public static void Save(List<SerializableMatrix> serialMatrix)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(List<SerializableMatrix>));
		
		FileStream stream = new FileStream(fullPath, FileMode.Create);
		serializer.Serialize(stream, serialMatrix);
		stream.Close();
		Debug.Log("Serialization...");
		Debug.Log("fullPath = " + fullPath);
	}
	
/// <summary>
/// With append false the file is overwritten. The finally block closes the writer even when
/// serialization throws, and the exception still reaches the caller.
/// </summary>
public	static void WriteToXmlFile<T>(string filePath, T objectToWrite, bool append = false) where T : new()
	{
		TextWriter writer = null;
		try
		{
			var serializer = new XmlSerializer(typeof(T));
			writer = new StreamWriter(filePath, append);
			serializer.Serialize(writer, objectToWrite);
		}
		finally
		{
			if (writer != null)
				writer.Close();
		}
	}
	
	public static T ReadFromXmlFile<T>(string filePath) where T : new()
	{
		TextReader reader = null;
		try
		{
			var serializer = new XmlSerializer(typeof(T));
			reader = new StreamReader(filePath);
			return (T)serializer.Deserialize(reader);
		}
		catch(Exception e) // File appears to be inaccessible or doesnt exist so we'll create a brand new one
		{
			// For a reference type such as the list that Load reads, default(T) is null, so a new
			// empty instance is returned.
			return default(T) ?? new T();
		}
		finally
		{
			if (reader != null)
				reader.Close();
		}
	}
	
	public static List<SerializableMatrix> Load()
	{
		return ReadFromXmlFile<List< SerializableMatrix>>(fullPath);
	}
}
