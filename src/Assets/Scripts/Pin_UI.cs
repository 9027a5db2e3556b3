/*
 * Toggles this object's renderer and re-renders the pin close-up camera every frame in RealTime
 * mode, or one second after fullscreen changes. InitGame must set the camera first.
 */
using UnityEngine;

public class Pin_UI : MonoBehaviour {
	
	Vector3 DefaultPosition;
	GameObject PinCamera;
	public bool RealTime;

	private bool wasFullScreen = false;

	public void InitGame () {
		PinCamera = GameObject.Find("Pin_CloseUpCam");
	}
	
	public void ToggleMe () {
		if(renderer.enabled == true) {
			renderer.enabled = false;
		} else {
			renderer.enabled = true;
		}
	}
	
	void LateUpdate () {
		if(RealTime)
			PinCamera.camera.Render();

		if(wasFullScreen != Screen.fullScreen) {
			Invoke("PositionOnScreen", 1f);
			wasFullScreen = Screen.fullScreen;
		}
	}

	private void PositionOnScreen() {
		PinCamera.camera.Render();
	}
}
