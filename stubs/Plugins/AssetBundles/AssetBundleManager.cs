// Stand-in for the AssetBundles plug-in's manager: downloads bundles from the set URL (from Unity's cache when that fails) and loads their scenes through SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public class AssetBundleManager : MonoBehaviour
    {
        // Raised every frame for each bundle downloading, then with an empty name and no download once none is left.
        public static event Action<string, WWW> DownloadingAsset;
        public static string BaseDownloadingURL { get; private set; }

        static AssetBundleManager current;
        readonly Dictionary<string, WWW> loading = new Dictionary<string, WWW>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static void SetSourceAssetBundleURL(string url) { BaseDownloadingURL = url; }

        public static bool IsBundleLoaded(string name) { return current != null && current.loaded.Contains(name); }
        public static bool IsBundleLoading(string name) { return current != null && current.loading.ContainsKey(name); }

        public static void LoadAssetBundle(string name, bool isManifest)
        {
            if (current == null)
            {
                var go = new GameObject("AssetBundleManager");
                DontDestroyOnLoad(go);
                current = go.AddComponent<AssetBundleManager>();
            }
            // The isManifest flag is ignored and no dependency bundle is loaded first, unlike the
            // plug-in, which loads a bundle's dependencies from the manifest that Initialize
            // fetched before loading the bundle itself.
            if (!IsBundleLoaded(name) && !IsBundleLoading(name)) current.loading[name] = WWW.LoadFromCacheOrDownload(BaseDownloadingURL + name, 0);
        }

        public static IEnumerator Initialize(string manifestName)
        {
            LoadAssetBundle(manifestName, true);
            return WaitFor(manifestName);
        }

        public static IEnumerator LoadLevelAsync(string bundle, string scene, bool additive)
        {
            LoadAssetBundle(bundle, false);
            return LoadLevel(bundle, scene, additive);
        }

        static IEnumerator WaitFor(string bundle)
        {
            while (IsBundleLoading(bundle)) yield return null;
        }

        static IEnumerator LoadLevel(string bundle, string scene, bool additive)
        {
            yield return WaitFor(bundle);
            if (IsBundleLoaded(bundle)) yield return SceneManager.LoadSceneAsync(scene, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        }

        void Update()
        {
            if (loading.Count == 0) return;
            foreach (var pair in new List<KeyValuePair<string, WWW>>(loading))
            {
                if (DownloadingAsset != null) DownloadingAsset(pair.Key, pair.Value);
                if (!pair.Value.isDone) continue;
                loading.Remove(pair.Key);
                if (pair.Value.error != null) Debug.LogError("Bundle " + pair.Key + " failed to download: " + pair.Value.error);
                else loaded.Add(pair.Key);
            }
            if (loading.Count == 0 && DownloadingAsset != null) DownloadingAsset(string.Empty, null);
        }
    }
}
