// Replacement for the EZGUI plug-in's UIBtnChangePanel (plug-in not available here): a press brings in its panel.
using UnityEngine;

public class UIBtnChangePanel : UIButton {
	public UIPanelManager panelManager;
	public string panel = "";

	protected override void Tapped() {
		UIPanelManager mgr = panelManager;
		for (Transform t = transform.parent; mgr == null && t != null; t = t.parent)
			mgr = t.GetComponent<UIPanelManager>();
		mgr.BringIn(panel);
	}
}
