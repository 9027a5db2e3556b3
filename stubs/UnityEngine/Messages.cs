// Stand-in for Unity's message calls (SendMessage, Invoke, the life-cycle methods) by reflection (Unity cannot be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Messages {
		static readonly Dictionary<Type, Dictionary<string, List<MethodInfo>>> cache = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();

		internal static List<MethodInfo> Methods(Type t, string name) {
			Dictionary<string, List<MethodInfo>> byName;
			if (!cache.TryGetValue(t, out byName)) cache[t] = byName = new Dictionary<string, List<MethodInfo>>();
			List<MethodInfo> list;
			if (byName.TryGetValue(name, out list)) return list;
			list = new List<MethodInfo>();
			for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Object) && b != typeof(object); b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			byName[name] = list;
			return list;
		}

		internal static MethodInfo Find0(Type t, string name) {
			foreach (MethodInfo m in Methods(t, name)) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		internal static object Call(MethodInfo m, object target, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// a number or a word given for a parameter of another simple type (the game sends 1 to a float)
		static bool Convert(object value, Type to, out object result) {
			result = null;
			try {
				if (value is IConvertible && (to.IsPrimitive || to == typeof(string))) {
					result = System.Convert.ChangeType(value, to, System.Globalization.CultureInfo.InvariantCulture);
					return true;
				}
			} catch (Exception) {
			}
			return false;
		}

		// calls the method `name` of c with or without the value, as SendMessage does; false when it has none
		internal static bool Deliver(Component c, string name, object value, out object result) {
			result = null;
			List<MethodInfo> ms = Methods(c.GetType(), name);
			if (ms.Count == 0) return false;
			MethodInfo pick = null;
			object arg = null;
			if (value != null) {
				foreach (MethodInfo m in ms) if (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) { pick = m; arg = value; break; }
				if (pick == null) foreach (MethodInfo m in ms) if (m.GetParameters().Length == 1 && Convert(value, m.GetParameters()[0].ParameterType, out arg)) { pick = m; break; }
			}
			if (pick == null) foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) { pick = m; break; }
			if (pick == null) {
				Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": wrong parameter " + value);
				return true;
			}
			result = Call(pick, c, pick.GetParameters().Length == 0 ? null : new object[] { arg });
			return true;
		}

		internal static void Send(List<GameObject> gos, string name, object value, SendMessageOptions options) {
			int received = 0;
			foreach (GameObject go in gos) {
				if (go.destroyed || !go.activeFlag) continue;
				foreach (Component c in go.components.ToArray()) {
					if (!(c is MonoBehaviour) || c.destroyed) continue;
					object r;
					if (!Deliver(c, name, value, out r)) continue;
					received++;
					if (r is IEnumerator) EngineHost.StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
				}
			}
			if (received == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
