// Stands in for the engine's player: loads scene 0 (stubs/Scenes), runs the frame loop, and takes typed
// commands on standard input in place of the touch screen (DESIGN.md, "The Player"). Settings come from the
// environment variables UNITY_PROJECT_ROOT, UNITY_PERSISTENT_DATA_PATH, UNITY_SERVER, UNITY_SCREEN and
// UNITY_RANDOM_SEED, read by the engine stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	static int Main()
	{
		Assembly.Load("Assembly-CSharp");
		EngineHost.Boot();
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line == "" || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			if (line == "quit")
				break;
			try {
				Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}
		return 0;
	}

	// The path is every word between the command and its trailing arguments, so names may hold spaces.
	static void Run(string[] w)
	{
		int tail = w[0] switch { "slide" or "toggle" or "drag" => 1, "get" => 2, _ => 0 };
		string path = string.Join(" ", w[1..^tail]);
		string[] args = w[^tail..];
		switch (w[0]) {
		case "frames": Frames(int.Parse(w[1])); return;
		case "seconds":
			float dt = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f;
			Frames((int)Math.Ceiling(Num(w[1]) / dt));
			return;
		case "show": Show(); return;
		case "key":
			KeyCode key = Enum.Parse<KeyCode>(w[1]);
			Input.SetKey(key, true);
			EngineHost.Frame();
			Input.SetKey(key, false);
			return;
		case "click" or "slide" or "toggle" or "press" or "release" or "drag" or "get": break;
		default: Console.WriteLine("unknown command " + w[0]); return;
		}
		GameObject go = GameObject.Find(path);
		if (go == null) {
			Console.WriteLine("no object " + path);
			return;
		}
		Selectable control = w[0] is "click" or "slide" or "toggle" ? go.GetComponent<Selectable>() : null;
		if (control != null && !control.interactable) {
			Console.WriteLine("locked " + path);
			return;
		}
		switch (w[0]) {
		case "click": Tap(go); break;
		case "slide": go.GetComponent<Slider>().value = Num(args[0]); break;
		case "toggle": go.GetComponent<Toggle>().isOn = args[0] == "on"; break;
		case "press": Pointer(go, true); break;
		case "release": Pointer(go, false); break;
		case "drag":
			for (int i = 0; i < 10; i++) {
				Vector3 p = Input.mousePosition;
				p.y += Num(args[0]) / 10f;
				Input.mousePosition = p;
				EngineHost.Frame();
			}
			break;
		case "get": Get(go, path, args[0], args[1]); break;
		}
	}

	static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			EngineHost.Frame();
	}

	// A touch: the UI handlers on the object, and the mouse state with the raycast target for the 3D levers
	// (the raycast hits pointerTarget wherever the pointer is, so it sits at the screen centre).
	static void Pointer(GameObject go, bool down)
	{
		Physics.pointerTarget = go;
		if (down)
			Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Input.SetMouseButton(0, down);
		foreach (Component c in go.GetComponents<Component>()) {
			if (down && c is IPointerDownHandler d)
				d.OnPointerDown(new PointerEventData(null));
			if (!down && c is IPointerUpHandler u)
				u.OnPointerUp(new PointerEventData(null));
		}
	}

	// A tap on a UI button: the finger goes down and up within the frame, so the next frame sees
	// GetMouseButtonDown and GetMouseButtonUp, and the button's onClick runs on the release, as on the device.
	static void Tap(GameObject go)
	{
		Pointer(go, true);
		Pointer(go, false);
		go.GetComponent<Button>().onClick.Invoke();
	}

	static void Show()
	{
		Console.WriteLine("== screen");
		var menus = new List<string>();
		foreach (GameObject root in EngineHost.Roots)
			Walk(root.transform, menus);
		foreach (string m in menus)
			Console.WriteLine("[active] " + m);
	}

	static void Walk(Transform t, List<string> menus)
	{
		GameObject go = t.gameObject;
		if (!go.activeInHierarchy)
			return;
		string path = EngineHost.PathOf(go);
		Text text = go.GetComponent<Text>();
		if (text != null && text.enabled)
			Console.WriteLine(path + ": " + (text.text ?? "").Replace("\n", "\\n"));
		bool menu = go.name.EndsWith("Menu") || go.name.EndsWith("Panel");
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			menu |= b.GetType().Assembly != typeof(MonoBehaviour).Assembly && b.GetType().Name.EndsWith("Menu");
		if (menu)
			menus.Add(path);
		for (int i = 0; i < t.childCount; i++)
			Walk(t.GetChild(i), menus);
	}

	static void Get(GameObject go, string path, string component, string member)
	{
		Component c = go.GetComponent(component);
		if (c == null) {
			Console.WriteLine("no component " + component + " on " + path);
			return;
		}
		const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		FieldInfo f = c.GetType().GetField(member, all);
		PropertyInfo p = f == null ? c.GetType().GetProperty(member, all) : null;
		if (f == null && p == null) {
			Console.WriteLine("no member " + component + "." + member);
			return;
		}
		object v = f != null ? f.GetValue(c) : p.GetValue(c);
		Console.WriteLine(path + " " + component + "." + member + " = " + (v ?? "null"));
	}
}
