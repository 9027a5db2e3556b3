/*
 * Copies chosen axes of Parent's local scale onto this object, after Start detaches it from its
 * own transform parent. LateUpdate reapplies the copy when AlwaysUpdate is set, and then destroys
 * this object once Parent is missing if DestroyOnUnparent is set.
 */
using UnityEngine;

public class ScaleMatch : MonoBehaviour 
{
	public GameObject Parent;
	
	public bool AlwaysUpdate = true;
	public bool AllowX = true;
	public bool AllowY = true;
	public bool AllowZ = true;
	
	public bool DestroyOnUnparent = true;
	
	// Use this for initialization
	void Start () 
	{
		Init();
	}
	
	public void UpdatePos()
	{
		if(!Parent) {return;}
		
		// Starting from the current scale keeps disallowed axes as they are: with AllowY false,
		// scale (1,2,1) and Parent scale (3,3,3) give (3,2,3).
		Vector3 Target = transform.localScale;
		if (AllowX) {
			Target.x = Parent.transform.localScale.x;
		}
		if (AllowY) {
			Target.y = Parent.transform.localScale.y;
		}
		if (AllowZ) {
			Target.z = Parent.transform.localScale.z;
		}
		transform.localScale = Target;
	}
	
	public void Init()
	{
		if(!Parent) {return;}
		
		transform.parent = null;
		UpdatePos();
	}
	
	// Every frame.
	void LateUpdate () 
	{
		if(AlwaysUpdate)
		{
			UpdatePos();
			if(!Parent && DestroyOnUnparent)
			{
				Destroy(gameObject);
			}
		}
	}
}
