// Replacement for the EZGUI plug-in's EZScreenPlacement (no screen to lay out here: objects stay where they are).
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour {
	public void PositionOnScreen() {
	}
}
