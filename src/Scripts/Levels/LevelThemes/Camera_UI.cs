/*
 * Turns off the CameraMouseScreen on this object when the player resets, and a quarter second
 * after a hold, ball select or throw. InitGame must run first to fetch that component.
 */
using UnityEngine;

public class Camera_UI : MonoBehaviour {
	private CameraMouseScreen _cms;

	private void InitGame() {
		_cms = gameObject.GetComponent<CameraMouseScreen>();
	}

	private void ResetPlayer() {
		_cms.enabled = false;
	}

	private void Hold() {
		Invoke("TurnOffMouseEffect",0.25f);
	}

	private void BallSelect() {
		Invoke("TurnOffMouseEffect",0.25f);
	}

	private void Throw() {
		Invoke("TurnOffMouseEffect",0.25f);
	}

	private void TurnOffMouseEffect() {
		_cms.enabled = false;
	}
}
