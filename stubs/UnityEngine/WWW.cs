// Part of the stand-in for Unity: WWW (HTTP GET and file:// reads, finished when constructed) and Caching (the bundle
// cache: a folder under persistentDataPath).
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		public byte[] bytes { get; } = new byte[0];
		public string error { get; }
		public bool isDone => true;
		public float progress => 1f;
		public string text => Encoding.UTF8.GetString(bytes);
		public override bool keepWaiting => false;

		// The request runs to its end here so frames stay deterministic.
		public WWW(string url)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else
				{
					using var r = http.GetAsync(url).GetAwaiter().GetResult();
					if (r.IsSuccessStatusCode) bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					else error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
		}
		public void Dispose() { }

		// Downloads the bundle and keeps it in the cache, by its file name and this version; one that can't be downloaded loads from there.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string file = Path.Combine(Caching.path, Path.GetFileName(new Uri(url).AbsolutePath), version.ToString());
			var download = new WWW(url);
			if (download.error != null) return File.Exists(file) ? new WWW(new Uri(file).AbsoluteUri) : download;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllBytes(file, download.bytes);
			return download;
		}
	}

	public static class Caching
	{
		internal static string path => Path.Combine(Application.persistentDataPath, "UnityCache");
		public static bool ready => true;
		public static bool CleanCache()
		{
			if (Directory.Exists(path)) Directory.Delete(path, true);
			return true;
		}
	}
}
