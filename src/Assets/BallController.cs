/*
 * Controls one thrown bowling ball: it launches and spins the rigidbody, reports spin and rest
 * state to LevelControl and Player, and chooses contact, rolling, gutter and pin sounds. Only an
 * object named "BowlingBall" that is not a UI ball and has a LevelControl takes part. Init must
 * run first, because it sets up the recorder, the custom ball, CForce and a separate shadow
 * object. fireBall then sets Fired, CalcSpin and DoAllSpin. From there Update, the collision
 * handlers and the trigger handlers clear these flags as the throw ends, and ResetBall restores
 * them for the next throw.
 */
using UnityEngine;

public class BallController : MonoBehaviour
{
/// <summary>
/// This holds the z position last sampled while spin is tracked. Update sends the absolute change
/// since that sample to UpdateSpinFactor and then stores the new z.
/// </summary>
private float HorDistance;
public float Spin = 105;

public Vector3 ShadowOffset = new Vector3(0,15,0);

public float Speed = 50000;
/// <summary>
/// This multiplies Spin in spinBall. For example, a curve of 0.5 gives a z torque of 0.5 * 105 * 9
/// = 472.5 as a velocity change.
/// </summary>
private float SysSpin = 9;

public Shader UIShader;
public string UIShaderName;
public bool ChangeAllShaders;
/// <summary>
/// This gates everything in Update after the early-return checks. ResetBall clears it, Update
/// clears it once CalcSpin goes false, and only fireBall sets it again.
/// </summary>
private bool DoAllSpin = true;
public bool PlayContactOnce = true;
public float ContactVelocity = 400;
public string ContactSound = "Contact_SND";
public string RollingSound = "Rolling_SND";
public string BallType = string.Empty;

public bool UI_Ball;
public GameObject UI_Cam;
public GameObject UI_Prefab;
public bool UI_BallSel;

public bool IgnoreCollider;
public bool Fired;
public GameObject Shadow;
public GameObject ShadowRef;
public PlayerController Player;
public LevelController LevelControl;
private Vector2 HeldMousePos;
private bool InitHit;
private Ray mouseClickRay;
private RaycastHit mouseHit;
private bool CalcSpin;
private PinController PinSetup;
private ConstantForce CForce;
private bool PlayedContact;
private bool PlayingRollingSound;

private float IOSTurnScale = 400;
private float TurnScale = 3;

public int CopyMaterials;
public UnityEngine.Material AttachmentMaterial;
public bool CasualMode;
private Vector2 lastMousePos;
public GameObject SteeringArrow;
public float Angle;
private float CamWidth;
private CustomBall CustomBallRef;
private Vector3 DefaultScale;
private bool TestBall;


/// <summary>
/// Clearing CalcSpin makes the next Update call LevelControl.StopSpinFactor once and then go idle.
/// </summary>
public void StopSpinCalc() { CalcSpin = false; }
public void Init()
{

	// Objects with any other name get no recorder, shadow or CForce. The other handlers check the
	// same name.
	if(name != "BowlingBall")
	{
		return;
	}

	if(LevelControl)
	{
		PinSetup = LevelControl.PinSetup;
	}

	gameObject.AddComponent("TransformRecord");
	// The recorder's settings are applied after its Init call.
	TransformRecord TR = GetComponent<TransformRecord>();
	TR.Init();
	TR.RecordScale = false;
	TR.RecordOnStart = false;
	TR.LoopReplay = false;
	TR.Frequency = 0.1f;
	TR.DestroyCollider = false;

	// Captured here so that ResetBall can restore any scale change made during a throw.
	DefaultScale = transform.localScale;

	if(GetComponent<CustomBall>())
	{
		CustomBallRef = GetComponent<CustomBall>();
		CustomBallRef.InitCustomBall();
		CustomBallRef.ScaleParticles(1);

		// A bouncy custom ball gets no rolling sound, and it plays the bounce sound on every hard
		// contact because PlayContactOnce is false.
		if(CustomBallRef.Bouncy > 0)
		{
			RollingSound = string.Empty;
			ContactSound = "BasketballBounce_SND";
			PlayContactOnce = false;
		}
	}

	// The collision handlers set CForce.torque directly, so the ball needs a ConstantForce
	// component.
	CForce = GetComponent<ConstantForce>();
if(ShadowRef)
{
	Shadow = Instantiate(ShadowRef,transform.position,Quaternion.identity) as GameObject;
	Shadow.transform.rotation = new Quaternion(1,0,0,Shadow.transform.rotation.w);
	Shadow.name = "Shadow";
}

}

public void CleanUp()
{
	// The shadow is a separate object rather than a child, so it must be destroyed explicitly;
	// OnDestroy calls this method.
	if(Shadow) Destroy(Shadow);
}

private void OnDestroy()
{
	CleanUp();
}

