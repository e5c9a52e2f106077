// Stand-in for the CnControls plug-in: on-screen sticks and buttons, fed by the host.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        // A press or release shows in GetButtonDown/Up during the frame after the one it happened in.
        class Button { public bool held; public int down = -2, up = -2; }

        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();

        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static void SetButton(string name, bool pressed)
        {
            Button b;
            if (!buttons.TryGetValue(name, out b)) buttons[name] = b = new Button();
            if (b.held == pressed) return;
            b.held = pressed;
            if (pressed) b.down = Time.frameCount; else b.up = Time.frameCount;
        }

        // The host's, for a fresh start: nothing held, no press pending.
        public static void Reset() { axes.Clear(); buttons.Clear(); }

        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        public static bool GetButton(string name) { Button b; return buttons.TryGetValue(name, out b) && b.held; }
        public static bool GetButtonDown(string name) { Button b; return buttons.TryGetValue(name, out b) && b.down == Time.frameCount - 1; }
        public static bool GetButtonUp(string name) { Button b; return buttons.TryGetValue(name, out b) && b.up == Time.frameCount - 1; }
    }
}
