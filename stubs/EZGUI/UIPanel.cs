// Replacement for the EZGUI plug-in's UIPanel (plug-in not available here): a child of a UIPanelManager, shown by it.
using UnityEngine;

public class UIPanel : MonoBehaviour {
}
