// Replacement for the EZGUI plug-in's UITextField (plug-in not available here).
using UnityEngine;

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

// The host types into it with SetInputText and presses Enter with Commit.
public class UITextField : MonoBehaviour, IKeyFocusable {
	string text = "";
	EZKeyboardCommitDelegate commitDelegate;

	public string Text {
		get { return text; }
		set { text = value; }
	}

	public string Content {
		get { return text; }
	}

	public void SetCommitDelegate(EZKeyboardCommitDelegate del) {
		commitDelegate = del;
	}

	public string SetInputText(string inputText, ref int insert) {
		text = inputText;
		insert = text.Length;
		return text;
	}

	public void Commit() {
		if (commitDelegate != null)
			commitDelegate(this);
	}
}
