// Replacement for the EZGUI plug-in's AutoSpriteControlBase, the base of its buttons (plug-in not available here).
using UnityEngine;

public abstract class AutoSpriteControlBase : MonoBehaviour {
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	// The host's click: a tap on the control. A control whose collider is off gets no tap, as no ray hits it.
	public void Press() {
		if (collider != null && !collider.enabled)
			return;
		Tapped();
		if (scriptWithMethodToInvoke != null && methodToInvoke != "")
			scriptWithMethodToInvoke.SendMessage(methodToInvoke);
	}

	protected virtual void Tapped() {
	}
}
