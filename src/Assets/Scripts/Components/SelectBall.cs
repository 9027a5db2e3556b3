/*
 * Shows this ball through BallSelectionRef when selected, and removes its Lock when enabled once a
 * purchase key named after it exists.
 */
using UnityEngine;

public class SelectBall : MonoBehaviour 
{
	public BallSelection BallSelectionRef;
	
	public GameObject Lock;
	
	public void Select()
	{
		BallSelectionRef.SetDisplayBall(name, gameObject, false);
	}
	
	public void CheckIfLocked()
	{
		if(Lock && PlayerPrefs.HasKey(name + "Purchased"))
		{
			Destroy(Lock);
		}
	}
	
	void OnEnable() 
	{
		CheckIfLocked();
	}
}
