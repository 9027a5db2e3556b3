// Replacement for the EZGUI plug-in's UIStateToggleBtn (plug-in not available here): a two-state toggle.
public class UIStateToggleBtn : AutoSpriteControlBase {
	int curStateIndex;

	public int StateNum {
		get { return curStateIndex; }
	}

	public void SetToggleState(int s) {
		curStateIndex = s;
	}

	public void ToggleState() {
		SetToggleState((curStateIndex + 1) % 2);
	}

	protected override void Tapped() {
		ToggleState();
	}
}
