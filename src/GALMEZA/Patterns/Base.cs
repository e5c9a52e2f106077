using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace GALMEZA.Patterns
{
    public static class Base
    {
        /// <summary>
        /// Must be run through StartCoroutine. The action runs once, after time seconds of scaled
        /// game time.
        /// </summary>
        public static IEnumerator DelayedAction(float time, Action action)
        {
            yield return new WaitForSeconds(time);
            action();
        }

        public static void SaveFile(byte[] data, string path, SaveMode savemode = SaveMode.Rewrite)
        {
            // Rewrite deletes first, so the Append stream starts from an empty file. File.Delete
            // does not throw when the file is absent.
            if (savemode == SaveMode.Rewrite)
                File.Delete(path);

            using (FileStream writeStream = new FileStream(path, FileMode.Append))
                writeStream.Write(data, 0, data.Length);
        }

        public static Vector3 Vector3Round(Vector3 vector)
        {
            return new Vector3(Mathf.Round(vector.x), Mathf.Round(vector.y), Mathf.Round(vector.z));
        }

        /// <summary>
        /// Snaps each component to the nearest multiple of accuracy. Example: (1.3, 0, 2.6) with
        /// accuracy 0.5 gives (1.5, 0, 2.5). Accuracy must be non-zero.
        /// </summary>
        public static Vector3 Vector3Round(Vector3 vector, float accuracy)
        {
            return Vector3Round(vector / accuracy) * accuracy;
        }

        public static Vector3 Vector3IntRound(Vector3 vector)
        {
            // The int cast truncates toward zero, so -1.7 becomes -1, not -2.
            return new Vector3((int)vector.x, (int)vector.y, (int)vector.z);
        }

        public static Vector3 Vector3IntRound(Vector3 vector, float accuracy)
        {
            return Vector3Round(vector / accuracy) * accuracy;
        }

        public enum SaveMode
        {
            Rewrite,
        }


        /// <summary>
        /// Progress is reported every frame while downloading, then once with 1 on success. On
        /// error, only the error callback runs, and neither Progress(1) nor data is called.
        /// </summary>
        public static IEnumerator WWWLoad(string URL, Action<float> Progress, Action<string> error, Action<string> data)
        {
            WWW w = new WWW(URL);

            while (!w.isDone)
            {
                Progress(w.progress);
                yield return null;
            }

            if (w.error != null)
            {
                error(w.error);
                w.Dispose();
                yield break;
            }

            Progress(1);
            data(w.text);

            w.Dispose();
        }

        public static void Log(string message)
        {
        }

        public static void LogWarning(string message)
        {
        }

        public static void LogError(string message)
        {
        }

        public static class XmlSerial
        {
            /// Writes the given object instance to an XML file.
            /// <para>Only Public properties and variables will be written to the file. These can be any types except Dictionaries.</para>
            /// <para>If there are public properties/variables that you do not want written to the file, decorate them with the [XmlIgnore] attribute.</para>
            /// <para>Object type must have a parameterless constructor.</para>
            /// <typeparam name="T">The type of object being written to the file.</typeparam>
            /// <param name="filePath">The file path to write the object instance to.</param>
            /// <param name="objectToWrite">The object instance to write to the file.</param>
            /// <param name="append">If false the file will be overwritten if it already exists. If true the contents will be appended to the file.</param>
            
            public static void WriteXml<T>(string filePath, T objectToWrite, bool append = false) where T : new()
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
                    // Closed in finally, so the file handle is released even when serialization
                    // throws.
                    if (writer != null)
                        writer.Close();
                }
            }

            /// Reads an object instance from an XML file.
            /// <para>Object type must have a parameterless constructor.</para>
            /// <typeparam name="T">The type of object being read from the XML file.</typeparam>
            /// <param name="filePath">The file path to read the object instance from.</param>
            /// <returns>Returns a new instance of the object read from the XML file.</returns>
            
            public static T ReadXml<T>(string filePath) where T : new()
            {
                TextReader reader = null;
                try
                {
                    var serializer = new XmlSerializer(typeof(T));
                    reader = new StreamReader(filePath);
                    // With DTDs prohibited and no resolver, the reader never fetches external
                    // entities or DTDs named in the file.
                    var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    return (T)serializer.Deserialize(XmlReader.Create(reader, settings));
                }
                catch (Exception)
                {
                    return new T();
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
        }

    }
}
