/*
 * Turns this object every frame, after updates, to face the main camera.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
	void LateUpdate() {
		transform.LookAt(Camera.main.gameObject.transform.position);
	}
}
