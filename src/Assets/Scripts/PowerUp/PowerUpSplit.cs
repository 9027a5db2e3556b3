using UnityEngine;

/// <summary>
/// Splitter power-up: three half-size copies of the player's ball are spawned hidden at Start and
/// revealed when the slicer lands.
/// </summary>
public class PowerUpSplit : MonoBehaviour 
{
	private float EffectTime = -1f;
	
	private BallController BallCtrl;
	private BallController Ball3Ctrl;
	
	private bool isReady = false;
	private bool effectDone = false;
	private bool isTooLate = false;
	
	/// <summary>
	/// Shared by the size, mass and particle scaling of the copies, e.g. a ball at (2,2,2) gives
	/// copies at (1,1,1).
	/// </summary>
	private float NewScale = 0.5f;
	
	private float StartTime;
	
	private GameObject Ball1;
	private GameObject Ball2;
	private GameObject Ball3;
	
	private TransformRecord TR1;
	private TransformRecord TR2;
	private TransformRecord TR3;
	
	private Vector3 PrevParentScale;
	
	public Vector3 AttachOffset = new Vector3(0f, 21f, 0f);
	
	private bool Split = false;
	private GameObject Attachment;
	private bool launchSlicer = false;
	private bool firstSlice;
	
	private Vector3 FreezePos;
	
