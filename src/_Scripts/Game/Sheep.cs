/*
 * Makes the sprite hop at random. Start schedules MakeJump 2–20 s out, and each MakeJump jumps and
 * reschedules itself. A jump rises 100 units over 1 s, falls back over 0.8 s through JumpDown,
 * then calls Ready. Ready repeats the jump after 0.2 s when KeepJumping is set.
 */
using UnityEngine;

public class Sheep : MonoBehaviour
{
	public bool Jumping, KeepJumping;
	public PackedSprite SheepSprite;
	public float DefaultYPos;
	
	public void Jump(){
		if( Jumping)
			return;
		
		SheepSprite.PlayAnim(1);
		Jumping = true;
		iTween.MoveTo(gameObject, iTween.Hash("y", DefaultYPos + 100f, "time", 1, "easeType", "easeOutSine", "oncomplete", "JumpDown", "oncompletetarget", gameObject));
	}
	
	public void JumpDown(){
		iTween.MoveTo(gameObject, iTween.Hash("y", DefaultYPos, "time", 0.8f, "easeType", "easeInSine", "oncomplete", "Ready", "oncompletetarget", gameObject));
	}
	
	public void Ready(){
		Jumping = false;	
		SheepSprite.PlayAnim(0);
	
		if( KeepJumping )
			Invoke("Jump", 0.2f);
	}
	
	
	void Awake(){
		DefaultYPos = transform.position.y;
	}
	
	void Start(){
		SheepSprite = gameObject.GetComponent<PackedSprite>();
		
        Invoke("MakeJump", Random.Range(2f, 20f));
	}
	
	public void MakeJump(){
		Jump();
		Invoke("MakeJump", Random.Range(2f, 20f));
     }
	
	/// <summary>
	/// Cancels pending invokes and tweens before snapping back to the resting height, then reruns
	/// Start to restart the random schedule.
	/// </summary>
	public void Reset(){
		CancelInvoke();
		iTween.Stop(gameObject);

		SheepSprite.PlayAnim(0);
		Jumping = false;
		KeepJumping = false;
		transform.position = transform.position.SetAxis("y", DefaultYPos);
		Start();
	}
}
