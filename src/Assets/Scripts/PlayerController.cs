using UnityEngine;

// The bowler: puts the current player's ball at the foul line (this object's position) and throws it with the mouse.
// Mouse (screen pixels, origin bottom left, H = Screen.height), states set on the LevelController:
//  Hold     the ball waits; a press of button 0 anywhere grabs it (and adds the power-up PlayerPrefs CurrentPowerUp names) -> Moving.
//  Moving   the ball follows the mouse sideways along the foul line (FollowMouse: screen left..right edge -> x+Range..x-Range).
//           S = the lowest point of the drag so far (and its time); the mouse rising 10 px above S -> Aiming.
//  Aiming   the mouse rising 40 px above S, at point C -> Charging; aim slope k = (C.x - S.x) / (C.y - S.y).
//  Charging the release at point E, t real seconds after S -> Throw, then Rolling:
//           direction: the ball rolls towards the pins' row (PinSetup z), k * 40 * PinSpacing sideways (screen right is
//                      world -x) from straight down the lane: a straight swipe up rolls straight, |k| > 0.55 (about 30
//                      degrees off vertical) leaves a lane 21 PinSpacing wide each side (gutter);
//           power:     fireBall(p, d), velocity p * BallController.Speed towards the pins, p = 0.008 * clamp(|E - S| / t / H, 0.5, 3)
//                      (Speed 50000: 200..1200 units/s; 500 px up in 0.5 s on a 768 px screen: 520 units/s);
//           spin:      spinBall(c), c = clamp(2 * (E.x - S.x - k * (E.y - S.y)) / (E.y - S.y), -1, 1), how far the release
//                      drifts off the aim line (> 0 to the screen's right); a straight drag gives 0.
//  A release before Charging goes back to Hold.
// Host: `drag 512 100 512 600 0.5` rolls straight at the head pin, `drag 512 100 549 600 0.5` (k = 0.074) into the 1-3
// pocket, `drag 512 100 112 500 0.5` (k = -1) into the gutter.
public class PlayerController : MonoBehaviour {
	public static BallController BallCtrl;
	public static bool EvilRobot;
	
	public GameObject BowlingBall;
	public int InPlayBalls;
	public bool RecordingSet;
	
	private LevelController LevelControl;
	private string BallName;
	private Component PowerUp;
	private Vector3 SwipeStart;
	private float SwipeTime;
	private float AimSlope;
	
	void InitGame() {
		LevelControl = transform.parent.GetComponent<LevelController>();
	}
	
	void ResetFrame() {
		ResetPlayer();
	}
	
	//the current player's ball waits at the foul line
	void ResetPlayer() {
		int id = PlayerPrefs.GetInt("CurrentPlayer");
		string ball = PlayerPrefs.GetString("User_" + id + "stLastBall");
		if(BowlingBall && ball == BallName && !PowerUp) {
			BallCtrl.ResetBall();
		} else {
			Destroy(BowlingBall);
			BallName = ball;
			PowerUp = null;
			BowlingBall = Instantiate(Resources.Load("BowlingBalls/" + ball)) as GameObject;
			BowlingBall.name = "BowlingBall";
			BallCtrl = BowlingBall.GetComponent<BallController>();
			BallCtrl.LevelControl = LevelControl;
			BallCtrl.Player = this;
			BallCtrl.Init();
			LevelControl.PlayerBall = BowlingBall;
		}
		BallCtrl.CasualMode = PlayerPrefs.GetInt("STEER_" + id) > 0;
		BowlingBall.transform.parent = transform;
		BowlingBall.transform.position = transform.position;
		BowlingBall.rigidbody.velocity = Vector3.zero;
		BowlingBall.rigidbody.angularVelocity = Vector3.zero;
		BowlingBall.rigidbody.isKinematic = true;
		BowlingBall.rigidbody.detectCollisions = true;
		BowlingBall.AddComponent<FollowMouse>().enabled = false;
		Camera.main.transform.position = LevelControl.StartCameraPosition;
		InPlayBalls = 1;
		RecordingSet = false;
		LevelControl.setState("Hold");
		LevelControl.Message("PlayTutorial");
	}
	
