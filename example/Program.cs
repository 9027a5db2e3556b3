// The example host's part: the command reader (load, wait, click, type, move, press, release, drag, show, state, prefs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads host commands from the file given as the first argument, or from standard input. Each
/// command is echoed and run. Reading stops when the input ends or the engine asks to quit.
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		Scenes.RegisterAll();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null) {
			line = line.Trim();
			// Blank lines and lines starting with # are skipped and not echoed.
			if (line == "" || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			Command(line);
		}
	}

	// Runs one host command line; an unknown command or object is reported on one line.
	public static void Command(string line) {
		// The line is split on spaces and tabs with empty parts dropped. A missing argument then
		// shows up as an IndexOutOfRangeException, which is caught below.
		string[] a = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (a[0]) {
			case "load":
				Application.LoadLevel(a[1]);
				// One frame is stepped right after the load.
				EngineHost.Step();
				break;
			case "wait":
				EngineHost.Run(Number(a[1]));
				break;
			case "click":
				// The optional fourth word goes through Arg, so the message's argument can be an
				// int, a float or a string.
				Click(a[1], a[2], a.Length > 3 ? Arg(a[3]) : null);
				break;
			case "type":
				// The text is the rest of the line after the four letters of "type". For example,
				// "type Ann Lee" gives "Ann Lee" with the inner space kept.
				TypeText(line.Substring(4).Trim());
				break;
			case "move":
				EngineHost.SetMouse(Number(a[1]), Number(a[2]));
				break;
			case "press":
				MouseButton(true);
				break;
			case "release":
				MouseButton(false);
				break;
			case "drag":
				// The arguments are the start x and y, the end x and y, and the length in seconds.
				Drag(Number(a[1]), Number(a[2]), Number(a[3]), Number(a[4]), Number(a[5]));
				break;
			case "show":
				Show(a[1]);
				break;
			case "state":
				State();
				break;
			case "prefs":
				Prefs(a[1]);
				break;
			default:
				Console.WriteLine("unknown command: " + a[0]);
				break;
			}
		} catch (IndexOutOfRangeException) {
			Console.WriteLine("missing argument: " + line);
		} catch (FormatException) {
			Console.WriteLine("bad number: " + line);
		}
	}

	static float Number(string s) {
		// Invariant culture makes "0.5" parse the same way on any system locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static object Arg(string s) {
		int i;
		float f;
		// Integers are tried first, so "3" arrives as int 3, "3.5" as float 3.5 and "Ok" as the
		// string.
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		return s;
	}

	// GameObject.Find's way (name or a/b path, active objects), then every scene object by name.
	public static GameObject Find(string path) {
		GameObject go = GameObject.Find(path);
		if (go != null)
			return go;
		// The last path segment is the name to match, and the earlier segments are checked by
		// PathMatches.
		string name = path.Substring(path.LastIndexOf('/') + 1);
		foreach (GameObject root in Roots()) {
			// Passing true includes inactive children, which the plain GameObject.Find above does
			// not reach.
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) {
				if (t.name == name && PathMatches(t, path))
					return t.gameObject;
			}
		}
		return null;
	}

	static bool PathMatches(Transform t, string path) {
		string[] parts = path.Split('/');
		// This walks up from the second-to-last segment. For "Players_Panel/BackBtn", the parent
		// must be Players_Panel; any ancestors above it are not checked.
		for (int i = parts.Length - 2; i >= 0; i--) {
			t = t.parent;
			if (t == null || t.name != parts[i])
				return false;
		}
		return true;
	}

	static List<GameObject> Roots() {
		List<GameObject> roots = new List<GameObject>();
		// The roots are taken from the objects FindObjectsOfType returns, and each top-level
		// ancestor is added once.
		foreach (GameObject go in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) {
			Transform t = go.transform;
			while (t.parent != null)
				t = t.parent;
			if (!roots.Contains(t.gameObject))
				roots.Add(t.gameObject);
		}
		return roots;
	}

	/// <summary>
	/// The checks run in order (found, active, enabled collider, not on a hidden panel), and only
	/// then is the message sent.
	/// </summary>
	static void Click(string path, string method, object arg) {
		GameObject go = Find(path);
		if (go == null) {
			Console.WriteLine("click: no object " + path);
		} else if (!go.active) {
			Console.WriteLine("click: " + path + " is inactive");
		} else if (go.collider == null || !go.collider.enabled) {
			Console.WriteLine("click: " + path + " takes no clicks (it has no collider on)");
		} else if (OffScreenPanel(go) != null) {
			Console.WriteLine("click: " + path + " is on " + OffScreenPanel(go).name + ", which is not shown");
		} else {
			go.SendMessage(method, arg);
		}
	}

	// the panel the object is on when its manager shows another one
	static UIPanel OffScreenPanel(GameObject go) {
		// The loop stops at the top object, because a panel only counts when its parent holds the
		// UIPanelManager.
		for (Transform t = go.transform; t.parent != null; t = t.parent) {
			UIPanel panel = t.GetComponent<UIPanel>();
			UIPanelManager m = t.parent.GetComponent<UIPanelManager>();
			if (panel != null && m != null && m.CurrentPanel != null && m.CurrentPanel != panel)
				return panel;
		}
		return null;
	}

	static void TypeText(string text) {
		IKeyFocusable field = UIManager.instance.FocusObject;
		if (field == null) {
			Console.WriteLine("type: no text field has the focus");
			return;
		}
		// The caret is set to the text's end before the input is set and committed.
		int insert = text.Length;
		field.SetInputText(text, ref insert);
		field.Commit();
	}

	static void Drag(float x1, float y1, float x2, float y2, float seconds) {
		// A frame is taken as 0.02 seconds. A 0.5 second drag gives 25 steps, and 0 seconds still
		// gives 1.
		int n = Math.Max(1, (int)Math.Round(seconds / 0.02f));
		EngineHost.SetMouse(x1, y1);
		MouseButton(true);
		for (int i = 1; i <= n; i++) {
			// The mouse moves in equal steps and one frame is stepped per position. The press and
			// the release each add one more frame.
			EngineHost.SetMouse(x1 + (x2 - x1) * i / n, y1 + (y2 - y1) * i / n);
			EngineHost.Step();
		}
		MouseButton(false);
	}

	// mouse button 0 down or up, and a frame
	static void MouseButton(bool down) {
		EngineHost.SetMouseButton(0, down);
		EngineHost.Step();
	}

	static void Show(string path) {
		GameObject go = Find(path);
		if (go == null) {
			Console.WriteLine("show: no object " + path);
			return;
		}
		Console.WriteLine(path + ": " + (go.active ? "active" : "inactive"));
		// This includes inactive texts, and newlines are shown as " | " so each text stays on one
		// output line.
		foreach (SpriteText t in go.GetComponentsInChildren<SpriteText>(true))
			Console.WriteLine("  " + PathUnder(t.transform, go.transform) + (t.gameObject.active ? "" : " (inactive)") + ": " + t.Text.Replace("\n", " | "));
	}

	static string PathUnder(Transform t, Transform root) {
		string p = t.name;
		// This builds the path below root. A direct child gives just its name, and root itself
		// gives its own name.
		while (t != root && t.parent != root) {
			t = t.parent;
			p = t.name + "/" + p;
		}
		return p;
	}

	static void State() {
		LevelController lc = (LevelController)UnityEngine.Object.FindObjectOfType(typeof(LevelController));
		if (lc != null)
			Console.WriteLine("LevelController: " + lc.getState());
		// This prints every panel manager's current panel, or "none".
		foreach (UIPanelManager m in (UIPanelManager[])UnityEngine.Object.FindObjectsOfType(typeof(UIPanelManager)))
			Console.WriteLine(m.name + ": " + (m.CurrentPanel != null ? m.CurrentPanel.name : "none"));
	}

	static void Prefs(string key) {
		if (!PlayerPrefs.HasKey(key)) {
			Console.WriteLine(key + " not set");
			return;
		}
		// PlayerPrefs does not report a key's type, so the string, int and float reads are tried
		// in turn. Each uses a default that a stored value is not expected to equal.
		string s = PlayerPrefs.GetString(key, "\0");
		if (s != "\0") {
			Console.WriteLine(key + " = " + s);
			return;
		}
		int i = PlayerPrefs.GetInt(key, int.MinValue);
		// A stored int equal to int.MinValue is read again as a float.
		if (i != int.MinValue)
			Console.WriteLine(key + " = " + i);
		else
			Console.WriteLine(key + " = " + PlayerPrefs.GetFloat(key).ToString(CultureInfo.InvariantCulture));
	}
}