	void Start()
	{
		// Get a reference to the BallController script.
		BallCtrl = GetComponent<BallController>();
		// Log us in so we know this is attached now.
		Debug.Log("PowerUp Bomb Attached");		
		
		int CurrentPlayer = PlayerPrefs.GetInt("CurrentPlayer");
		// The stored ball name selects which prefab under BowlingBalls the three copies are made
		// from.
		string BallName = PlayerPrefs.GetString("User_" + CurrentPlayer + "stLastBall");
		
		// Create the attachment.
		Attachment = Instantiate(Resources.Load("Prefabs/SplitterAttachment"), transform.position, transform.rotation) as GameObject;
		// Create the three balls to replace this one.
		Ball1 = Instantiate(Resources.Load("BowlingBalls/"+BallName), transform.position, Quaternion.identity) as GameObject;
		Ball2 = Instantiate(Resources.Load("BowlingBalls/"+BallName), transform.position, Quaternion.identity) as GameObject;
		Ball3 = Instantiate(Resources.Load("BowlingBalls/"+BallName), transform.position, Quaternion.identity) as GameObject;
		
		// Enable the BallController script on all three of them.
		Ball3Ctrl = Ball3.GetComponent<BallController>();
		// Disables stuff like particle trails.
		Ball3Ctrl.UI_Ball = false;
		// Enable it.
		Ball3Ctrl.enabled = true;
		// Give it the bowling ball's name.
		Ball3Ctrl.gameObject.name = "BowlingBall";
		// Set some true basics from this object.
		Ball3Ctrl.LevelControl = BallCtrl.LevelControl;
		Ball3Ctrl.Init();
		Ball3Ctrl.Player = BallCtrl.Player;
		Ball3Ctrl.IgnoreCollider = false;
		Ball3Ctrl.Fired = true;
		
		// Other ball.
		BallController BallCtrl2 = Ball1.GetComponent<BallController>();
		BallCtrl2.UI_Ball = false;
		BallCtrl2.gameObject.name = "BowlingBall";
		BallCtrl2.enabled = true;
		BallCtrl2.LevelControl = BallCtrl.LevelControl;
		BallCtrl2.Init();
		BallCtrl2.Player = BallCtrl.Player;
		BallCtrl2.IgnoreCollider = false;
		BallCtrl2.Fired = true;
		
		// Other ball.
		BallCtrl2 = Ball2.GetComponent<BallController>();
		BallCtrl2.UI_Ball = false;
		BallCtrl2.enabled = true;
		BallCtrl2.gameObject.name = "BowlingBall";
		BallCtrl2.LevelControl = BallCtrl.LevelControl;
		BallCtrl2.Init();
		BallCtrl2.Player = BallCtrl.Player;
		BallCtrl2.IgnoreCollider = false;
		BallCtrl2.Fired = true;
		
		// Size the balls.
		Ball1.transform.localScale = this.transform.localScale * NewScale;
		Ball2.transform.localScale = this.transform.localScale * NewScale;
		Ball3.transform.localScale = this.transform.localScale * NewScale;
		
		// Record the transforms in their respective components.
		TR1 = Ball1.GetComponent<TransformRecord>();
		TR2 = Ball2.GetComponent<TransformRecord>();
		TR3 = Ball3.GetComponent<TransformRecord>();
		
		// Now tell the balls to re-initialize so that the renderer and custom materials update properly.
		// Let the balls know they are custom balls and the textures need to update.
		Ball1.BroadcastMessage("InitCustomBall", SendMessageOptions.DontRequireReceiver);
		Ball2.BroadcastMessage("InitCustomBall", SendMessageOptions.DontRequireReceiver);
		Ball3.BroadcastMessage("InitCustomBall", SendMessageOptions.DontRequireReceiver);
		
		// Pass the level's sphere map on to the balls.
		Ball1.BroadcastMessage("changeTexture", BallCtrl.LevelControl.SphereMap, SendMessageOptions.DontRequireReceiver);
		Ball2.BroadcastMessage("changeTexture", BallCtrl.LevelControl.SphereMap, SendMessageOptions.DontRequireReceiver);
		Ball3.BroadcastMessage("changeTexture", BallCtrl.LevelControl.SphereMap, SendMessageOptions.DontRequireReceiver);
		
		Ball1.BroadcastMessage("ScaleParticles", NewScale, SendMessageOptions.DontRequireReceiver);
		Ball2.BroadcastMessage("ScaleParticles", NewScale, SendMessageOptions.DontRequireReceiver);
		Ball3.BroadcastMessage("ScaleParticles", NewScale, SendMessageOptions.DontRequireReceiver);
		
		// Make the balls kinematic otherwise they can break
		// due to Unity's NaN errors during position setting.
		Ball1.rigidbody.isKinematic = true;
		Ball2.rigidbody.isKinematic = true;
		Ball3.rigidbody.isKinematic = true;
		
		// Turn off collision detection temporarily.
		Ball1.rigidbody.detectCollisions = false;
		Ball2.rigidbody.detectCollisions = false;
		Ball3.rigidbody.detectCollisions = false;
		
		// Factor in the mass scale.
		Ball1.rigidbody.mass *= NewScale;
		Ball2.rigidbody.mass *= NewScale;
		Ball3.rigidbody.mass *= NewScale;
		
		// Hide them for now.
		Ball1.SetActiveRecursively(false);
		Ball2.SetActiveRecursively(false);
		Ball3.SetActiveRecursively(false);		
	}
	
	public void Rolling()
	{
		// Input is only accepted one second after the ball starts rolling.
		Invoke("PowerUpReady", 1f);
	}
	
	// Make this bad boy ready!
	public void PowerUpReady()
	{
		isReady = true;
	}
	
	public void TooLate()
	{
		isTooLate = true;
	}
	
	public void Gutterball()
	{
		TooLate();
	}
	
	public void RaiseSlicer()
	{
		// Rises 5 units in 0.1s, then the tween's oncomplete chains to LowerSlicer and then to
		// FinishSlice on this object.
		iTween.MoveTo(Attachment, iTween.Hash("y", Attachment.transform.position.y + 5f, "time", 0.1f,
		                                      "easetype","linear", "oncomplete", "LowerSlicer",
												"oncompletetarget", gameObject));
	}
	
	public void LowerSlicer()
	{
		// Drops to world y 0, not back to the height it started from.
		iTween.MoveTo(Attachment, iTween.Hash("y", 0, "time", .25f,
		                                      "easetype","linear", "oncomplete", "FinishSlice",
												"oncompletetarget", gameObject));
	}
	
