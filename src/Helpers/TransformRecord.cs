using UnityEngine;
using System.Collections.Generic;

public class TransformRecord : MonoBehaviour
{
	public bool RecordPosition = true;
	public bool RecordRotation = true;
	public bool RecordScale = false;
	public float Frequency = 0.1f; // how often (in seconds) a sample is taken
	public bool RecordOnStart = true; // when scene starts should record become active
	public bool IsLocal = false; // if the object is world or local space
	public bool DisablePhysics = true; // disables gravity and the rigidbody if replaying (good for object that are animted by movement)
	public bool DestroyCollider = true;
	public bool LoopReplay = true;
	
	private int ReplayStartIndex = 0;
	private List<Vector3> Positions = null;
	private List<Quaternion> Rotations = null;
	private List<Vector3> Scales = null;
	private bool IsRecording = false;
	private int ReplayIndex = 0;
	private bool Replaying = false;
	
	/// <summary>
	/// Lists must exist before Start or another component calls StartRecording; calling Init later
	/// drops all samples.
	/// </summary>
	void Awake()
	{
		Init();	
	}
	
	// Use this for initialization
	void Start ()
	{
		if (RecordOnStart)
		{
			StartRecording();
		}
	}
	
	public void Init()
	{
		Positions = new List<Vector3>();
		Rotations = new List<Quaternion>();
		Scales = new List<Vector3>();
	}
	
	public void Record()
	{
		// Each call reschedules itself every Frequency seconds; once IsRecording is false, the
		// pending call returns here and the chain ends.
		if (!IsRecording) return;
		
		// Every enabled list gets one entry per tick, so one index reaches the same sample in
		// each.
		if (RecordPosition)
		{
			//add the new position to the end of the list
			if (IsLocal)
				Positions.Add(gameObject.transform.localPosition);
			else
				Positions.Add(gameObject.transform.position);
		}
		
		// Rotation is always world space and scale always local, whatever IsLocal says.
		if (RecordRotation)
		{
			//add the new rotation to the end of the list
			Rotations.Add(gameObject.transform.rotation);
		}
		
		if (RecordScale)
		{
			//add the new scale to the end of the list
			Scales.Add(gameObject.transform.localScale);
		}
		
		//continue recording
		Invoke("Record",Frequency);
	}
	
	public void StartRecording()
	{
		// The guard and the cancel keep only one Record chain alive; a second would take two
		// samples per Frequency.
		if (IsRecording) return;
		//clear any outstanding records
		CancelInvoke("Record");
		IsRecording = true;
		//start recording
		Record();
	}
	
	public bool IsReplaying()
	{
		return Replaying;	
	}
	
	private void Replay()
	{
		// Replay reschedules itself every Frequency seconds, the recording interval, so playback
		// keeps the recorded speed; StopReplay ends the chain here.
		if (!Replaying) return;
		//when we get to the end of recording simply reset the index back to the start
		if (ReplayIndex > GetCurrentRecordingPosition())
		{
			// An index equal to the last sample still plays. Only past it does replay wrap to
			// ReplayStartIndex, or without LoopReplay stop rescheduling and leave the object on
			// the final sample.
			if (LoopReplay)
				ReplayIndex = ReplayStartIndex;
			else
				return;
		}
			
		if (Positions.Count > 0)
		{
			//move the object back to its recorded position
			if (IsLocal)
				gameObject.transform.localPosition = Positions[ReplayIndex];
			else
				gameObject.transform.position = Positions[ReplayIndex];
		}
			
		if (Rotations.Count > 0)
		{
			//set the object back to its recorded rotation
			gameObject.transform.rotation = Rotations[ReplayIndex];
		}
		
		if (Scales.Count > 0)
		{
			//set the object back to its recorded scale
			gameObject.transform.localScale = Scales[ReplayIndex];
		}
		
		//increment the index so we play the next sample in the list.
		ReplayIndex++;
		//keep the replay on a loop (Frequency receives what the recording is set to for correct playback speed)
		Invoke("Replay",Frequency);
	}
	
	public void StopReplay()
	{
		Replaying = false;
	}
	
	public void StopRecording()
	{
		IsRecording = false;
	}
	
	public int GetCurrentRecordingPosition()
	{
		// Last valid sample index; empty lists also give 0, the same as a single sample.
		if (Positions.Count > 0)
		{
			return Positions.Count-1;	
		}
		else if (Rotations.Count > 0)
		{
			return Rotations.Count-1;	
		}
		else if (Scales.Count > 0)
		{
			return Scales.Count-1;	
		}
		
		return 0;
	}
	
	public void PinsResetFrame(){
		ClearRecording();
	}
	
	public void ClearRecording()
	{
		//cancel invokable methods
		CancelInvoke("Record");
		CancelInvoke("Replay");
		//stop both replay and record
		StopRecording();
		StopReplay();
		//clear the value stores
		Positions.Clear();
		Rotations.Clear();
		Scales.Clear();
	}
	
	public void ReplayRecordingFromIndex(int pos)
	{
		ReplayStartIndex = pos;
		//cancel any outstanding replays
		CancelInvoke("Replay");
		
		// Kinematic and without collisions, the rigidbody cannot pull the object off the replayed
		// transforms; these settings are not restored afterwards.
		if (DisablePhysics && GetComponent<Rigidbody>() != null)
		{
			GetComponent<Rigidbody>().rigidbody.useGravity = false;//disable gravity
			GetComponent<Rigidbody>().rigidbody.isKinematic = true;//stop it from being affected by collisions
			GetComponent<Rigidbody>().rigidbody.detectCollisions = false;//turn off collision detection	
		}
		
		ReplayIndex = ReplayStartIndex;//set replay back to the first sample
		Replaying = true;
		CancelInvoke("Replay");
		Replay();//kick off replay
	}
	
	public void ReplayRecordingFrom(float pos)
	{
		// pos is a fraction of the recording: 11 samples and pos 0.5 give floor(10 × 0.5) = 5.
		// With no samples the previous start index is kept.
		if (Positions.Count > 0)
		{
			ReplayStartIndex = Mathf.FloorToInt((Positions.Count-1) * pos);
		}
		else if (Rotations.Count > 0)
		{
			ReplayStartIndex = Mathf.FloorToInt((Rotations.Count-1) * pos);
		}
		else if (Scales.Count > 0)
		{
			ReplayStartIndex = Mathf.FloorToInt((Scales.Count-1) * pos);
		}	
		
		ReplayRecordingFromIndex(ReplayStartIndex);
	}
	
	public void ReplayRecording()
	{
		ReplayRecordingFromIndex(0);
	}
}
