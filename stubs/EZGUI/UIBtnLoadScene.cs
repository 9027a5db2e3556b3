// Replacement for the EZGUI plug-in's UIBtnLoadScene (plug-in not available here): a press loads its scene.
using UnityEngine;

public class UIBtnLoadScene : UIButton {
	public string scene = "";

	protected override void Tapped() {
		Application.LoadLevel(scene);
	}
}
