// Stand-in for Unity's player loop and scene manager: the frame loop and registration points the host calls (not a Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class EngineHost {
		class Invocation {
			public MonoBehaviour owner;
			public string name;
			public double due;
			public bool cancelled;
		}

		class Load {
			public string name;
			public bool additive;
			public AsyncOperation op;
		}

		const float FrameTime = 0.02f;
		const double Eps = 1e-5;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroys = new List<Object>();
		static readonly List<Load> loads = new List<Load>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static int building, loading, frame;
		static bool inFrame, quitSent;
		internal static double time, realtime;
		static double fixedAccum;
		internal static string loadedLevelName = "";
		internal static Vector3 mouse = Vector3.zero;
		internal static bool[] buttons = new bool[3], prevButtons = new bool[3];

		public static bool QuitRequested;
		public static event Action FixedStep;

		public static void RegisterScene(string name, Action build) {
			scenes[name] = build;
		}

		public static GameObject CreatePrefab(string name) {
			GameObject go = new GameObject(name);
			go.inScene = false;
			return go;
		}

		public static void RegisterPrefab(string resourcePath, Object asset) {
			prefabs[resourcePath] = asset;
		}

		public static void SetMouse(float x, float y) {
			mouse = new Vector3(x, y, 0f);
		}

		public static void SetMouseButton(int button, bool down) {
			buttons[button] = down;
		}

		public static void Run(float seconds) {
			int n = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < n && !QuitRequested; i++) Step();
		}

		/// <summary>
		/// Each step adds a fixed 20 ms of real time and 20 ms times Time.timeScale of game time,
		/// so at a time scale of 0.5 a frame adds 0.01 s of game time; Unity's frames follow the
		/// wall clock and vary in length.
		/// </summary>
		public static void Step() {
			inFrame = true;
			frame++;
			realtime += FrameTime;
			float dt = FrameTime * Time.timeScale;
			Time.deltaTime = dt;
			time += dt;
			MonoBehaviour[] snap = behaviours.ToArray();
			foreach (MonoBehaviour mb in snap) {
				if (!Runnable(mb) || mb.started) continue;
				mb.started = true;
				MethodInfo m = Messages.Find0(mb.GetType(), "Start");
				if (m == null) continue;
				IEnumerator r = Messages.Call(m, mb, null) as IEnumerator;
				if (r != null) StartCoroutine(mb, r);
			}
			fixedAccum += dt;
			while (fixedAccum >= Time.fixedDeltaTime - Eps) {
				fixedAccum -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				MoveBodies(Time.fixedDeltaTime);
				if (FixedStep != null) FixedStep();
				Time.deltaTime = dt;
			}
			CallAll("Update");
			RunInvokes();
			RunCoroutines();
			CallAll("LateUpdate");
			Camera.Track(dt);
			ProcessDestroys();
			Array.Copy(buttons, prevButtons, buttons.Length);
			inFrame = false;
			ProcessLoads();
			if (QuitRequested) SendQuit();
		}

		// Application.Quit: OnApplicationQuit to the scripts at the end of the frame (now, between frames)
		internal static void RequestQuit() {
			QuitRequested = true;
			if (!inFrame) SendQuit();
		}

		static void SendQuit() {
			if (quitSent) return;
			quitSent = true;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Runnable(mb)) Callback(mb, "OnApplicationQuit");
		}

		// a fresh start of the engine, as a new run of the host has it (each test begins with it)
		public static void Reset() {
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyTree(go);
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroys.Clear();
			loads.Clear();
			prefabs.Clear();
			Resources.cache.Clear();
			building = loading = frame = 0;
			inFrame = quitSent = QuitRequested = false;
			time = realtime = fixedAccum = 0;
			Time.timeScale = 1f;
			Time.deltaTime = FrameTime;
			loadedLevelName = "";
			mouse = Vector3.zero;
			buttons = new bool[3];
			prevButtons = new bool[3];
			Screen.fullScreen = false;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			// Here a reset erases the stored preferences; Unity's PlayerPrefs stay on disk from
			// one run to the next.
			PlayerPrefs.DeleteAll();
			// Reseeding means each reset gives the same sequence of random numbers again, whereas
			// Unity's random numbers differ from run to run.
			Random.Seed();
		}

		// objects and life cycle

		internal static void Register(GameObject go) {
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects() {
			for (int i = 0; i < objects.Count; i++) {
				GameObject go = objects[i];
				if (go.inScene && !go.destroyed) yield return go;
			}
		}

		internal static void MoveOutOfScene(Transform t) {
			List<GameObject> all = new List<GameObject>();
			t.CollectTree(all);
			foreach (GameObject go in all) go.inScene = false;
		}

		internal static Type FindType(string name) {
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
				foreach (Type c in all)
					if (c != null && (c.Name == name || c.FullName == name) && typeof(Component).IsAssignableFrom(c)) t = c;
			}
			if (t == null) throw new ArgumentException("AddComponent: class '" + name + "' not found");
			types[name] = t;
			return t;
		}

		static bool Runnable(MonoBehaviour mb) {
			return !mb.destroyed && mb.awoken && mb.enabledFlag && mb.go.activeFlag && mb.go.inScene;
		}

		static void CallAll(string name) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (!mb.started || !Runnable(mb)) continue;
				MethodInfo m = Messages.Find0(mb.GetType(), name);
				if (m != null) Messages.Call(m, mb, null);
			}
		}

		static void Callback(MonoBehaviour mb, string name) {
			MethodInfo m = Messages.Find0(mb.GetType(), name);
			if (m != null) Messages.Call(m, mb, null);
		}

		// Awake for every not yet awake script of these active objects, then OnEnable for the enabled ones
		static void WakeUp(List<MonoBehaviour> list) {
			foreach (MonoBehaviour mb in list) {
				if (mb.awoken || mb.destroyed || !mb.go.activeFlag || !mb.go.inScene) continue;
				mb.awoken = true;
				behaviours.Add(mb);
				Callback(mb, "Awake");
			}
			foreach (MonoBehaviour mb in list) {
				if (!mb.awoken || mb.onEnableCalled || !mb.enabledFlag || mb.destroyed || !mb.go.activeFlag || !mb.go.inScene) continue;
				mb.onEnableCalled = true;
				Callback(mb, "OnEnable");
			}
		}

		static List<MonoBehaviour> Scripts(IEnumerable<GameObject> gos) {
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in gos)
				foreach (Component c in go.components)
					if (c is MonoBehaviour) l.Add((MonoBehaviour)c);
			return l;
		}

		internal static void Awaken(List<GameObject> gos) {
			if (building == 0) WakeUp(Scripts(gos));
		}

		internal static void ComponentAdded(Component c) {
			if (c is MonoBehaviour && building == 0) WakeUp(new List<MonoBehaviour> { (MonoBehaviour)c });
		}

		internal static void SetActive(GameObject go, bool value) {
			SetActive(new List<GameObject> { go }, value);
		}

		internal static void SetActive(List<GameObject> gos, bool value) {
			List<GameObject> changed = new List<GameObject>();
			foreach (GameObject go in gos)
				if (go.activeFlag != value) { go.activeFlag = value; changed.Add(go); }
			List<MonoBehaviour> scripts = Scripts(changed);
			if (value) {
				if (building == 0) WakeUp(scripts);
				else WakeUp(scripts.FindAll(mb => mb.awoken));
				return;
			}
			foreach (MonoBehaviour mb in scripts) {
				StopCoroutines(mb);
				if (!mb.onEnableCalled) continue;
				mb.onEnableCalled = false;
				Callback(mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb) {
			if (!mb.awoken || mb.destroyed || !mb.go.activeFlag || !mb.go.inScene) return;
			if (mb.enabledFlag && !mb.onEnableCalled) {
				mb.onEnableCalled = true;
				Callback(mb, "OnEnable");
			} else if (!mb.enabledFlag && mb.onEnableCalled) {
				mb.onEnableCalled = false;
				Callback(mb, "OnDisable");
			}
		}

		// destruction

		internal static void ScheduleDestroy(Object o) {
			destroys.Add(o);
		}

		static void ProcessDestroys() {
			while (destroys.Count > 0) {
				Object o = destroys[0];
				destroys.RemoveAt(0);
				DestroyNow(o);
			}
			Compact();
		}

		static void Compact() {
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(mb => mb.destroyed);
		}

		internal static void DestroyNow(Object o) {
			if (o.destroyed) return;
			if (o is GameObject) {
				DestroyTree((GameObject)o);
			} else if (o is Component) {
				Component c = (Component)o;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.onEnableCalled) {
					mb.onEnableCalled = false;
					Callback(mb, "OnDisable");
				}
				if (mb != null && mb.awoken) Callback(mb, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
			} else {
				o.destroyed = true;
			}
		}

		static void DestroyTree(GameObject root) {
			root.transform.SetParentRaw(null);
			List<GameObject> all = new List<GameObject>();
			root.transform.CollectTree(all);
			List<MonoBehaviour> scripts = Scripts(all);
			foreach (MonoBehaviour mb in scripts) {
				if (!mb.onEnableCalled) continue;
				mb.onEnableCalled = false;
				Callback(mb, "OnDisable");
			}
			foreach (MonoBehaviour mb in scripts)
				if (mb.awoken && !mb.destroyed) Callback(mb, "OnDestroy");
			foreach (GameObject go in all) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
		}

		// scenes

		internal static AsyncOperation RequestLoad(string name, bool additive) {
			Load l = new Load();
			l.name = name;
			l.additive = additive;
			l.op = new AsyncOperation();
			loads.Add(l);
			if (!inFrame && loading == 0) ProcessLoads();
			return l.op;
		}

		static void ProcessLoads() {
			loading++;
			try {
				while (loads.Count > 0) {
					Load l = loads[0];
					loads.RemoveAt(0);
					DoLoad(l);
				}
			} finally {
				loading--;
			}
		}

		static void DoLoad(Load l) {
			Action build;
			if (!scenes.TryGetValue(l.name, out build)) {
				Debug.LogError("Level '" + l.name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				l.op.done = true;
				return;
			}
			if (!l.additive) {
				foreach (GameObject go in objects.ToArray())
					if (go.inScene && !go.destroyed && go.transform.parent == null) DestroyTree(go);
				Compact();
				loadedLevelName = l.name;
			}
			building++;
			try {
				build();
			} finally {
				building--;
			}
			WakeUp(Scripts(SceneObjects()));
			l.op.done = true;
		}

		// physics

		static void MoveBodies(float dt) {
			foreach (GameObject go in SceneObjects()) {
				if (!go.activeFlag) continue;
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb == null || rb.isKinematic || rb.sleeping) continue;
				Transform t = go.transform;
				t.position += rb.velocity * dt;
				Vector3 w = rb.angularVelocity;
				if (w != Vector3.zero) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * t.rotation;
			}
		}

		// invokes

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay) {
			Invocation i = new Invocation();
			i.owner = mb;
			i.name = name;
			i.due = time + delay;
			invokes.Add(i);
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name) {
			foreach (Invocation i in invokes)
				if (i.owner == (object)mb && (name == null || i.name == name)) i.cancelled = true;
			invokes.RemoveAll(i => i.cancelled);
		}

		static void RunInvokes() {
			foreach (Invocation i in invokes.ToArray()) {
				if (i.cancelled) continue;
				if (i.owner.destroyed) {
					i.cancelled = true;
					continue;
				}
				if (i.due > time + Eps) continue;
				i.cancelled = true;
				MethodInfo m = Messages.Find0(i.owner.GetType(), i.name);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
				else Messages.Call(m, i.owner, null);
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		// coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine) {
			if (routine == null) return null;
			if (mb.destroyed || !mb.go.activeFlag) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = mb;
			c.routine = routine;
			c.lastFrame = frame;
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (c.done) return;
			if (!more) {
				Finish(c);
				foreach (Coroutine parent in coroutines.ToArray())
					if (parent.waitFor == c && !parent.done) {
						parent.lastFrame = frame;
						Advance(parent);
					}
				return;
			}
			object y = c.routine.Current;
			if (y is IEnumerator) y = StartCoroutine(c.owner, (IEnumerator)y);
			c.waitFor = y;
			if (y is WaitForSeconds) c.waitUntil = time + ((WaitForSeconds)y).seconds;
		}

		static void Finish(Coroutine c) {
			c.done = true;
			coroutines.Remove(c);
		}

		static bool Ready(Coroutine c) {
			object y = c.waitFor;
			if (y is Coroutine) return ((Coroutine)y).done;
			if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
			if (c.lastFrame >= frame) return false;
			if (y is WaitForSeconds) return time + Eps >= c.waitUntil;
			return true;
		}

		static void RunCoroutines() {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed) {
					Finish(c);
					continue;
				}
				if (!Ready(c)) continue;
				c.lastFrame = frame;
				Advance(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb) {
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == (object)mb) Finish(c);
		}
	}
}