	// Create a slice and actually do the thing.
	public void FinishSlice()
	{
		// Create a little particle for impact.
		Instantiate(Resources.Load("Prefabs/FX_Slice_Flash"), transform.position, Quaternion.identity);
		
		// From here on, LateUpdate keeps the original, now hidden, ball on Ball3's position.
		Split = true;
		
		BroadcastMessage("Hide", SendMessageOptions.DontRequireReceiver);
		
		// Just hide it until the power-up ends.
		if(renderer)
		{
			gameObject.collider.enabled = false;
			gameObject.renderer.enabled = false;
		}
		
		// Make the other balls visible.
		Ball1.SetActiveRecursively(true);
		Ball2.SetActiveRecursively(true);
		Ball3.SetActiveRecursively(true);
		
		Ball1.transform.parent = null;
		Ball2.transform.parent = null;
		Ball3.transform.parent = null;
		
		// Physics, spread and velocities are applied on the first slice only; later calls from
		// Replay just show and unparent the balls.
		if(!firstSlice)
		{
			// Turn on physics.
			Ball1.rigidbody.useGravity = true;
			Ball2.rigidbody.useGravity = true;
			Ball3.rigidbody.useGravity = true;
			// Make that bad boy non-kinematic.
			Ball1.rigidbody.isKinematic = false;
			Ball2.rigidbody.isKinematic = false;
			Ball3.rigidbody.isKinematic = false;
			// Turn collision detection back on.
			Ball1.rigidbody.detectCollisions = true;
			Ball2.rigidbody.detectCollisions = true;
			Ball3.rigidbody.detectCollisions = true;
			
			// Apply the same angular velocity to all balls.
			Ball1.gameObject.rigidbody.angularVelocity = BallCtrl.gameObject.rigidbody.angularVelocity;
			Ball2.gameObject.rigidbody.angularVelocity = BallCtrl.gameObject.rigidbody.angularVelocity;
			Ball3.gameObject.rigidbody.angularVelocity = BallCtrl.gameObject.rigidbody.angularVelocity;
			
			// Spread the balls out around the original ball.
			Ball1.transform.position = new Vector3(
				transform.position.x - 20f,
				transform.position.y - 10f,
				transform.position.z);
			
			Ball2.transform.position = new Vector3(
				transform.position.x + 20f,
				transform.position.y - 10f,
				transform.position.z);
				
			Ball3.transform.position = new Vector3(
				transform.position.x,
				transform.position.y - 10f,
				transform.position.z);
			
			// The outer balls sit 20 units to each side and 10 below, and drift apart at 15
			// units/s sideways, all keeping the original's forward z speed.
			Ball1.GetComponent<Rigidbody>().rigidbody.velocity = new Vector3(-15f,0f,BallCtrl.rigidbody.velocity.z);
			Ball2.GetComponent<Rigidbody>().rigidbody.velocity = new Vector3(15f,0f,BallCtrl.rigidbody.velocity.z);
			Ball3.GetComponent<Rigidbody>().rigidbody.velocity = new Vector3(0f,0f,BallCtrl.rigidbody.velocity.z);
			
			// Reset the target point for follow the ball.
			if(BallCtrl.Player.GetTargetFollowLocked())
			{
				// Ball3 is the middle ball, the one the original ball is pinned to while split.
				BallCtrl.Player.TargetFollow(Ball3.transform);
			}
			
			firstSlice = true;
		}
	}
	
	// Every game frame...
	void Update()
	{
		// The split triggers at most once, and only after readiness and before TooLate.
		if(!isReady || effectDone || isTooLate) {return;}
		
		if(Input.GetMouseButton(0))
		{
			// Recorded so that Replay can schedule the effect at the same moment relative to
			// StartTime.
			EffectTime = Time.time;
			Explosion();
			DoEffect();
			effectDone = true;
		}
	}
	
