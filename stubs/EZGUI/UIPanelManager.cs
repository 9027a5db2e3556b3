// Replacement for the EZGUI plug-in's UIPanelManager (plug-in not available here).
using System.Collections.Generic;
using UnityEngine;

// Its panels are the UIPanels on its direct children, found by name. The panel brought in is activated
// (SetActiveRecursively(true)) and the one left is deactivated. The breadcrumbs end with the current panel; bringing
// in a panel already on them goes back to it.
public class UIPanelManager : MonoBehaviour {
	public List<UIPanel> breadcrumbs = new List<UIPanel>();
	public UIPanel CurrentPanel { get; private set; }

	public void BringIn(string panelName) {
		UIPanel panel = null;
		foreach (Transform t in transform) {
			if (t.name == panelName && t.GetComponent<UIPanel>() != null)
				panel = t.GetComponent<UIPanel>();
		}
		if (panel == null)
			return;
		int at = breadcrumbs.IndexOf(panel);
		if (at >= 0)
			breadcrumbs.RemoveRange(at + 1, breadcrumbs.Count - at - 1);
		else
			breadcrumbs.Add(panel);
		Show(panel);
	}

	public void BringInImmediate(string panelName) {
		BringIn(panelName);
	}

	public void Dismiss() {
		if (CurrentPanel != null)
			CurrentPanel.gameObject.SetActiveRecursively(false);
		CurrentPanel = null;
		if (breadcrumbs.Count > 0)
			breadcrumbs.RemoveAt(breadcrumbs.Count - 1);
	}

	public bool MoveBack() {
		if (breadcrumbs.Count < 2)
			return false;
		breadcrumbs.RemoveAt(breadcrumbs.Count - 1);
		Show(breadcrumbs[breadcrumbs.Count - 1]);
		return true;
	}

	void Show(UIPanel panel) {
		if (CurrentPanel != null && CurrentPanel != panel)
			CurrentPanel.gameObject.SetActiveRecursively(false);
		CurrentPanel = panel;
		panel.gameObject.SetActiveRecursively(true);
	}
}
