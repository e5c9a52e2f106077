// Part of the stand-in for Unity: Input, fed by EngineHost.Tap.
namespace UnityEngine
{
	public enum TouchPhase { Began }
	public enum KeyCode { }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Vector2? pendingTap;
		static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition { get; private set; }
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];

		internal static void BeginFrame()
		{
			if (pendingTap is Vector2 p)
			{
				// A tap lasts one frame and only in phase Began, while Unity follows a touch
				// through its later phases.
				touches = new[] { new Touch { position = p, phase = TouchPhase.Began } };
				mousePosition = p; pendingTap = null;
			}
		}
		internal static void EndFrame() { touches = new Touch[0]; }
		internal static void Reset() { EndFrame(); pendingTap = null; mousePosition = Vector3.zero; }
	}
}
