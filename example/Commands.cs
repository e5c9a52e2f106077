using System;
using System.Globalization;
using System.Linq;
using System.Text;
using CnControls;
using GameItems;
using UnityEngine;
using UnityEngine.UI;

// The typed commands a person (or a test) plays the game with.
public static class Commands
{
	public const string Help = "commands: click <path> | tap <name> | axis <name> <value> | slide <path> <value> | button <name> <0|1> | walk <name> | wait <seconds> | show | quit";

	// Runs one command line and returns what it prints; quit gives null. An exception is logged, as Unity does.
	public static string Run(string line)
	{
		try { return Execute(line); }
		catch (Exception e) { return "Exception: " + e; }
	}

	static string Execute(string line)
	{
		string[] p = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0) return "";
		string arg = p.Length > 1 ? p[1].Trim() : "";
		string[] a = arg.Split(' ');
		switch (p[0])
		{
			case "click": return Click(arg);
			case "tap": return Tap(arg);
			case "walk": return Walk(arg);
			case "axis": CnInputManager.SetAxis(a[0], Num(a[1])); return "";
			case "slide": return Slide(a[0], Num(a[1]));
			case "button": CnInputManager.SetButton(a[0], a[1] == "1"); return "";
			case "wait": EngineHost.Run(Num(arg)); return "";
			case "show": return Show();
			case "quit": Application.Quit(); return null;
		}
		return Help;
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Hierarchy path; a later sibling of the same name gets #1, #2...
	public static string PathOf(Transform t)
	{
		if (t.parent == null) return t.name;
		int k = 0;
		for (int i = 0; i < t.GetSiblingIndex(); i++) if (t.parent.GetChild(i).name == t.name) k++;
		return PathOf(t.parent) + "/" + t.name + (k > 0 ? "#" + k : "");
	}

	// An active object by its hierarchy path, or by the end of its path (e.g. its name).
	public static GameObject Find(string path)
	{
		GameObject found = null;
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (!Visible(t)) continue;
			string p = PathOf(t);
			if (p == path) return t.gameObject;
			if (found == null && p.EndsWith("/" + path)) found = t.gameObject;
		}
		return found;
	}

	// Active, and not under a switched-off canvas.
	static bool Visible(Transform t) { return t.gameObject.activeInHierarchy && t.GetComponentsInParent<Canvas>().All(c => c.enabled); }

	static string Quote(Text t) { return t == null ? "" : "\"" + t.text.Replace("\n", " ") + "\""; }

	// A button's or toggle's own label: a text directly under it.
	static string Caption(Transform t) { return Quote(t.GetComponentsInChildren<Text>().FirstOrDefault(x => x.transform.parent == t)); }

	public static string Click(string path)
	{
		GameObject go = Find(path);
		if (go == null) return "not found: " + path;
		Button b = go.GetComponent<Button>();
		Toggle t = go.GetComponent<Toggle>();
		if (b != null) b.onClick.Invoke();
		else if (t != null) t.isOn = !t.isOn;
		else return "not a button or toggle: " + path;
		EngineHost.Frame();
		return "";
	}

	// Drags a slider to that value; its onValueChanged fires.
	static string Slide(string path, float value)
	{
		Slider s = Find(path)?.GetComponent<Slider>();
		if (s == null) return "not a slider: " + path;
		s.value = value;
		EngineHost.Frame();
		return "";
	}

	public static string Tap(string name)
	{
		GameObject go = Find(name);
		if (go == null) return "not found: " + name;
		// Aims just inside the point of the object's collider (a solid one first) nearest to a point a step in front of the camera.
		Collider c = go.GetComponentsInChildren<Collider>().OrderBy(x => x.isTrigger).FirstOrDefault();
		Vector3 cam = Camera.main.transform.position + Camera.main.transform.forward, at = go.transform.position;
		if (c != null) at = Vector3.Max(c.bounds.min, Vector3.Min(c.bounds.max, cam));
		if (c != null) at += (c.bounds.center - at).normalized * 0.1f;
		Vector3 s = Camera.main.WorldToScreenPoint(at);
		EngineHost.Tap(new Vector2(s.x, s.y));
		EngineHost.Frame();
		return "";
	}

	// Puts the player a step away from the object, facing it.
	public static string Walk(string name)
	{
		GameObject go = Find(name);
		if (go == null) return "not found: " + name;
		Transform player = GameObject.FindGameObjectWithTag("Player").transform;
		Vector3 target = go.transform.position;
		Vector3 dir = target - player.position;
		dir.y = 0;
		if (dir.sqrMagnitude < 0.0001f) dir = player.forward;
		dir.Normalize();
		player.position = new Vector3(target.x, player.position.y, target.z) - dir * 1.2f;
		player.rotation = Quaternion.LookRotation(dir);
		if (Scenes.CameraAxis != null) Scenes.CameraAxis.rotation = Quaternion.LookRotation(dir);
		EngineHost.Frame();
		return "";
	}

	// What a slot shows: its picture (none, or a clear one, is empty) and its count text while that is on.
	static string Shows(BaseSlot s)
	{
		if (!s.image.enabled || s.image.color.a == 0 || s.image.sprite == null) return "empty";
		Text c = s.countText;
		return s.image.sprite.name + (c != null && c.gameObject.activeInHierarchy && c.text != "" ? " x" + c.text : "");
	}

	// The screen: active panels, texts, bars, slots, buttons and toggles.
	public static string Show()
	{
		var sb = new StringBuilder("scene " + Application.loadedLevelName + "\npanels:");
		foreach (var go in Scenes.Panels.Where(g => g != null && g.activeInHierarchy)) sb.Append(" " + go.name);
		sb.AppendLine();
		foreach (var (t, p) in UnityEngine.Object.FindObjectsOfType<Transform>().Where(Visible).Select(x => (x, PathOf(x))).OrderBy(e => e.Item2, StringComparer.Ordinal))
		{
			Text text = t.GetComponent<Text>();
			Image img = t.GetComponent<Image>();
			BaseSlot slot = t.GetComponent<BaseSlot>();
			Toggle tg = t.GetComponent<Toggle>();
			bool label = t.parent != null && (t.parent.GetComponent<Button>() != null || t.parent.GetComponent<Toggle>() != null);
			if (text != null && text.enabled && !label && !string.IsNullOrEmpty(text.text)) sb.AppendLine(p + ": " + Quote(text));
			if (img != null && img.enabled && Scenes.Bars.Contains(img)) sb.AppendLine(p + ": " + img.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
			if (slot != null) sb.AppendLine(p + " [slot] " + Shows(slot));
			else if (t.GetComponent<Button>() != null) sb.AppendLine(p + " [button] " + Caption(t));
			if (tg != null) sb.AppendLine(p + (tg.isOn ? " [on] " : " [off] ") + Caption(t));
		}
		return sb.ToString();
	}
}
