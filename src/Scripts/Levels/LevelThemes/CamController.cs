/*
 * Moves the main camera to a randomly chosen child of this object, either by snapping or by
 * tweening along a CamPathPosition path with iTween, and keeps it aimed at an optional look target
 * in LateUpdate. Each instance adds itself to the static Mgrs list on Awake. Every instance drives
 * the same Camera.main, so SetCurrentCamera first stops the tweens and look targets of all
 * registered instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class CamController : MonoBehaviour {

#region Managers	
	public static List<CamController> Mgrs = new List<CamController>();
	public void Init() {
		Positions = new List<Transform>();

		foreach (Transform child in transform) {
			Positions.Add(child);
        }

		Mgrs.Add(GetComponent<CamController>());
	}

	void Awake() {
		Init();
	}
	
	/// <summary>
	/// A time of -1 takes the duration from the chosen CamPathPosition. The completion callback is
	/// passed to iTween only when both the target and the method name are given.
	/// </summary>
	public void SetCurrentCamera(float time, GameObject callbacktarget = null, string callback = null) {
		if(Positions == null || Positions.Count == 0) {
			return;
		}
		
		float duration = time;
		int rand = Random.Range(0,Positions.Count);
		
		// This must run before the look targets are assigned below, because StopCam on every
		// instance, this one included, clears LockTarget and InitLockTarget.
		StopAllCams();
		
		GameObject position = Positions[rand].gameObject;
		CamPathPosition p = position.GetComponent<CamPathPosition>();
		
		if(duration == -1 && p) {
			duration = p.Time;
		}

		if(position.transform.Find("LookAt")) {
			LockTarget = position.transform.Find("LookAt").gameObject;
		} else if(position.transform.Find("InitLookAt")) {
			// InitLookAt aims the camera now and once more in the next LateUpdate, then is
			// cleared, unlike LookAt, which holds every frame.
			InitLockTarget = position.transform.Find("InitLookAt").gameObject;
			Camera.main.transform.LookAt(InitLockTarget.transform.position);
		} else if(DefaultLockObject != string.Empty) {
			LockTarget = GameObject.Find(DefaultLockObject);
		}
		
		if(p) {
			path = p.GetPath();
			if(p.SnapCamera) {
				Camera.main.transform.position = path[0].position;
				
				if(LockTarget) {
					Camera.main.transform.LookAt(LockTarget.transform.position);
				}
			}
			
			if(p.MatchFinalRotation) {
				// The rotation starts 0.1 s later and runs 0.1 s shorter than the move, so both
				// end together: with duration 3 and Delay 0.5, the move ends at 3.5 s and the
				// rotation runs from 0.6 s to 3.5 s.
				iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", p.GetLastPoint(), "time", duration - 0.1f, "delay", (p.Delay + 0.1f), "easetype", p.Ease, "looptype", p.Loop));
			}
			
			if(duration <= 0 && p.Time > 0) {
				duration = p.Time;
			}
			
			if(callbacktarget != null && callback != null) {
				iTween.MoveTo(Camera.main.gameObject, iTween.Hash("path", path, "oncompletetarget", callbacktarget, "oncomplete", callback,"orienttopath", p.OrientToPath, "time", duration, "delay", p.Delay, "easetype", p.Ease, "looptype", p.Loop));
			} else {
				iTween.MoveTo(Camera.main.gameObject, iTween.Hash("path", path, "orienttopath", p.OrientToPath, "time", duration, "delay", p.Delay, "easetype", p.Ease, "looptype", p.Loop));
			}
		} else {
			Camera.main.transform.position = position.transform.position;
		}		
	}

	public void StopAllCams() {
		if(Mgrs != null) {
			for(int i = 0; i < Mgrs.Count; i++) {
				Mgrs[i].StopCam();
			}
		}
	}

	public void Destroy() {
		Mgrs = null;
	}
#endregion	
	
	public void StopCam() {
		iTween.Stop(Camera.main.gameObject);
		path = null;
		InitLockTarget = null;
		LockTarget = null;
	}

	private List<Transform> Positions;
	public string DefaultLockObject;
	private GameObject LockTarget;
	private GameObject InitLockTarget;
	Transform[] path;

	void LateUpdate() {
		if(InitLockTarget) {
			Camera.main.transform.LookAt(InitLockTarget.transform.position);
			InitLockTarget = null;
		}
		
		if(LockTarget) {
			Camera.main.transform.LookAt(LockTarget.transform.position);
		}
	}
}