	public void PlayContactSound()
	{
		if(ContactSound != string.Empty)
		{
			// The sound plays on every contact when PlayContactOnce is false, and only on the
			// first contact of a throw otherwise.
			if((!PlayedContact && PlayContactOnce) || !PlayContactOnce)
			{
				LevelControl.playSound(ContactSound);
			}
		}

		// This is set even when ContactSound is empty, because Update waits for PlayedContact
		// before it checks whether the ball has stopped.
		PlayedContact = true;

	}

	public void PlayRollingSound()
	{
		if(RollingSound != string.Empty)
		{
			if(!PlayingRollingSound)
			{
				LevelControl.playSound(RollingSound);
			}
		}

		// This stays true until ResetBall, so the rolling sound starts at most once per throw.
		PlayingRollingSound = true;

	}


	private void OnDisable()
	{
		// Hide and UnHide are broadcast, which reaches this component's own methods too, so the
		// renderer and the separate shadow follow the enabled state.
		gameObject.BroadcastMessage("Hide", SendMessageOptions.DontRequireReceiver);
	}

	private void OnEnable()
	{
		gameObject.BroadcastMessage("UnHide", SendMessageOptions.DontRequireReceiver);
	}

	public void Hide()
	{
		if(renderer)
		{
			renderer.enabled = false;
		}

		if(Shadow)
		{
			Shadow.SetActiveRecursively(false);
		}
	}

