/*
 * Scales and toggles the particle and trail components on this object relative to default values
 * captured from them. Awake and Start look up any unassigned components and record their sizes,
 * speeds, widths and trail time. ScaleParticleEmitter multiplies those defaults by a factor, so
 * repeated calls replace each other rather than compound. Start and ScaleParticleEmitter both
 * freeze the ParticleScale animation clip at a time derived from the object's x scale.
 * ParticlesTurnOff hides and stops the components, then schedules ParticlesTurnOn after TurnBackOn
 * seconds to restore them.
 */
using UnityEngine;

public class ParticleScaler : MonoBehaviour {
	
	public float TurnBackOn = 0.5f;
	public bool ScaleMesh = false;
	public ParticleSystem SystemEmitter;
	public ParticleEmitter MeshEmitter;
	public TrailRenderer TrailEmitter;
	public TimedTrailRenderer TimedTrailEmitter;
	
	/// <summary>
	/// Trail lifetime that ParticlesTurnOn restores after ParticlesTurnOff sets it to zero.
	/// </summary>
	private float DefaultTrailTime;
	
	/// <summary>
	/// Baselines captured from the components; scaling multiplies these, never the current values.
	/// </summary>
	private Vector3 DefMeshScale;
	private float DefMinSize;
	private float DefMaxSize;
	private float DefAngularVelocity;
	private Vector3 DefWorldVelocity;
	private Vector3 DefLocalVelocity;
	private float DefStartWidth;
	private float DefEndWidth;
	public bool UpdateScale = false;
	
	private PositionConstraint PosConstraint;
	
	private float DefStartSize;
	private float DefStartSpeed;
	private Vector3 DefaultTrailScale;
	
	private float TimedTrailTime;
	public void DisableMeshScaling() {
		ScaleMesh = false;
	}
	
	// Use this for initialization
	void Awake () {
		
		// The fallback lookups run only for fields not already assigned in the Inspector.
		if (!MeshEmitter)
		{
			MeshEmitter = GetComponent<ParticleEmitter>();
		}
		
		if (!TrailEmitter)
		{
			TrailEmitter = GetComponent<TrailRenderer>();
		}
		
		if (!TimedTrailEmitter)
		{
			TimedTrailEmitter = GetComponent<TimedTrailRenderer>();
		}
		
		if (!SystemEmitter)
		{
			SystemEmitter = GetComponent<ParticleSystem>();
		}
		
		if (!PosConstraint)
		{
			PosConstraint = GetComponent<PositionConstraint>();
		}
		
		// DefMeshScale is recorded only while ScaleMesh is true, so mesh scaling in
		// ScaleParticleEmitter relies on it having been on at Awake or Start.
		if (ScaleMesh)
		{
			DefMeshScale = transform.localScale;
		}
		
		if (MeshEmitter)
		{
			DefMinSize = MeshEmitter.minSize;
			DefMaxSize = MeshEmitter.maxSize;
			DefAngularVelocity = MeshEmitter.angularVelocity;
			DefWorldVelocity = MeshEmitter.worldVelocity;
			DefLocalVelocity = MeshEmitter.localVelocity;
		}
		
		if (TrailEmitter)
		{
			DefStartWidth = TrailEmitter.startWidth;
			DefEndWidth = TrailEmitter.endWidth;
			DefaultTrailTime = TrailEmitter.time;
		}
		
		if (SystemEmitter)
		{
			DefStartSize = SystemEmitter.startSize;
			DefStartSpeed = SystemEmitter.startSpeed;
		}
		
	}
	
	// Use this for initialization
	void Start () {
		
		// Start repeats Awake's lookups and captures, so values changed on the components between
		// Awake and Start become the new defaults.
		if (!MeshEmitter)
		{
			MeshEmitter = GetComponent<ParticleEmitter>();
		}
		
		if (!TrailEmitter)
		{
			TrailEmitter = GetComponent<TrailRenderer>();
		}
		
		if (!TimedTrailEmitter)
		{
			TimedTrailEmitter = GetComponent<TimedTrailRenderer>();
		}
		
		if (!SystemEmitter)
		{
			SystemEmitter = GetComponent<ParticleSystem>();
		}
		
		if (!PosConstraint)
		{
			PosConstraint = GetComponent<PositionConstraint>();
		}
		
		if (ScaleMesh)
		{
			DefMeshScale = transform.localScale;
		}
		
		if (MeshEmitter)
		{
			DefMinSize = MeshEmitter.minSize;
			DefMaxSize = MeshEmitter.maxSize;
			DefAngularVelocity = MeshEmitter.angularVelocity;
			DefWorldVelocity = MeshEmitter.worldVelocity;
			DefLocalVelocity = MeshEmitter.localVelocity;
		}
		
		if (TrailEmitter)
		{
			DefStartWidth = TrailEmitter.startWidth;
			DefEndWidth = TrailEmitter.endWidth;
			DefaultTrailTime = TrailEmitter.time;
		}
		
		if (SystemEmitter)
		{
			DefStartSize = SystemEmitter.startSize;
			DefStartSpeed = SystemEmitter.startSpeed;
		}
		
		if (SystemEmitter)
		{
			// A factor of 1 writes the defaults back unchanged.
			float Width = 1.0f;
			
			SystemEmitter.startSize = DefStartSize * Width;
			SystemEmitter.startSpeed = DefStartSpeed * Width;
			
			float DefaultScale = 1.0f;
			
			if (PosConstraint)
			{
				DefaultScale = PosConstraint.DefaultScale;
			}
			
			// Speed 0 freezes the ParticleScale clip, and its time picks the frame shown:
			// localScale.x 2 with DefaultScale 1 gives 2 × 0.5 × 1 = 1.0 second.
			gameObject.animation.Play();
			gameObject.animation["ParticleScale"].speed = 0;
			gameObject.animation["ParticleScale"].time = (transform.localScale.x * 0.5f) * DefaultScale;
			
		}
	}
	
