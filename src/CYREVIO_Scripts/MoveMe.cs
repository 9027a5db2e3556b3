/*
 * Snaps this object to the position of a scene object found by name, during Awake, Start, or both,
 * as the flags choose.
 */
using UnityEngine;

public class MoveMe : MonoBehaviour {

	public bool OnAwake = false;
	public bool OnStart = true;
	public string Object;

	void Start() {

		if (OnStart)
		{
			DoMove();
		}
		
	}

	void Awake() {
		
		if (OnAwake)
		{
			DoMove();
		}
		
	}
	
	public void DoMove()
	{
		GameObject setPos = GameObject.Find(Object);
		if (setPos)
		{
			transform.position = setPos.transform.position;
		}
	}
}
