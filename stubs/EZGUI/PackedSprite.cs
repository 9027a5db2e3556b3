// Replacement for the EZGUI plug-in's PackedSprite (plug-in not available here): keeps which animation plays.
using System;
using UnityEngine;

public class PackedSprite : MonoBehaviour {
	public string[] animations = new string[0];
	public int CurAnimIndex { get; private set; }

	public void PlayAnim(int index) {
		CurAnimIndex = index;
	}

	public void PlayAnim(string name) {
		int i = Array.IndexOf(animations, name);
		if (i >= 0)
			PlayAnim(i);
	}
}