	/// <summary>
	/// Example: DefStartSize 0.4 with scale 2 gives 0.8; calling again with 2 still gives 0.8,
	/// because the stored default is reused.
	/// </summary>
	public void ScaleParticleEmitter(float scale) {
		
		if (!MeshEmitter)
		{
			MeshEmitter = GetComponent<ParticleEmitter>();
			// Defaults are captured here only when the component was not found by an earlier
			// lookup.
			if (MeshEmitter)
			{
				DefMinSize = MeshEmitter.minSize;
				DefMaxSize = MeshEmitter.maxSize;
				DefAngularVelocity = MeshEmitter.angularVelocity;
				DefWorldVelocity = MeshEmitter.worldVelocity;
				DefLocalVelocity = MeshEmitter.localVelocity;
			}
		}
		
		if (!SystemEmitter)
		{
			SystemEmitter = GetComponent<ParticleSystem>();
			if (SystemEmitter)
			{
				DefStartSize = SystemEmitter.startSize;
				DefStartSpeed = SystemEmitter.startSpeed;
			}
		}
		if (!PosConstraint)
		{
			PosConstraint = GetComponent<PositionConstraint>();
		}

		if (SystemEmitter)
		{
			SystemEmitter.startSize = DefStartSize * scale;
			SystemEmitter.startSpeed = DefStartSpeed * scale;
			
			float DefaultScale = 1.0f;
			
			if (PosConstraint)
			{
				DefaultScale = PosConstraint.DefaultScale;
			}
			
			// The animation frame follows the transform's x scale, not the scale argument.
			gameObject.animation.Play();
			gameObject.animation["ParticleScale"].speed = 0;
			gameObject.animation["ParticleScale"].time = (transform.localScale.x * 0.5f) * DefaultScale;
		}

		if (ScaleMesh)
		{
			transform.localScale = DefMeshScale * scale;
		}
		
		if (MeshEmitter)
		{
			MeshEmitter.minSize = DefMinSize * scale;
			MeshEmitter.maxSize = DefMaxSize * scale;
			MeshEmitter.angularVelocity = DefAngularVelocity * scale;
			MeshEmitter.worldVelocity = DefWorldVelocity * scale;
			MeshEmitter.localVelocity = DefLocalVelocity * scale;
		}
		
		// DefaultTrailTime is not captured on this late lookup, so it keeps whatever value it
		// already had.
		if (!TrailEmitter)
		{
			TrailEmitter = GetComponent<TrailRenderer>();
			if (TrailEmitter)
			{
				DefStartWidth = TrailEmitter.startWidth;
				DefEndWidth = TrailEmitter.endWidth;
			}
		}
		
		if (TrailEmitter)
		{
			TrailEmitter.startWidth = DefStartWidth * scale;
			TrailEmitter.endWidth = DefEndWidth * scale;
		}
	}
	
	public void ParticlesTurnOff() {
		
		if (!TimedTrailEmitter)
		{
			TimedTrailEmitter = GetComponent<TimedTrailRenderer>();
		}
	
		if (!MeshEmitter)
		{
			MeshEmitter = GetComponent<ParticleEmitter>();
		}
		
		if (!TrailEmitter)
		{
			TrailEmitter = GetComponent<TrailRenderer>();
		}
		
		if (TrailEmitter)
		{
			// A trail time of zero makes the trail drop its existing points while it is hidden.
			TrailEmitter.time = 0;
			TrailEmitter.renderer.enabled = false;	
		}
		
		if (TimedTrailEmitter)
		{
			TimedTrailEmitter.enabled = false;	
		}
		
		if (SystemEmitter)
		{
			SystemEmitter.enableEmission = false;	
		}
		
		if (MeshEmitter)
		{
			MeshEmitter.emit = false;	
		}
		
		// With the default TurnBackOn of 0.5, the components return half a second later; each call
		// queues its own ParticlesTurnOn.
		Invoke("ParticlesTurnOn", TurnBackOn);
	}
	
	/// <summary>
	/// A reset is a turn-off followed by the delayed turn-on.
	/// </summary>
	public void ResetParticles() {
		ParticlesTurnOff();
	}
	
	/// <summary>
	/// Uses only the components found by earlier lookups and does no lookups itself.
	/// </summary>
	public void ParticlesTurnOn() {
		
		if (TrailEmitter)
		{
			TrailEmitter.time = DefaultTrailTime;
			TrailEmitter.renderer.enabled = true;	
		}
		
		if (MeshEmitter)
		{
			MeshEmitter.emit = true;	
		}
		
		if (TimedTrailEmitter)
		{
			TimedTrailEmitter.enabled = true;
			TimedTrailEmitter.Reset();
		}
		
		if (SystemEmitter)
		{
			SystemEmitter.enableEmission = true;	
		}
	}
}
