/*
 * Rolls a mine cart along a fixed local path at random times. Start schedules one roll 10 to 60
 * seconds out. ResetPlayer and ResetFrame cancel any pending invoke, put the cart back at its
 * start, and schedule a new roll. RollCart tweens the cart, and iTween's completion callback runs
 * CartReady to snap it back.
 */
using UnityEngine;

public class MineshaftLevel : MonoBehaviour
{
	public GameObject Cart;
	public bool CartRolling = false;
	public GameObject ShakeMe;
	
	public void ResetPlayer()
	{
		CancelInvoke();
		CartReady();
		this.Invoke("RollCart", Random.Range(10.0f, 60.0f));
	}
	public void ResetFrame()
	{
		CancelInvoke();
		CartReady();
		this.Invoke("RollCart", Random.Range(10.0f, 60.0f));
	}
	void Start ()
	{
		this.Invoke("RollCart", Random.Range(10.0f, 60.0f));
	}

	void RollCart ()
	{
		if (!CartRolling)
		{
			CartRolling = true;
			Cart.transform.localPosition = new Vector3(-315,115,10);
			float PosTime = Random.Range(0.5f, 1.0f);
			
			// Travel time is 4 × PosTime, so 2 to 4 seconds; CartRolling stays true until
			// CartReady runs, which blocks overlapping rolls.
			iTween.MoveTo(Cart, iTween.Hash(
			"position", new Vector3(425,-311, -47),
			"delay", 0.1f,
			"islocal", true,
			"time", 4*PosTime,
			"easetype", "linear",
			"oncomplete", "CartReady",
			"oncompletetarget", this.gameObject
			));
		}
	}
	
	void CartReady ()
	{
		CartRolling = false;
		Cart.transform.localPosition = new Vector3(-315,115,10);
	}
}
