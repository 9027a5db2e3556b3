// Replacement for the EZGUI plug-in's UIManager (plug-in not available here): keeps the keyboard focus.
using UnityEngine;

public class UIManager : MonoBehaviour {
	static UIManager s_Instance;

	public static UIManager instance {
		get {
			if (s_Instance == null)
				s_Instance = new GameObject("UIManager").AddComponent<UIManager>();
			return s_Instance;
		}
	}

	public IKeyFocusable FocusObject { get; set; }
}
