// Part of the stand-in for Unity: PlayerPrefs, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> prefs;
		static string loadedFrom;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Dictionary<string, string[]> Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					prefs = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, string[]>();
				}
				return prefs;
			}
		}
		internal static void Reset() { prefs = null; }

		/// <summary>
		/// Each set writes the whole file straight away in this stub, where Unity keeps changes in
		/// memory until PlayerPrefs.Save or quitting.
		/// </summary>
		static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Save(); }
		static string Get(string key, string type) => Prefs.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;

		public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, "string", value);
		public static int GetInt(string key) => Get(key, "int") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : 0;
		public static string GetString(string key) => Get(key, "string") ?? "";
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); // persistentDataPath makes the folder
	}
}
