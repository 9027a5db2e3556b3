/*
 * On each physics step, follows the device into either landscape orientation, changing the screen
 * only when it differs. Other device orientations leave the screen unchanged.
 */
using UnityEngine;

public class ScreenRotationIOS : MonoBehaviour 
{
	
	void Start()
	{
	}
	
	void FixedUpdate () 
	{
		if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
		{
			if(Screen.orientation != ScreenOrientation.LandscapeLeft)
			{
				Debug.Log("Setting orientation to Landscape Left");
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				// Passes the device orientation on so the ad view turns with the screen.
				AdBinding.rotateToOrientation(Input.deviceOrientation);
			}
		}
		
		if(Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			if(Screen.orientation != ScreenOrientation.LandscapeRight)
			{
				Debug.Log("Setting orientation to Landscape Right");
				Screen.orientation = ScreenOrientation.LandscapeRight;
				AdBinding.rotateToOrientation(Input.deviceOrientation);
			}	
		}
	}
}
