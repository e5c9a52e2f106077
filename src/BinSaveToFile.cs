/*
 * Stores and reads whole object graphs as binary files with BinaryFormatter, logging and
 * rethrowing serialization errors. Save overwrites the target file. Load returns an empty
 * Hashtable when the file is missing or holds at most one byte. Every read goes through
 * SaveDataBinder, so only types it accepts can be rebuilt, and both directions close their stream
 * in a finally block.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class BinSaveToFile
{
  public static void DeleteFile(string filePath)
  {
    try
    {
      File.Delete(filePath);
    }
    catch (SerializationException e)
    {
      Debug.Log("Exeption: " + e.Message);
      throw;
    }
  }

  public static void Save(object obj, string filePath)
  {
    // FileMode.Create truncates an existing file, so the stored graph fully replaces the old one.
    FileStream stream = new FileStream(filePath, FileMode.Create);
    BinaryFormatter formatter = new BinaryFormatter();
    try
    {
      formatter.Serialize(stream, obj);
    }
    catch (SerializationException e)
    {
      Debug.Log("Exeption: " + e.Message);
      throw;
    }
    finally
    {
      stream.Close();
    }
  }

  public static object Load(string fileName)
  {
    // OpenOrCreate creates a missing file empty instead of throwing; with length 0 the Hashtable
    // set below is returned as is.
    FileStream stream = new FileStream(fileName, FileMode.OpenOrCreate);
    object data = new Hashtable();
    try
    {
      if (stream.Length > 1)
      {
        BinaryFormatter formatter = new BinaryFormatter();
        // The binder is set before Deserialize so every type named in the stream is checked, and a
        // rejected type ends the read with a SerializationException.
        formatter.Binder = new SaveDataBinder();
        data = formatter.Deserialize(stream);
      }
    }
    catch (SerializationException e)
    {
      Debug.Log("Exeption: " + e.Message);
      throw;
    }
    finally
    {
      stream.Close();
    }
    return data;
  }

  // Only lets the save data's own types through when reading a file.
  private sealed class SaveDataBinder : SerializationBinder
  {
    public override Type BindToType(string assemblyName, string typeName)
    {
      Type type = Type.GetType(typeName + ", " + assemblyName);
      if (type == null || !IsAllowed(type))
        throw new SerializationException("Type not allowed in save file: " + typeName);
      return type;
    }

    /// <summary>
    /// Checks recursively: arrays by their element type, generic types by each argument. Delegates
    /// always fail, and types from this assembly pass. From the assembly that defines object, only
    /// primitives, enums, string, decimal, DateTime and collection types pass, so List&lt;int&gt;
    /// passes through int and System.Collections.Generic.
    /// </summary>
    private static bool IsAllowed(Type type)
    {
      if (type.IsArray)
        return IsAllowed(type.GetElementType());
      if (typeof(Delegate).IsAssignableFrom(type))
        return false;
      if (type.IsGenericType)
      {
        foreach (Type argument in type.GetGenericArguments())
        {
          if (!IsAllowed(argument))
            return false;
        }
      }
      if (type.Assembly == typeof(BinSaveToFile).Assembly)
        return true;
      if (type.Assembly != typeof(object).Assembly)
        return false;
      return type.IsPrimitive
        || type.IsEnum
        || type == typeof(string)
        || type == typeof(decimal)
        || type == typeof(DateTime)
        || type.Namespace == "System.Collections"
        || type.Namespace == "System.Collections.Generic";
    }
  }
}
