// Replacement for the EZGUI plug-in's UITextField (plug-in not available here).
using UnityEngine;

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

// The host types into it with SetInputText and presses Enter with Commit.
public class UITextField : MonoBehaviour, IKeyFocusable {
	EZKeyboardCommitDelegate commitDelegate;

	public string Text { get; set; } = "";

	public string Content {
		get { return Text; }
	}

	public void SetCommitDelegate(EZKeyboardCommitDelegate del) {
		commitDelegate = del;
	}

	public string SetInputText(string inputText, ref int insert) {
		Text = inputText;
		insert = Text.Length;
		return Text;
	}

	public void Commit() {
		if (commitDelegate != null)
			commitDelegate(this);
	}
}
