// Stand-in for Unity's Application, Time, Input, Screen, Debug, Gizmos, RenderSettings and LayerMask (Unity cannot be had here).
using System;
using System.IO;

namespace UnityEngine {
	public static class Application {
		public static string loadedLevelName { get { return EngineHost.loadedLevelName; } }
		/// <summary>
		/// These are fixed to false and OSXPlayer here; Unity reports the real editor state and
		/// platform.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.OSXPlayer; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\') + "/Data"; } }

		public static string temporaryCachePath {
			get {
				string p = Path.Combine(Path.GetTempPath(), "gutterball-cache");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static void LoadLevel(string name) {
			EngineHost.RequestLoad(name, false);
		}

		public static AsyncOperation LoadLevelAsync(string name) {
			return EngineHost.RequestLoad(name, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name) {
			return EngineHost.RequestLoad(name, true);
		}

		/// <summary>
		/// This only prints the address; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) {
			Console.WriteLine("OpenURL " + url);
		}

		public static void Quit() {
			EngineHost.RequestQuit();
		}
	}

	public static class Time {
		/// <summary>
		/// A plain settable field fixed at 0.02 s; Unity's deltaTime is read-only and measured each
		/// frame.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get { return (float)EngineHost.time; } }
		public static float realtimeSinceStartup { get { return (float)EngineHost.realtime; } }
	}

	public static class Input {
		public static Vector3 mousePosition { get { return EngineHost.mouse; } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }

		public static bool GetMouseButton(int button) {
			return EngineHost.buttons[button];
		}

		public static bool GetMouseButtonDown(int button) {
			return EngineHost.buttons[button] && !EngineHost.prevButtons[button];
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1024 by 768 here; Unity gives the real screen size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static bool fullScreen;
		public static ScreenOrientation orientation;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message) {
			Log("Warning: " + message);
		}

		public static void LogError(object message) {
			Log("Error: " + message);
		}

		// the game's frames of the stack, without the engine's reflection calls below them
		public static void LogException(Exception e) {
			string trace = e.StackTrace ?? "";
			int cut = trace.IndexOf("   at System.Reflection.");
			if (cut < 0) cut = trace.IndexOf("   at UnityEngine.EngineHost.");
			if (cut >= 0) trace = trace.Substring(0, cut);
			Log((e.GetType().Name + ": " + e.Message + "\n" + trace).TrimEnd());
		}
	}

	public static class Gizmos {
		public static Color color;

		public static void DrawSphere(Vector3 center, float radius) {
		}

		public static void DrawLine(Vector3 from, Vector3 to) {
		}
	}

	public static class RenderSettings {
		public static Material skybox;
		public static Color ambientLight;
	}

	public struct LayerMask {
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		public static int NameToLayer(string layerName) {
			return Array.IndexOf(names, layerName);
		}
	}
}
