// Stand-in for Unity's Resources, TextAsset, AssetBundle and WWW (Unity cannot be had here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class Resources {
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		/// <summary>
		/// Only these three extensions are looked for, whereas Unity's Resources also loads other
		/// asset files, such as .bytes or .json as TextAsset and .jpg as textures.
		/// </summary>
		static readonly string[] extensions = { ".txt", ".png", ".wav" };

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) {
			Object o;
			if (EngineHost.prefabs.TryGetValue(path, out o) && o) return o;
			foreach (string ext in extensions) {
				string file = Resolve(path + ext);
				if (file != null) return LoadFile(file);
			}
			return null;
		}

		public static Object[] LoadAll(string path, Type type) {
			List<Object> found = new List<Object>();
			string dir = Resolve(path);
			if (dir != null && Directory.Exists(dir)) {
				List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string f in files) {
					if (Array.IndexOf(extensions, Path.GetExtension(f).ToLowerInvariant()) < 0) continue;
					Object o = LoadFile(f);
					if (type.IsInstanceOfType(o)) found.Add(o);
				}
			}
			return found.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() {
			// Frees nothing and reports done at once, whereas Unity's unloads unreferenced assets
			// asynchronously.
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}

		// Unity's resource paths ignore case
		static string Resolve(string relative) {
			string p = Path.Combine(Root, relative);
			if (File.Exists(p) || Directory.Exists(p)) return p;
			string cur = Root;
			foreach (string part in relative.Split('/')) {
				if (!Directory.Exists(cur)) return null;
				string next = null;
				foreach (string e in Directory.GetFileSystemEntries(cur))
					if (string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) { next = e; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		static Object LoadFile(string file) {
			Object o;
			if (cache.TryGetValue(file, out o) && o) return o;
			byte[] data = File.ReadAllBytes(file);
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".png") {
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(data);
				o = t;
			} else if (ext == ".wav") {
				o = AudioClip.FromWav(data);
			} else {
				o = new TextAsset(data);
			}
			o.name = Path.GetFileNameWithoutExtension(file);
			cache[file] = o;
			return o;
		}
	}

	public class TextAsset : Object {
		byte[] data;

		internal TextAsset(byte[] data) {
			this.data = data;
		}

		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
	}

	public class AssetBundle : Object {
	}

	public sealed class WWW {
		public string error;
		byte[] data = new byte[0];

		// file:// URLs read the file; there is no network here
		public WWW(string url) {
			if (url.StartsWith("file://")) {
				string p = Uri.UnescapeDataString(url.Substring(7));
				if (File.Exists(p)) data = File.ReadAllBytes(p);
				else error = "Couldn't open file " + p;
			} else {
				error = "Could not resolve host: no network in this build";
			}
		}

		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}
}
