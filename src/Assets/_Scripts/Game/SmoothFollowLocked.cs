/*
 * Moves a camera toward a target and then away from it. After SetTarget, LateUpdate glides the
 * camera toward x = 0 and height yTarget with SmoothDamp and narrows the field of view toward
 * fovTarget. Once the camera's z reaches the target's z plus distance, it stays locked to that
 * offset. StopFollow clears LockOn but leaves movement running, so later frames push the camera
 * along −z at a decaying speed and restore the default field of view. ResetPlayer, and the methods
 * that wrap it, halt everything.
 */
using UnityEngine;

public class SmoothFollowLocked : MonoBehaviour 
{

	private float distance = 400f;
	private float yTarget = 90f;
	
	private Transform target;
	private bool lookAtBall = false;
	
	private float yTargetTime = 1f;
	private float xTargetTime = 5f;
	
	private float fovTarget = 30f;
	private float fovDefault = -1f; //It's found at Awake
	private float fovDamping = 1f;
	
	float yTargetVel, xTargetVel, zVel;
	
	bool StopMovement = true; //Set at first, to let Shots/Intro know this is not moving
	bool LockOn = false, OnBall = false;
	
	void Awake(){
		fovDefault = camera.fieldOfView;
	}
	
	public void ResetPlayer(){
		LockOn = false;
		OnBall = false;
		target = null;
		
		StopMovement = true;
		
		
		camera.fieldOfView = fovDefault;
	}
	
	public bool IsLockedOn(){
		return LockOn;
	}
	
	public void SetTarget( Transform tar ){
		LockOn = true;
		OnBall = false;
		
		StopMovement = false;
		target = tar;
	}
	
	public Transform GetTarget(){
		return target;	
	}
	
	
	public void StopCamMovement(){
		ResetPlayer();
	}
	
	
	public void ResetFrame(){
		ResetPlayer();
	}
	
	void ResetCameraSettings(){
		Debug.Log( "ResetCameraSettings" );
		StopMovement = true;
		ResetPlayer();
	}
	
	public void StopFollow( bool EaseIn ){
		if( !target )
			return;
		LockOn = false;
		
		// The captured speed, capped to 0–900, seeds the ease-out that LateUpdate runs while
		// LockOn is false.
		zVel = Mathf.Clamp( camera.velocity.magnitude, 0f, 900f );

		if( !EaseIn )
			target = null;
	}
	
	void LateUpdate (){		
		if( StopMovement )
			return;
		
	
			//Ease Out
		if( !LockOn ){
			transform.position -= Vector3.forward * zVel * Time.deltaTime;
			zVel = Mathfx.Hermite(25f, 1000f, zVel * 0.95f );
	
		    // damp the field of view
		 	if( camera.fieldOfView != fovDefault && fovDefault != -1f) {
					// The −1 check skips the restore until Awake has recorded the real default.
					camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, fovDefault, fovDamping * 2f * Time.deltaTime);
			}			
			return;
		}
		
		//Just in case
		if(!target)
			return;
		
		// OnBall latches once the camera's z reaches target z + distance. For example, a target at
		// z 1000 triggers it at z 1400, and the camera's z is then pinned there every frame.
		zVel = camera.velocity.magnitude;
		
		//AutoStop
		if( OnBall )
			transform.position = transform.position.SetAxis( "z", target.position.z + distance );
		else if( transform.position.z >= target.position.z + distance )
			OnBall = true;
		
		//Y
		if( transform.position.y != yTarget ) 
			transform.position = transform.position.SetAxis("y", Mathf.SmoothDamp(transform.position.y, yTarget, ref yTargetVel, yTargetTime) );

		//X
		if( transform.position.x != 0f ) 
			transform.position = transform.position.SetAxis("x", Mathf.SmoothDamp(transform.position.x, 0f, ref xTargetVel, xTargetTime) );

	    // damp the field of view
	 	if( camera.fieldOfView != fovTarget ) {
			camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, fovTarget, fovDamping * Time.deltaTime);
		}

		// always look at the target
		if (lookAtBall){
			transform.LookAt (target);  
		}
		
	}
}
