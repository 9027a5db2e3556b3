// Stand-in for Unity's UnityEngine.GameObject (Unity cannot be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool inScene = true;
		Transform trans;
		public int layer;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			trans = new Transform();
			Attach(trans);
			EngineHost.Register(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is taken as the tag here; Unity throws for a tag that is not defined in the
		/// project.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }

		public bool active {
			get { return activeFlag; }
			set { EngineHost.SetActive(this, value); }
		}
		public bool activeSelf { get { return activeFlag; } }

		public void SetActiveRecursively(bool state) {
			List<GameObject> all = new List<GameObject>();
			trans.CollectTree(all);
			EngineHost.SetActive(all, state);
		}

		internal void Attach(Component c) {
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type t) {
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			EngineHost.ComponentAdded(c);
			return c;
		}

		public Component AddComponent(string className) {
			return AddComponent(EngineHost.FindType(className));
		}

		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type t) {
			foreach (Component c in components)
				if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> l = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed) l.Add((T)(object)c);
			return l.ToArray();
		}

		// the host only asks with includeInactive true
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			// includeInactive is never read, so inactive objects are always included; Unity skips
			// them when it is false.
			List<GameObject> all = new List<GameObject>();
			trans.CollectTree(all);
			List<T> l = new List<T>();
			foreach (GameObject g in all) l.AddRange(g.GetComponents<T>());
			return l.ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }

		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			Messages.Send(new List<GameObject> { this }, methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			List<GameObject> all = new List<GameObject>();
			trans.CollectTree(all);
			Messages.Send(all, methodName, parameter, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) {
			BroadcastMessage(methodName, null, options);
		}

		public static GameObject Find(string name) {
			string[] parts = name.Split('/');
			foreach (GameObject go in EngineHost.SceneObjects()) {
				if (!go.activeFlag || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.trans;
				int i = parts.Length - 2;
				for (; i >= 0; i--) {
					t = t.parent;
					if (t == null || t.gameObject.name != parts[i]) break;
				}
				if (i < 0) return go;
			}
			return null;
		}

		/// <summary>
		/// An undefined tag just gives an empty array here, whereas Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.activeFlag && go.tagName == tag) l.Add(go);
			return l.ToArray();
		}

		/// <summary>
		/// This adds a bare Collider; Unity gives both a Plane and a Quad a MeshCollider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type) {
			GameObject go = new GameObject(type.ToString());
			MeshFilter mf = go.AddComponent<MeshFilter>();
			mf.mesh.name = type.ToString();
			Renderer r = go.AddComponent<Renderer>();
			r.sharedMaterial = new Material(Shader.Find("Diffuse"));
			go.AddComponent<Collider>();
			return go;
		}
	}
}
