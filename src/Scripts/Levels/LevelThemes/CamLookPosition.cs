/*
 * In the editor, draws a sphere here and at any LookAt child, joined by a line.
 */
using UnityEngine;

public class CamLookPosition : MonoBehaviour {
	public Color GizmoColor = Color.cyan;
	public float GizmoScale = 25;

	void OnDrawGizmos() {
		Gizmos.color = GizmoColor;
		Gizmos.DrawSphere(transform.position, GizmoScale);
		
		Transform lookAt = transform.Find("LookAt");
		if(lookAt) {
			Gizmos.DrawSphere(lookAt.position, GizmoScale);
			Gizmos.DrawLine(transform.position,lookAt.position);
		}
	}
}
