/*
 * Turns its toggle on when LevelIndex equals the stored CurrentSelectedLevel and off otherwise;
 * the toggle list is static and is cleared when any instance is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class IndSelectLevel : MonoBehaviour {
	public static List<UIStateToggleBtn> LevelInd = new List<UIStateToggleBtn>();
	public int LevelIndex;
	
	public void UpdateSelection() {
		LevelInd[LevelIndex].SetToggleState(LevelIndex == PlayerPrefs.GetInt("CurrentSelectedLevel") ? 1 : 0);
	}
	
	void OnDestroy() {
		LevelInd.Clear();
	}
}
