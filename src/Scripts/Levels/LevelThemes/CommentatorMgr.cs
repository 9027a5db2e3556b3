/*
 * Creates one GameObject with a Commentator and an AudioSource for each name in CommentatorsRef,
 * then answers each bowling event by chaining their lines. Each event method sets the category and
 * restarts at the first commentator. StartPlaying then plays one commentator's clip and invokes
 * itself again after that clip's length to play the next. Nothing plays before Init or while the
 * COMM preference is 0.
 */
using UnityEngine;

public class CommentatorMgr : MonoBehaviour {
	public string[] CommentatorsRef;

	private Commentator[] Commentators;
	private int CurComm;
	private float CurLength;
	private string CurState = string.Empty;
	
	/// <summary>
	/// Each created object's name becomes the Commentator's name, so every CommentatorsRef entry
	/// must match a folder under Audio/COMMENTATORS.
	/// </summary>
	public void Init() {
		//init prefabs
		Commentators = new Commentator[CommentatorsRef.Length];
		
		for(int i = 0; i < CommentatorsRef.Length; i++) {
			GameObject g = new GameObject(CommentatorsRef[i]);
			g.AddComponent<Commentator>();
			g.AddComponent<AudioSource>();
			Commentators[i] = g.GetComponent<Commentator>();
			Commentators[i].Init();
		}
	}
	
	public void StrikeAudio() {
		Debug.Log("Play Strike Commentator Sounds. ");
		CurComm = 0;
		CurState = "STRIKE";
		StartPlaying();
	}
	
	public void SpareAudio() {
		Debug.Log("Play Spare Commentator Sounds. ");
		CurComm = 0;
		CurState = "SPARE";
		StartPlaying();
	}

	public void Intro() {
		Debug.Log("Play Intro Commentator Sounds. ");
		CurComm = 0;
		CurState = "INTRO";
		StartPlaying();
	}
	
	public void Gutterball() {
		CurComm = 0;
		CurState = "GUTTERBALL";
		StartPlaying();
	}
	public void Double() {
		CurComm = 0;
		CurState = "DOUBLE";
		StartPlaying();
	}
	public void Turkey() {
		CurComm = 0;
		CurState = "TURKEY";
		StartPlaying();
	}
	public void ENDGOOD() {
		CurComm = 0;
		CurState = "ENDGOOD";
		StartPlaying();
	}
	public void ENDGREAT() {
		CurComm = 0;
		CurState = "ENDGREAT";
		StartPlaying();
	}
	public void ENDOK() {
		CurComm = 0;
		CurState = "ENDOK";
		StartPlaying();
	}
	public void ENDBAD() {
		CurComm = 0;
		CurState = "ENDBAD";
		StartPlaying();
	}
	public void Miss() {
		CurComm = 0;
		CurState = "MISS";
		StartPlaying();
	}
	public void Most() {
		CurComm = 0;
		CurState = "MOST";
		StartPlaying();
	}
	public void One() {
		CurComm = 0;
		CurState = "ONE";
		StartPlaying();
	}
	public void Few() {
		CurComm = 0;
		CurState = "FEW";
		StartPlaying();
	}
	public void SPLIT() {
		CurComm = 0;
		CurState = "SPLIT";
		StartPlaying();
	}
	public void SPLIT710() {
		CurComm = 0;
		CurState = "SPLIT710";
		StartPlaying();
	}
	public void SPLITPICKUP() {
		CurComm = 0;
		CurState = "SPLITPICKUP";
		StartPlaying();
	}
	
	public void StartPlaying() {
		//Playing an intro commentator on the results screen causes the game
		//to never load. This check stops the intro commentator from being
		//played on the results screen
		if(Commentators == null) {
			return;
		}
		
		//Check for toggle
		if(PlayerPrefs.GetInt("COMM") == 0) {
			return;
		}
		
		//A new event cancels the sequence still pending
		CancelInvoke("StartPlaying");
		
		// For example, with two commentators and a first clip of 2.5 s, the second speaks 2.5 s
		// later. A commentator with no clip returns 0, so the next is scheduled with no delay.
		// After the last one, nothing is rescheduled.
		if(CurComm < Commentators.Length) {
			CurLength = Commentators[CurComm].PlayAudio(CurState);
			CurComm ++;
			Invoke("StartPlaying", CurLength);
		}
	}
}
