// Stand-in for Unity's rendering: Renderer, TrailRenderer, Material, Shader, textures, Mesh, MeshFilter, Camera (Unity cannot be had here; nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		Material[] mats = new Material[0];
		[NonSerialized] bool instanced;

		public Material[] sharedMaterials {
			get { return (Material[])mats.Clone(); }
			set { mats = (Material[])value.Clone(); instanced = false; }
		}

		public Material sharedMaterial {
			set {
				if (mats.Length == 0) mats = new Material[1];
				mats[0] = value;
			}
		}

		// like Unity, the first use gives this renderer its own copies of its materials
		public Material[] materials {
			get {
				if (!instanced) {
					for (int i = 0; i < mats.Length; i++) if (mats[i] != null) mats[i] = new Material(mats[i]);
					instanced = true;
				}
				return (Material[])mats.Clone();
			}
			set { mats = (Material[])value.Clone(); instanced = true; }
		}

		public Material material {
			get {
				if (mats.Length == 0) mats = new Material[] { new Material(Shader.Find("Diffuse")) };
				return materials[0];
			}
			set {
				if (mats.Length == 0) mats = new Material[1];
				mats[0] = value;
			}
		}
	}

	public class TrailRenderer : Renderer {
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
	}

	public class Shader : Object {
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name) {
			Shader s;
			// Any name yields a shader here, made and cached on first request, whereas Unity's
			// Shader.Find returns null for a name it does not know.
			if (!shaders.TryGetValue(name, out s)) {
				s = new Shader();
				s.name = name;
				shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader) {
			name = shader != null ? shader.name : "";
			colors["_Color"] = Color.white;
		}

		public Material(Material source) {
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			floats = new Dictionary<string, float>(source.floats);
		}

		internal override Object CloneAsset() {
			return new Material(this);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		/// <summary>
		/// These setters, SetTextureOffset and SetTextureScale keep nothing, unlike Unity, where
		/// the material stores the offset and scale.
		/// </summary>
		public Vector2 mainTextureOffset { set { } }
		public Vector2 mainTextureScale { set { } }

		public void SetColor(string propertyName, Color c) { colors[propertyName] = c; }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }
		public void SetTexture(string propertyName, Texture t) { textures[propertyName] = t; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetFloat(string propertyName, float v) { floats[propertyName] = v; }
		public void SetTextureOffset(string propertyName, Vector2 v) { }
		public void SetTextureScale(string propertyName, Vector2 v) { }

		// the shaders are unknown here: a property exists once it is set, plus the usual colour and main texture
		public bool HasProperty(string propertyName) {
			return propertyName == "_Color" || propertyName == "_MainTex" || colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName) || floats.ContainsKey(propertyName);
		}
	}

	public class Texture : Object {
		public TextureWrapMode wrapMode;
		public FilterMode filterMode;
		public int anisoLevel;
		internal int w, h;

		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			w = width;
			h = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			w = width;
			h = height;
		}

		// reads the size of a PNG; anything else gives Unity's 8x8 "unreadable image" texture
		public bool LoadImage(byte[] data) {
			// JPEG data is not read and falls to the 8x8 case, whereas Unity's LoadImage also
			// loads JPEG.
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
				w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return true;
			}
			w = h = 8;
			return false;
		}

		public void Compress(bool highQuality) {
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) {
		}

		/// <summary>
		/// The texture stays as it was, whereas Unity copies the pixels from the active render
		/// target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) {
		}

		// a blank (transparent) RGBA PNG of the texture's size
		public byte[] EncodeToPNG() {
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			Put32(ihdr, 0, w);
			Put32(ihdr, 4, h);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) {
				byte[] row = new byte[1 + w * 4];
				for (int y = 0; y < h; y++) zs.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Put32(byte[] b, int at, int v) {
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static uint[] crcTable;

		static void Chunk(MemoryStream png, string type, byte[] data) {
			if (crcTable == null) {
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					crcTable[n] = c;
				}
			}
			byte[] head = new byte[8];
			Put32(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			png.Write(head, 0, 8);
			png.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < 8; i++) crc = crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
			foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			byte[] tail = new byte[4];
			Put32(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
			png.Write(tail, 0, 4);
		}
	}

	public class Cubemap : Texture {
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) {
			w = width;
			h = height;
		}
	}

	public class MovieTexture : Texture {
		public bool loop;

		/// <summary>
		/// Playback does not start or stop here, as it does in Unity.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public class Mesh : Object {
		public Vector3[] normals = new Vector3[0];
		int[] tris = new int[0];

		/// <summary>
		/// The count is fixed at one, and GetTriangles and SetTriangles ignore the submesh index,
		/// so all submeshes share a single triangle list, unlike Unity's per-submesh lists.
		/// </summary>
		public int subMeshCount { get { return 1; } }
		public int[] GetTriangles(int submesh) { return tris; }
		public void SetTriangles(int[] triangles, int submesh) { tris = triangles; }
	}

	public class MeshFilter : Component {
		Mesh m;

		public Mesh mesh {
			get {
				if (m == null) m = new Mesh();
				return m;
			}
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float orthographicSize = 5f;
		public bool orthographic;
		public RenderTexture targetTexture;
		[NonSerialized] Vector3 lastPosition, speed = Vector3.zero;
		[NonSerialized] bool tracked;

		// world-space speed over the last frame, measured at the end of each frame
		public Vector3 velocity { get { return speed; } }

		internal static void Track(float dt) {
			foreach (GameObject go in EngineHost.SceneObjects()) {
				Camera c = go.GetComponent<Camera>();
				if (c == null) continue;
				Vector3 p = go.transform.position;
				c.speed = c.tracked && dt > 0f ? (p - c.lastPosition) / dt : Vector3.zero;
				c.lastPosition = p;
				c.tracked = true;
			}
		}

		public static Camera main {
			get {
				foreach (GameObject go in EngineHost.SceneObjects()) {
					if (!go.activeFlag || go.tag != "MainCamera") continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public void Render() {
		}

		// a plain pinhole (or orthographic) camera looking along its transform's forward
		public Ray ScreenPointToRay(Vector3 position) {
			float x = position.x / pixelWidth * 2f - 1f, y = position.y / pixelHeight * 2f - 1f;
			float aspect = (float)pixelWidth / pixelHeight;
			Transform t = transform;
			if (orthographic)
				return new Ray(t.position + t.right * (x * orthographicSize * aspect) + t.up * (y * orthographicSize), t.forward);
			float tan = (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
			Vector3 dir = t.forward + t.right * (x * tan * aspect) + t.up * (y * tan);
			// The ray starts at the camera's position, whereas Unity's starts on the near clip
			// plane, a little further along the same direction.
			return new Ray(t.position, dir.normalized);
		}
	}
}
