/*
 * Sets or clears one page-indicator toggle, picked by PageIndex from a list that all instances
 * share; destroying any instance empties that whole list.
 */
using UnityEngine;
using System.Collections.Generic;

public class IndSelectPage : MonoBehaviour {
	public static List<UIStateToggleBtn> PageInd = new List<UIStateToggleBtn>();
	public int PageIndex;
	
	public void UpdateSelection() {
		PageInd[PageIndex].SetToggleState(1);
	}
	
	public void ResetPage() {
		PageInd[PageIndex].SetToggleState(0);
	}
	
	void OnDestroy() {
		PageInd.Clear();
	}
}
