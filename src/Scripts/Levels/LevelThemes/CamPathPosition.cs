/*
 * Holds an ordered list of transforms that serve as a path, plus easing, loop, delay, time and
 * camera options for tweening along it. In the editor it draws a sphere at each point and the path
 * through them in GizmoColor.
 */
using UnityEngine;

public class CamPathPosition : MonoBehaviour {
	public Transform[] Positions;
	public Color GizmoColor = Color.cyan;
	public iTween.EaseType Ease = iTween.EaseType.linear;
	public iTween.LoopType Loop = iTween.LoopType.none;
	public float Delay;
	public float GizmoScale = 25;
	public float Time = 5f;
	public bool SnapCamera = true;
	public bool OrientToPath = false;
	public bool MatchFinalRotation = false;

	void OnDrawGizmos() {
		if(Positions.Length == 0) {
			return;
		}
		
		Gizmos.color = GizmoColor;
		
		Transform[] _path = GetPath();
		if(_path.Length == 0) {
			return;
		}
		
		for(int i = 0; i < Positions.Length; i++) {
			Gizmos.DrawSphere(_path[i].position, GizmoScale);
		}
		
		iTween.DrawPath(GetPath(), GizmoColor);
	}

	public Transform[] GetPath() {
		return Positions;
	}
	
	/// <summary>
	/// Needs at least one position, since an empty array gives index -1.
	/// </summary>
	public Transform GetLastPoint() {
		return Positions[Positions.Length - 1];
	}
}
