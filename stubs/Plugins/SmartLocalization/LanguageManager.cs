// Stand-in for the SmartLocalization plug-in: languages are "key=value" text files in the project's Assets/Resources/Localization, one per culture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
    }

    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;
        string folder;
        Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<LanguageManager>();
                    instance.folder = FindFolder();
                    // The first culture in name order is loaded until the game picks one.
                    string first = instance.folder == null ? null : Directory.GetFiles(instance.folder, "*.txt").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).FirstOrDefault();
                    if (first != null) instance.ChangeLanguage(first);
                }
                return instance;
            }
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public bool IsCultureSupported(string languageCode) { return File.Exists(PathOf(languageCode)); }

        public void ChangeLanguage(string languageCode)
        {
            if (!IsCultureSupported(languageCode)) { Debug.LogError("Language not supported: " + languageCode); return; }
            texts = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(PathOf(languageCode)))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) texts[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
            CurrentlyLoadedCulture = new SmartCultureInfo { languageCode = languageCode };
        }

        public List<string> GetKeysWithinCategory(string category) { return texts.Keys.Where(k => k.StartsWith(category, StringComparison.Ordinal)).ToList(); }

        public string GetTextValue(string key) { string v; return texts.TryGetValue(key, out v) ? v : string.Empty; }

        /// <summary>
        /// Walks up from the working directory to the first Assets/Resources/Localization folder
        /// and reads plain files from disk, where the plug-in loads its language files through
        /// Resources; outside such a tree no language loads.
        /// </summary>
        static string FindFolder()
        {
            for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
            {
                string path = Path.Combine(d.FullName, "Assets", "Resources", "Localization");
                if (Directory.Exists(path)) return path;
            }
            return null;
        }

        string PathOf(string languageCode) { return folder == null || string.IsNullOrEmpty(languageCode) ? string.Empty : Path.Combine(folder, languageCode + ".txt"); }
    }
}
