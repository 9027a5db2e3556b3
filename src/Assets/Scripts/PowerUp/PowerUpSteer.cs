using UnityEngine;

/// <summary>
/// Inflating power-up: on input the ball grows to 1.3 times its size and mass, and it is restored
/// on destroy.
/// </summary>
public class PowerUpSteer : MonoBehaviour 
{
	private float EffectTime = -1f;
	
	private BallController BallCtrl;
	
	private bool isReady = false;
	private bool effectDone = false;
	private bool isTooLate = false;
	
	/// <summary>
	/// Only x sets the mass, e.g. mass 6 becomes 7.8; scale is component-wise, so (2,2,2) ends at
	/// (2.6,2.6,2.6).
	/// </summary>
	Vector3 NewScale = new Vector3(1.3f, 1.3f, 1.3f);
	/// <summary>
	/// Captured at Start so that OnDestroy and Replay can return to the uninflated state.
	/// </summary>
	Vector3 DefaultScale;
	float DefaultMass;
	
	private float StartTime;
	
	private Vector3 PrevParentScale;
	
	public Vector3 AttachOffset = new Vector3(-7f, 12, 10f);
	
	private Vector3 EndScale;
	private GameObject Attachment;
	
	void Start()
	{
		// Get a reference to the BallController script.
		BallCtrl = GetComponent<BallController>();
		// Log us in so we know this is attached now.
		Debug.Log("PowerUp Big Attached");
		
		Attachment = Instantiate(Resources.Load("Prefabs/Inflator"), transform.position, Quaternion.identity) as GameObject;
		
		// Store the default ball scale for later retaining.
		DefaultScale = gameObject.transform.localScale;
		DefaultMass = gameObject.rigidbody.mass;
		
		BallCtrl = GetComponent<BallController>();
		// The attachment takes all the ball's materials, else the controller's AttachmentMaterial,
		// else the ball's own material.
		if(BallCtrl.CopyMaterials == 1)
		{
			Attachment.renderer.materials = renderer.materials;
		}
		else if(BallCtrl.AttachmentMaterial)
		{
			Attachment.renderer.material = BallCtrl.AttachmentMaterial;
		}
		else
		{
			Attachment.renderer.material = renderer.material;
		}
		
		Attachment.transform.localEulerAngles = new Vector3(38f,0,25f);
	}
	
	public void Rolling()
	{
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
	
	public void MakeBig()
	{
		Attachment.SetActiveRecursively(false);
		
		// Make the ball grow larger.
		gameObject.rigidbody.mass = DefaultMass * NewScale.x;
		// Tween the sphere size.
		EndScale = Vector3.Scale(NewScale, DefaultScale);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", EndScale, "time", .5f,
		                                          "easetype", "spring",
		                                          "oncomplete", "ScaleUpdate",
		                                          "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// Trails scale by 1.3 times how far the ball has grown toward EndScale, so they reach 1.3 once
	/// it arrives.
	/// </summary>
	public void ScaleUpdate()
	{
		// Edit the trail sizes.
		gameObject.BroadcastMessage("ScaleParticles",
		                            NewScale.x * (gameObject.transform.localScale.x / EndScale.x),
		                            SendMessageOptions.DontRequireReceiver);
	}
	
	// Jump straight to the inflated size.
	public void FinishSlice()
	{
		EndScale = Vector3.Scale(NewScale, DefaultScale);
		Attachment.SetActiveRecursively(false);
		// A zero-time tween, so replays start already inflated.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", EndScale, "time", 0f,
		                                          "easetype", "spring",
		                                          "oncomplete", "ScaleUpdate",
		                                          "oncompletetarget", gameObject));
		// Edit the trail sizes.
		gameObject.BroadcastMessage("ScaleParticles",
		                            NewScale.x * (gameObject.transform.localScale.x / EndScale.x),
		                            SendMessageOptions.DontRequireReceiver);
	}
	
	// Every game frame...
	void Update()
	{
		if(!isReady || effectDone || isTooLate) {return;}
		
		if(Input.GetMouseButton(0))
		{
			EffectTime = Time.time;
			Explosion();
			DoEffect();
			effectDone = true;
		}
	}
	
	void LateUpdate()
	{
		Attachment.renderer.enabled = renderer.enabled;
		Attachment.transform.position =
			(transform.position + AttachOffset);
	}
	
	// When this bad boy dies...
	void OnDestroy ()
	{
		// Undoes the inflation so the ball leaves this power-up at its original size, mass and
		// trail scale.
		gameObject.transform.localScale = DefaultScale;
		gameObject.rigidbody.mass = DefaultMass;
		
		// Edit the trail sizes.
		gameObject.BroadcastMessage("ScaleParticles",
		                            1, 
		                            SendMessageOptions.DontRequireReceiver);
		gameObject.BroadcastMessage("ResetParticles",
		                            SendMessageOptions.DontRequireReceiver);
		
		if(Attachment) Destroy(Attachment);
	}
	
	// Use up the power-up.
	public void Explosion()
	{
		// Remove one from their total.
		int SteerCount = PlayerPrefs.GetInt("PowerUpSteer");
		PlayerPrefs.SetInt("PowerUpSteer", Mathf.Max(SteerCount - 1, 0));
		
		// Add one to the total # of PowerUps they used.
		int CurrentPlayer = PlayerPrefs.GetInt("CurrentPlayer");
		int CurrentPowerUpsUsed = PlayerPrefs.GetInt("User_" + CurrentPlayer + "stPowerUpsUsed");
		PlayerPrefs.SetInt("User_" + CurrentPlayer + "stPowerUpsUsed", CurrentPowerUpsUsed + 1);
	}
	
	// Inflate the bowling ball.
	public void DoEffect()
	{
		MakeBig();
	}
	
	// We need to know the time we started recording so the replay can time the effect.
	public void SetCurrentRecordingPos()
	{
		StartTime = Time.time;
	}
	
	// LevelController calls this before scenes start moving back.
	public void Replay()
	{
		TooLate();
		
		// MakeBig hid the inflator; it is shown again and the scale reset so the replay starts
		// uninflated.
		Attachment.SetActiveRecursively(true);
		
		gameObject.rigidbody.isKinematic = false;
		if(renderer) gameObject.renderer.enabled = true;
		
		gameObject.transform.localScale = DefaultScale;
		
		// The player never inflated this ball.
		if(EffectTime < 0f)
		{
			return;
		}
		
		// Same timing as the split: an effect before StartTime jumps straight to the end,
		// otherwise it is delayed by the gap.
		if(EffectTime < StartTime)
		{
			// The effect happened before the replay starts, so go straight to the inflated size.
			FinishSlice();
		}
		else
		{
			Invoke("DoEffect",EffectTime - StartTime);
		}
	}
}
