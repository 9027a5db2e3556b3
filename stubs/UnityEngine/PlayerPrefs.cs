// Stand-in for Unity's PlayerPrefs, kept in the file GUTTERBALL_PREFS names (memory only when unset) (Unity cannot be had here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs;
		static string path;

		// file lines: i|f|s <tab> key <tab> value, with \ \t \n escaped
		static Dictionary<string, object> Prefs {
			get {
				string p = Environment.GetEnvironmentVariable("GUTTERBALL_PREFS");
				if (p == "") p = null;
				if (prefs != null && p == path) return prefs;
				path = p;
				prefs = new Dictionary<string, object>();
				if (path == null || !File.Exists(path)) return prefs;
				foreach (string line in File.ReadAllLines(path)) {
					string[] f = line.Split('\t');
					if (f.Length != 3) continue;
					string key = Unescape(f[1]), v = Unescape(f[2]);
					if (f[0] == "i") prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (f[0] == "f") prefs[key] = float.Parse(v, CultureInfo.InvariantCulture);
					else prefs[key] = v;
				}
				return prefs;
			}
		}

		static string Escape(string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s) {
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					c = s[++i];
					if (c == 't') c = '\t';
					else if (c == 'n') c = '\n';
					else if (c == 'r') c = '\r';
				}
				b.Append(c);
			}
			return b.ToString();
		}

		static void Save() {
			Dictionary<string, object> all = Prefs;
			if (path == null) return;
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in all) {
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(path, b.ToString());
		}

		static void Set(string key, object value) {
			Prefs[key] = value;
			// Every change rewrites the whole file at once, whereas Unity keeps changes in memory
			// until PlayerPrefs.Save is called or the application quits.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key, int defaultValue = 0) {
			object v;
			return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key) {
			object v;
			return Prefs.TryGetValue(key, out v) && v is float ? (float)v : 0f;
		}

		public static string GetString(string key, string defaultValue = "") {
			object v;
			return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) {
			return Prefs.ContainsKey(key);
		}

		public static void DeleteKey(string key) {
			if (Prefs.Remove(key)) Save();
		}

		internal static void DeleteAll() {
			Prefs.Clear();
			Save();
		}
	}
}
