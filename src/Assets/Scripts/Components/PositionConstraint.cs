/*
 * Copies Parent's world position in each LateUpdate, so it follows moves made earlier in that
 * frame.
 */
using UnityEngine;

public class PositionConstraint : MonoBehaviour {
	public GameObject Parent;
	public float DefaultScale = 1f;
	
	public void LateUpdate() {
		if(Parent) {
			transform.position = Parent.transform.position;
		}
	}
}
