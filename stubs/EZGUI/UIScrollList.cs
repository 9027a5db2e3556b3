// Replacement for the EZGUI plug-in's UIScrollList (plug-in not available here).
using UnityEngine;

public class UIScrollList : MonoBehaviour {
	// The list's items are the scene's own objects and keep the places the scene gave them.
	public void PositionItems() {
	}
}
