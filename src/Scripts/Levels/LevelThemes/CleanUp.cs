/*
 * On start, shows an interstitial ad if one is loaded, then loads the main menu asynchronously.
 */
using UnityEngine;

public class CleanUp : MonoBehaviour {
	void Start() {
		//Show Interstitial

		if(AdBinding.isInterstitalLoaded()){
			AdBinding.showInterstitial();
			Debug.Log("Showing interstitial...");
		}

		Application.LoadLevelAsync("Main_Menu");
	}
}