	public void UnHide()
	{
		if(renderer)
		{
			renderer.enabled = true;
		}

		if(Shadow)
		{
			Shadow.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Only the shadow offset is scaled, and repeated calls compound. A scale of 2 applied twice
	/// moves y from 15 to 60.
	/// </summary>
	public void ScaleParticles(float scale)
	{
		ShadowOffset.x *= scale;
		ShadowOffset.y *= scale;
		ShadowOffset.z *= scale;
	}

	public void testBall(float mag, Vector3 direction)
	{
		HorDistance = transform.position.x;

		float Mag = mag * Speed;
		Angle = 0;

		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
		// The direction is negated. With a direction of (0,0,1) and mag 0.01, Mag is 500, so the z
		// velocity changes by -500.
		rigidbody.AddForce(direction.x * Mag * -1,0, direction.z * Mag * -1, ForceMode.VelocityChange);

		// Once set, this makes Update return immediately from then on.
		TestBall = true;

	}



	/// <summary>
	/// DoAllSpin is cleared, so Update does nothing until the next fireBall.
	/// </summary>
	public void ResetBall()
	{
		Fired = false;
		PlayedContact = false;
		collider.enabled = true;
		CalcSpin = false;
		DoAllSpin = false;
		PlayingRollingSound = false;
		IgnoreCollider = false;
		InitHit = false;
		transform.localScale = DefaultScale;
	}

	public void fireBall(float mag, Vector3 direction)
	{
		// A throw fires once. Fired is cleared by ResetBall, by the ball coming to rest, by the
		// gutter or by BallStopPlane.
		if(Fired || !LevelControl || UI_Ball || name != "BowlingBall" )
		{
			return;	
		}

		CalcSpin = true;
		DoAllSpin = true;
		HorDistance = transform.position.z;
		Fired = true;

		// The ball is re-parented to the level, and FollowMouse is removed so that input no longer
		// positions it.
		transform.parent = LevelControl.transform;
	

		float Mag = mag * Speed;
		Angle = 0;
	 
		Destroy(GetComponent<FollowMouse>());
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;

		// The centre of the screen is the neutral point for casual steering.
		CamWidth = Screen.width/2f;
		rigidbody.AddForce(direction.x * Mag * -1,0, direction.z * Mag * -1, ForceMode.VelocityChange);

	}

	public void spinBall(float curve)
	{
		if(UI_Ball || !LevelControl || name != "BowlingBall" )
		{
			return;	
		}

		// A curve of zero calls neither scale method, sets GPSpinFactor to 0 and adds no torque.
		if(curve < 0)
		{
			LevelControl.ScaleLeft();
		}

		else if(curve > 0)
		{
			LevelControl.ScaleRight();
		}
		
		LevelControl.GPSpinFactor = Mathf.Abs(curve);

		rigidbody.AddTorque(0,0.0f,curve * Spin * SysSpin, ForceMode.VelocityChange);
	}

	public void Replay()
	{
		// Enabling the component triggers OnEnable, which broadcasts UnHide.
		enabled = true;

		if(SteeringArrow)
		{
			SteeringArrow.SetActiveRecursively(false);
		}
	
	}

	public void BallSelect()
	{
		// BallSelect and ResetPlayer act only on a UI ball and only toggle UI_BallSel.
		if(!UI_Ball || !LevelControl || name != "BowlingBall" )
		{
			return;	
		}	

		UI_BallSel = false;

	}

	public void ResetPlayer()
	{
		if(!UI_Ball || !LevelControl || name != "BowlingBall" )
		{
			return;	
		}	

		UI_BallSel = true;

	}

	void Update()
	{
		if(UI_Ball || !LevelControl || name != "BowlingBall" || !DoAllSpin || TestBall)
		{
			return;
		}

		if(CalcSpin)
		{
			// Distance is reported only while the z spin exceeds 1 in magnitude. Slower stretches
			// are not sampled, so their travel is added to the next report.
			if(rigidbody.angularVelocity.z > 1 || rigidbody.angularVelocity.z < -1 )
			{
				LevelControl.UpdateSpinFactor(Mathf.Abs(HorDistance - transform.position.z));
				HorDistance = transform.position.z;
			}
	
		}

		else
		{
			// Because DoAllSpin is now false, StopSpinFactor runs only once.
			DoAllSpin = false;
			LevelControl.StopSpinFactor();
		}

		if(Fired && PlayedContact)
		{
			// The ball must reach exactly zero velocity. Each resting ball lowers InPlayBalls, and
			// the last one ends the turn.
			if(rigidbody.velocity.x == 0 && rigidbody.velocity.y == 0 && rigidbody.velocity.z == 0)
			{
				Fired = false;
	
				if(Player)
				{
					Player.InPlayBalls--;
	
					if(Player.InPlayBalls <= 0)
					{

						LevelControl.StopBallRollingSound();
						LevelControl.StopCrowdRollingSound();
						Player.ballReachedPinArea(gameObject);

						//Play Random Crowd Sound
						LevelControl.playRandomSound("CrowdTrigger_SND");
						LevelControl.setState("Gutterball");
					}
				}

				// This return skips casual steering for the frame in which the ball stops.
				return;
			}
		}


		if(Fired && PlayedContact && CasualMode)
		{

			float Mag = 1;
			float SideMag = 0;
	
			bool OutOfBounds = false;
			// Dist is the mouse offset as a fraction of half the screen width. On an 800-pixel
			// screen with the mouse at x=600, Dist is 0.5, Angle is -40 and SideMag is -37.5 *
			// deltaTime.
			float Dist = Mathf.Abs(Input.mousePosition.x - CamWidth);
			Dist /= CamWidth;


			Mag = 0.0005f;
			
		if(Input.mousePosition.x > CamWidth && !OutOfBounds)
		{
			SideMag = Dist * TurnScale * -1 * Mag * Speed * Time.deltaTime;
	
			Angle = Dist * -80;
			gameObject.rigidbody.AddForce(SideMag,0,0,ForceMode.Acceleration);
			
		}
		else
		{
			if(!OutOfBounds)
			{
			Angle = Dist * 80;
			SideMag = Dist * TurnScale * Mag * Speed * Time.deltaTime;
			gameObject.rigidbody.AddForce(SideMag,0,0,ForceMode.Acceleration);
			
			}			

		}

	
	
	
		// The clamp holds the angle at ±80 when the mouse is beyond the screen edges. Casual mode
		// needs SteeringArrow to be set.
		Angle = Mathf.Clamp(Angle, -80, 80);
	
		SteeringArrow.transform.localEulerAngles = Vector3.forward * Angle * -1;


		}
	}

	void LateUpdate()
	{
		if(Shadow)
		{
			// The offset is in world space, so the shadow keeps its height above the ball however
			// the ball rotates.
			Shadow.transform.position = transform.position + ShadowOffset;
		}

		if(CustomBallRef)
		{
			CustomBallRef.ForceUpdate();
		}
	}

void OnCollisionEnter(Collision collision)
{
	if(UI_Ball || !LevelControl || name != "BowlingBall" || IgnoreCollider)
	{
		return;	
	}



	// This runs for every pin contact, even after the first hit. Random.Range with integers
	// excludes 4, so the gold pin sound prefix is 1, 2 or 3.
	if(collision.gameObject.name == "Pin_1" || collision.gameObject.name == "Pin_2" || collision.gameObject.name == "Pin_3" || collision.gameObject.name == "Pin_4" || collision.gameObject.name == "Pin_5" || collision.gameObject.name == "Pin_6" || collision.gameObject.name == "Pin_7" || collision.gameObject.name == "Pin_8" || collision.gameObject.name == "Pin_9" || collision.gameObject.name == "Pin_10")
	{
		if(PinSetup.HitGoldenPin(collision.gameObject.name))
		{
	
			if(collision.relativeVelocity.magnitude >= 300)
			{
				LevelControl.playSound(UnityEngine.Random.Range(1,4) + "_GoldPin_SND");
			}
		}
		LevelControl.StopBallRollingSound();
	}


// A gutter contact while the ball is fired ends the throw. IgnoreCollider then blocks all later
// collisions and triggers until ResetBall.
if(collision.gameObject.name == "gutter" && Fired)
{
	if(collision.relativeVelocity.magnitude >= ContactVelocity)
	{
		PlayContactSound();
	}

	Fired = false;
	CalcSpin = false;
	CForce.torque = Vector3.zero;
	// This adds a z force equal to a quarter of the current z velocity.
	GetComponent<Rigidbody>().rigidbody.AddForce(0,0,GetComponent<Rigidbody>().rigidbody.velocity.z * 0.25f,ForceMode.Force);
	LevelControl.playSound("Gutter_SND");
	




	
	
	if(Player)
	{
		Player.InPlayBalls--;
		IgnoreCollider = true;
		if(Player.InPlayBalls <= 0)
		{
		
			LevelControl.StopBallRollingSound();
			LevelControl.StopCrowdRollingSound();
			Player.ballReachedPinArea(gameObject);

			//Play Random Crowd Sound
			LevelControl.playRandomSound("CrowdTrigger_SND");
			LevelControl.setState("Gutterball");
		}
	}
}

			
else if(collision.gameObject.name == "Pin_1" || collision.gameObject.name == "Pin_2" || collision.gameObject.name == "Pin_3" || collision.gameObject.name == "Pin_4" || collision.gameObject.name == "Pin_5" || collision.gameObject.name == "Pin_6" || collision.gameObject.name == "Pin_7" || collision.gameObject.name == "Pin_8" || collision.gameObject.name == "Pin_9" || collision.gameObject.name == "Pin_10")
{
	// Only the first pin contact of a throw picks the crash sound. The choice depends on how many
	// pins stand and on ball speed: for example, 10 pins standing and a speed of 600 give
	// 6_Pin_SND. A first hit on Pin_7 or Pin_10 always plays 1_Pin_SND.
	if(!InitHit)
	{
	InitHit = true;
	CalcSpin = false;
	LevelControl.StopBallRollingSound();
	CForce.torque = Vector3.zero;
	
	int Count = LevelControl.PinSetup.PinsUpCount();

if(collision.gameObject.name == "Pin_7" || collision.gameObject.name == "Pin_10")
{
	LevelControl.playSound("1_Pin_SND");
}
else if(Count == 10)
{	
	if(GetComponent<Rigidbody>().rigidbody.velocity.magnitude >= 700)
	{
		LevelControl.playSound("10_Pin_SND");

	}
	else if(GetComponent<Rigidbody>().rigidbody.velocity.magnitude >= 500)
	{
		LevelControl.playSound("6_Pin_SND");
	}
	
	else
	{
		LevelControl.playSound("4_Pin_SND");
	}


}

else if(Count >= 6)
{	
	if(GetComponent<Rigidbody>().rigidbody.velocity.magnitude >= 700)
	{
		LevelControl.playSound("6_Pin_SND");

	}
	else if(GetComponent<Rigidbody>().rigidbody.velocity.magnitude >= 500)
	{
		LevelControl.playSound("4_Pin_SND");
	}
	
	else
	{
		LevelControl.playSound("2_Pin_SND");
	}
}

else if(Count >= 4)
{	
	if(GetComponent<Rigidbody>().rigidbody.velocity.magnitude >= 700)
	{
		LevelControl.playSound("6_Pin_SND");

	}
	else if(GetComponent<Rigidbody>().rigidbody.velocity.magnitude >= 500)
	{
		LevelControl.playSound("4_Pin_SND");
	}
	
	else
	{
		LevelControl.playSound("2_Pin_SND");
	}
}


else if(Count >= 2)
{	
	if(GetComponent<Rigidbody>().rigidbody.velocity.magnitude >= 700)
	{
		LevelControl.playSound("2_Pin_SND");

	}
	else if(GetComponent<Rigidbody>().rigidbody.velocity.magnitude >= 500)
	{
		LevelControl.playSound("1_Pin_SND");
	}
	
	else
	{
		LevelControl.playSound("1_Pin_SND");
	}
}

else
{
	LevelControl.playSound("1_Pin_SND");

}

}


}


else if(collision.gameObject.name == "Basket_Back")
{
	// Hitting the basket back stops the spin torque and spin tracking, and it tells children and
	// this component that the throw is too late.
	CForce.torque = Vector3.zero;
	CalcSpin = false;
	gameObject.BroadcastMessage("TooLate", SendMessageOptions.DontRequireReceiver);
	LevelControl.StopBallRollingSound();
	LevelControl.playSound("Net_SND");
}


else if(collision.gameObject.name == "Bottom")
{
	CForce.torque = Vector3.zero;
	CalcSpin = false;
	LevelControl.StopBallRollingSound();
}

else if(collision.gameObject.name == "LaneCollider")
{
	// The rolling sound starts on the first lane contact. The contact sound plays only when the
	// impact speed reaches ContactVelocity.
	PlayRollingSound();
	if(collision.relativeVelocity.magnitude >= ContactVelocity)
	{
		PlayContactSound();
	}
}

else if(collision.gameObject.name == "gutter")
{
	// A gutter contact when the ball is not fired only plays the contact sound.
	if(collision.relativeVelocity.magnitude >= ContactVelocity)
	{
		PlayContactSound();
	}
}


}


private void OnTriggerEnter(Collider other)
{
	if(UI_Ball || !LevelControl || name != "BowlingBall" || IgnoreCollider)
	{
		return;	
	}

	if(other.gameObject.name == "CamStopPlane")
	{


		// RecordingSet stops this from running more than once per recording.
		if(Player && !Player.RecordingSet)
		{
			Player.playerReachedPinArea(other.gameObject);
			LevelControl.Message("SetCurrentRecordingPos");
		}
	}

	else if(other.gameObject.name == "StopRollingSound")
	{

		LevelControl.StopBallRollingSound();
		// Resetting this lets a single-play contact sound play again. It also pauses Update's rest
		// check until the next contact.
		PlayedContact = false;
	}

	else if(other.gameObject.name == "BallStopPlane")
	{	
		CalcSpin = false;
		Fired = false;

		LevelControl.DoFastScoreGP();

		if(Player)
		{

	
			Player.InPlayBalls--;
	
			if(Player.InPlayBalls <= 0)
			{
				LevelControl.StopBallRollingSound();
				Player.ballReachedPinArea(other.gameObject);
				gameObject.BroadcastMessage("TooLate", SendMessageOptions.DontRequireReceiver);
				// ReachCamStop is invoked by name, so renaming it would silently break the delayed
				// StopRecording message.
				Invoke("ReachCamStop",1.5f);
			}
		}
		// This is set even without a Player, so the stop plane ends all later collision and
		// trigger handling for this throw.
		IgnoreCollider = true;
		
	}


}

public void ReachCamStop()
{	
	LevelControl.Message("StopRecording");	
}

}
