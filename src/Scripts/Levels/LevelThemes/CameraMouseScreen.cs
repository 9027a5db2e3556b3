/*
 * Spawns hidden-renderer copies of up to four prefabs at start, and each frame moves them to the
 * point under the mouse just in front of this camera. The follow copy tracks the cursor on every
 * frame. The move, down and up copies move and turn active only while the cursor moves, while
 * button 0 is held, or while it is released. Otherwise their active state falls back to
 * LeaveActive.
 */
using UnityEngine;

public class CameraMouseScreen : MonoBehaviour {
	public bool LeaveActive = true;
	public GameObject OnMouseDownRef;
	public GameObject OnMouseMoveRef;
	public GameObject OnMouseUpRef;
	public GameObject OnMouseFollowRef;

	public GameObject OnMouseDownObj;
	public GameObject OnMouseMoveObj;
	public GameObject OnMouseUpObj;
	public GameObject OnMouseFollowObj;

	private Vector3 lastMousePosition;

	void Start() {
		lastMousePosition = Input.mousePosition;
		
		if(OnMouseDownRef) {
			OnMouseDownObj = Instantiate(OnMouseDownRef, transform.position, transform.rotation) as GameObject;
			OnMouseDownObj.renderer.enabled = false;
		}
		
		if(OnMouseFollowRef) {
			OnMouseFollowObj = Instantiate(OnMouseFollowRef, transform.position, transform.rotation) as GameObject;
			OnMouseFollowObj.renderer.enabled = false;
		}
		
		if(OnMouseUpRef) {
			OnMouseUpObj = Instantiate(OnMouseUpRef, transform.position, transform.rotation) as GameObject;
			OnMouseUpObj.renderer.enabled = false;
		}
		
		if(OnMouseMoveRef) {
			OnMouseMoveObj = Instantiate(OnMouseMoveRef, transform.position, transform.rotation) as GameObject;
			OnMouseMoveObj.renderer.enabled = false;
		}
	}

	void Update() {
		//Check where the mouse is
		Ray r = camera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, camera.nearClipPlane));
		// Taking the point nearClipPlane units along the ray keeps the copies just past the near
		// plane, so the camera can still see them.
		Vector3 v = r.GetPoint(camera.nearClipPlane);
		
		//OK, move the obj to the mouse position
		if(OnMouseFollowObj) {
			OnMouseFollowObj.transform.position = v;
			OnMouseFollowObj.active = LeaveActive;
		}
		
		if(OnMouseMoveObj) {
			// Compares against the position saved at the end of the previous frame.
			if(Input.mousePosition != lastMousePosition) {
				OnMouseMoveObj.transform.position = v;
				OnMouseMoveObj.active = true;
			} else {
				OnMouseMoveObj.active = LeaveActive;
			}
		}
		
		if(OnMouseDownObj) {
			if(Input.GetMouseButton(0)) {
				OnMouseDownObj.transform.position = v;
				OnMouseDownObj.active = true;
			} else {
				OnMouseDownObj.active = LeaveActive;
			}
		}
		
		if(OnMouseUpObj) {
			if(!Input.GetMouseButton(0)) {
				OnMouseUpObj.transform.position = v;
				OnMouseUpObj.active = true;
			} else {
				OnMouseUpObj.active = LeaveActive;
			}
		}
		
		lastMousePosition = Input.mousePosition;
	}
}
