using UnityEngine;

public class CamLookPosition : MonoBehaviour {
	public Color GizmoColor = Color.cyan;
	public float GizmoScale = 25;

	void OnDrawGizmos() {
		Gizmos.color = GizmoColor;
		Gizmos.DrawSphere(transform.position, GizmoScale);
		
		Transform l = transform.Find("LookAt");
		if(l) {
			Gizmos.DrawSphere(l.position, GizmoScale);
			Gizmos.DrawLine(transform.position,l.position);
		}
	}
}
