/*
 * Reads and writes the name straight through NameText's text.
 */
using UnityEngine;

public class LeftPanel : MonoBehaviour {
	public SpriteText NameText;
	
	public string CurrentName {
		get { return NameText.Text; }
		set { NameText.Text = value; }
	}
}