	void LateUpdate()
	{
		if(Split)
		{
			BallCtrl.transform.position = Ball3.transform.position;
		}
		
		// The slicer is shown or hidden together with the ball itself.
		Attachment.renderer.enabled = renderer.enabled;
		
		if(launchSlicer)
		{
			// While launched, the tween owns y, so only x and z keep following the ball.
			Attachment.transform.position = VectorExt.SetAxis(Attachment.transform.position,
				"x", transform.position.x + AttachOffset.x);
			Attachment.transform.position = VectorExt.SetAxis(Attachment.transform.position,
				"z", transform.position.z + AttachOffset.z);
		}
		else
		{
			Attachment.transform.position =
				(transform.position + AttachOffset);
		}
	}
	
	// When this bad boy dies...
	void OnDestroy ()
	{
		// The spawned balls and the slicer belong to this component and go with it.
		if(Ball1) Destroy(Ball1);
		if(Ball2) Destroy(Ball2);
		if(Ball3) Destroy(Ball3);
		
		if(Attachment) Destroy(Attachment);
	}
	
	// Use up the power-up.
	public void Explosion()
	{
		BallCtrl.Player.InPlayBalls = 3;
		
		BallCtrl.StopSpinCalc();
		
		// Remove a splitter from their total.
		int SplitCount = PlayerPrefs.GetInt("PowerUpSplit");
		// Clamped so the stored count never drops below zero.
		PlayerPrefs.SetInt("PowerUpSplit", Mathf.Max(SplitCount - 1, 0));
		
		// Add one to the total # of PowerUps they used.
		int CurrentPlayer = PlayerPrefs.GetInt("CurrentPlayer");
		int CurrentPowerUpsUsed = PlayerPrefs.GetInt("User_" + CurrentPlayer + "stPowerUpsUsed");
		PlayerPrefs.SetInt("User_" + CurrentPlayer + "stPowerUpsUsed", CurrentPowerUpsUsed + 1);
	}
	
	// Launch the slicer.
	public void DoEffect()
	{
		// Let the slicer move on its own height.
		launchSlicer = true;
		// Raise the slicer, then bring it down on the ball.
		RaiseSlicer();
	}
	
	// We need to know the time we started recording so the replay can time the effect.
	public void SetCurrentRecordingPos()
	{
		StartTime = Time.time;
	}
	
	public void ReplayRecordingFromIndex(int pos)
	{
		TR1.ReplayRecordingFromIndex(BallCtrl.LevelControl.StartReplayFrame);
		TR2.ReplayRecordingFromIndex(BallCtrl.LevelControl.StartReplayFrame);
		TR3.ReplayRecordingFromIndex(BallCtrl.LevelControl.StartReplayFrame);
	}
	
	
	public void StopRecording()
	{
		TR1.StopRecording();
		TR2.StopRecording();
		TR3.StopRecording();
	}
	
	public void StartRecording()
	{
		TR1.enabled = true;
		TR2.enabled = true;
		TR3.enabled = true;
		
		TR1.StartRecording();
		TR2.StartRecording();
		TR3.StartRecording();
	}
	
	// LevelController calls this before scenes start moving back.
	public void Replay()
	{
		// TooLate blocks fresh input during replay; the flags reset so the ball moves freely and
		// the slicer follows it fully again.
		TooLate();
		
		Split = false;
		launchSlicer = false;
		
		gameObject.rigidbody.isKinematic = false;
		if(renderer) gameObject.renderer.enabled = true;
		
		gameObject.BroadcastMessage("UnHide", SendMessageOptions.DontRequireReceiver);
		
		// Hide them for now.
		Ball1.SetActiveRecursively(false);
		Ball2.SetActiveRecursively(false);
		Ball3.SetActiveRecursively(false);
		
		// The player never split this ball.
		if(EffectTime < 0f)
		{
			return;
		}
		
		if(EffectTime < StartTime)
		{
			// The effect happened before the replay starts, so go straight to the split state.
			FinishSlice();
		}
		else
		{
			// The delay counts from this call, e.g. StartTime 10 and EffectTime 12.5 replay the
			// slicer 2.5s in.
			Invoke("DoEffect",EffectTime - StartTime);
		}
	}
}
