// Part of the stand-in for Unity: scenes, built by the builders the host registered.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly Engine.SceneData data;
		internal Scene(Engine.SceneData data) { this.data = data; }
		public string name => data?.name;
		public bool isLoaded => data != null && data.loaded;
		public override bool Equals(object o) => o is Scene s && s.data == data;
		public override int GetHashCode() => data?.handle ?? 0;
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		internal static void RaiseLoaded(Scene s, LoadSceneMode mode) => sceneLoaded?.Invoke(s, mode);
		internal static void ClearEvents() { sceneLoaded = null; }

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneName, mode, null);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation();
			return Engine.QueueLoad(sceneName, mode, op) ? op : null;
		}
		public static Scene GetSceneByName(string name) => new Scene(Engine.scenes.FirstOrDefault(s => s.name == name));
		public static bool UnloadScene(string sceneName)
		{
			var s = Engine.scenes.FirstOrDefault(x => x.name == sceneName);
			if (s == null) return false;
			Engine.Unload(s);
			return true;
		}
	}
}
