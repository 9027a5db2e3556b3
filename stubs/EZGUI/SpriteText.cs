// Replacement for the EZGUI plug-in's SpriteText (plug-in not available here): keeps the text, draws nothing.
using UnityEngine;

public class SpriteText : MonoBehaviour {
	public string Text { get; set; } = "";
}
