// Replacement for the EZGUI plug-in's UIStateToggleBtn (plug-in not available here): a two-state toggle.
public class UIStateToggleBtn : AutoSpriteControlBase {
	public int StateNum { get; private set; }

	public void SetToggleState(int s) {
		StateNum = s;
	}

	public void ToggleState() {
		StateNum = (StateNum + 1) % 2;
	}

	protected override void Tapped() {
		ToggleState();
	}
}
