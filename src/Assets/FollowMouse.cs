/*
 * Moves the object along x with the mouse: the left screen edge puts it at start x + Range, the
 * right edge at start x - Range.
 */
using UnityEngine;

public class FollowMouse : MonoBehaviour {
	public float Range = 40f;
	private float CenterX;
	
	void Start() {
		CenterX = transform.position.x;
	}
	
	void Update() {
		float t = Mathf.Clamp(Input.mousePosition.x / Screen.width * 2f - 1f, -1f, 1f);
		transform.position = transform.position.SetAxis("x", CenterX - t * Range);
	}
}
