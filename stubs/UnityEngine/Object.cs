// Stand-in for Unity's UnityEngine.Object (Unity cannot be had here).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName = "";

		public virtual string name {
			get { return objName; }
			set { objName = value; }
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o) {
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		public override bool Equals(object o) {
			if (o != null && !(o is Object)) return false;
			return this == (Object)o;
		}

		public override int GetHashCode() {
			return RuntimeHelpers.GetHashCode(this);
		}

		public static void Destroy(Object obj) {
			if (IsNull(obj) || IsPrefab(obj)) return;
			EngineHost.ScheduleDestroy(obj);
		}

		// like Unity's assets, the host's prefabs cannot be destroyed
		static bool IsPrefab(Object obj) {
			GameObject g = obj is Component ? ((Component)obj).go : obj as GameObject;
			if (g == null || g.inScene) return false;
			Debug.LogError("Destroying assets is not permitted to avoid data loss.");
			return true;
		}

		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjects()) {
				if (!go.activeFlag) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		internal virtual Object CloneAsset() {
			Object o = (Object)MemberwiseClone();
			o.destroyed = false;
			return o;
		}

		public static Object Instantiate(Object original) {
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Clone(original, true, position, rotation);
		}

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			// Anything that is not a GameObject, a Component included, is copied on its own by
			// CloneAsset here, whereas Unity's Instantiate of a Component clones its whole
			// GameObject hierarchy and returns the matching component of the copy.
			if (src == null) {
				Object o = original.CloneAsset();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> clones = new List<GameObject>();
			List<Component> pairs = new List<Component>();
			GameObject root = CloneTree(src, null, map, clones, pairs);
			root.name = src.name + "(Clone)";
			root.transform.localScale = src.transform.localScale;
			root.transform.position = place ? position : src.transform.position;
			root.transform.rotation = place ? rotation : src.transform.rotation;
			for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
			EngineHost.Awaken(clones);
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> clones, List<Component> pairs) {
			GameObject go = new GameObject(src.name);
			clones.Add(go);
			map[src] = go;
			map[src.transform] = go.transform;
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeFlag = src.activeFlag;
			if (parent != null) {
				go.transform.SetParentRaw(parent);
				go.transform.localPosition = src.transform.localPosition;
				go.transform.localRotation = src.transform.localRotation;
				go.transform.localScale = src.transform.localScale;
			}
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = n;
				pairs.Add(c);
				pairs.Add(n);
				go.Attach(n);
			}
			foreach (Transform child in src.transform) CloneTree(child.gameObject, go.transform, map, clones, pairs);
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		static List<FieldInfo> CopyableFields(Type t) {
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(t, out list)) return list;
			list = new List<FieldInfo>();
			// Private fields are copied as well as public ones, whereas Unity's Instantiate copies
			// only public and [SerializeField] fields; readonly, [NonSerialized] and delegate
			// fields and those of the engine base classes are left out.
			for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component) && b != typeof(Object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
			fieldCache[t] = list;
			return list;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			if (from is Behaviour) ((Behaviour)to).enabledFlag = ((Behaviour)from).enabledFlag;
			foreach (FieldInfo f in CopyableFields(from.GetType())) {
				object v;
				if (CopyValue(f.GetValue(from), map, out v)) f.SetValue(to, v);
			}
		}

		// serialized-like copy: false when Unity would not serialize the value (the clone keeps its own)
		static bool CopyValue(object v, Dictionary<object, object> map, out object result) {
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			object mapped;
			if (map.TryGetValue(v, out mapped)) { result = mapped; return true; }
			if (v is Object) return true;
			Type t = v.GetType();
			if (t.IsArray) {
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) {
					object e;
					CopyValue(a.GetValue(i), map, out e);
					n.SetValue(e, i);
				}
				result = n;
				return true;
			}
			// Other reference values, such as a List<T> or an instance of a [Serializable] class,
			// are not copied, so the clone keeps what its own initializers set, whereas Unity's
			// Instantiate copies such serialized fields into the clone.
			return false;
		}
	}
}