	void Update() {
		if(!LevelControl || LevelControl.GetIsGamePaused()) {
			return;
		}
		
		string state = LevelControl.getState();
		Vector3 m = Input.mousePosition;
		if(state == "Hold" && Input.GetMouseButtonDown(0)) {
			SwipeStart = m;
			SwipeTime = Time.realtimeSinceStartup;
			string pu = PlayerPrefs.GetString("CurrentPowerUp");
			if(pu != string.Empty && !PowerUp) {
				PowerUp = BowlingBall.AddComponent(pu);
			}
			BowlingBall.GetComponent<FollowMouse>().enabled = true;
			LevelControl.setState("Moving");
		} else if(state != "Moving" && state != "Aiming" && state != "Charging") {
			return;
		} else if(!Input.GetMouseButton(0)) {
			BowlingBall.GetComponent<FollowMouse>().enabled = false;
			if(state == "Charging") {
				ThrowBall(m);
			} else {
				LevelControl.setState("Hold");
			}
		} else if(state == "Moving" && m.y > SwipeStart.y + 10f) {
			BowlingBall.GetComponent<FollowMouse>().enabled = false;
			LevelControl.setState("Aiming");
		} else if(state == "Moving") {
			if(m.y <= SwipeStart.y) {
				SwipeTime = Time.realtimeSinceStartup;
			}
			SwipeStart = new Vector3(m.x, Mathf.Min(m.y, SwipeStart.y), 0f);
		} else if(state == "Aiming" && m.y >= SwipeStart.y + 40f) {
			AimSlope = (m.x - SwipeStart.x) / (m.y - SwipeStart.y);
			LevelControl.setState("Charging");
		}
	}
	
	void ThrowBall(Vector3 end) {
		Vector3 swipe = end - SwipeStart;
		Vector3 pos = BowlingBall.transform.position;
		PinController pins = LevelControl.PinSetup;
		Vector3 aim = new Vector3(pos.x - AimSlope * 40f * pins.PinSpacing, pos.y, pins.transform.position.z);
		float power = 0.008f * Mathf.Clamp(swipe.magnitude / Mathf.Max(Time.realtimeSinceStartup - SwipeTime, 0.02f) / Screen.height, 0.5f, 3f);
		float curve = Mathf.Clamp(2f * (swipe.x - AimSlope * swipe.y) / Mathf.Max(swipe.y, 40f), -1f, 1f);
		
		LevelControl.setState("Throw");
		BallCtrl.fireBall(power, (pos - aim).normalized);
		BallCtrl.spinBall(curve);
		CountStat("stTotalThrows");
		LevelControl.Message("StartRecording");
		LevelControl.Message("HideTut");
		LevelControl.Message("IncreaseCounter");
		if(PlayerPrefs.GetInt("FOLLOW_" + PlayerPrefs.GetInt("CurrentPlayer")) > 0) {
			TargetFollow(BowlingBall.transform);
		}
		LevelControl.setState("Rolling");
	}
	
	void Gutterball() {
		CountStat("stGutterballs");
	}
	
	//the current player's throws and gutter balls, for the stats page
	void CountStat(string stat) {
		string key = "User_" + PlayerPrefs.GetInt("CurrentPlayer") + stat;
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
	}
	
	public void TargetFollow(Transform target) {
		Camera.main.GetComponent<SmoothFollowLocked>().SetTarget(target);
	}
	
	public bool GetTargetFollowLocked() {
		return Camera.main.GetComponent<SmoothFollowLocked>().IsLockedOn();
	}
	
	//the CamStopPlane
	public void playerReachedPinArea(GameObject plane) {
		RecordingSet = true;
		Camera.main.GetComponent<SmoothFollowLocked>().StopFollow(true);
		LevelControl.CamReachedEnd();
	}
	
	public void ballReachedPinArea(GameObject plane) {
		LevelControl.determineScore();
	}
}
