using System;
using System.IO;
using UnityEngine;

// Runs the game the way a player does: through the example host's scenes and commands.
static class TestHost {
	static bool registered;

	// A first launch: a fresh engine and empty PlayerPrefs, then the scene loaded.
	public static void Start(string scene) {
		EngineHost.Reset();
		// Scenes register once per process; later starts register only Prefabs again after the
		// engine reset.
		if(!registered) {
			Scenes.RegisterAll();
			registered = true;
		} else {
			Prefabs.Register();
		}
		Do("load " + scene);
	}

	// Host command lines (load, wait, click, type, move, drag); returns what they printed.
	public static string Do(params string[] commands) {
		TextWriter old = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			foreach(string c in commands) {
				Program.Command(c);
			}
		} finally {
			// Restored in finally so that a throwing command does not leave later Console output
			// captured.
			Console.SetOut(old);
		}
		return output.ToString();
	}

	public static string Text(string path) {
		return Program.Find(path).GetComponent<SpriteText>().Text;
	}

	public static T Find<T>() where T : UnityEngine.Object {
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}
}
