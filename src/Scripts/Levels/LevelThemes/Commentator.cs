/*
 * Holds one commentator's voice clips, loaded from Resources under Audio/COMMENTATORS/<GameObject
 * name>/<category>, with one list per event category. Init must run before PlayAudio, since the
 * lists start empty. PlayAudio picks a random clip from a category, plays it on the attached
 * AudioSource and removes it, so clips don't repeat until the list empties and is reloaded. It
 * returns the clip's length, which lets a caller wait for the line to finish.
 */
using UnityEngine;
using System.Collections.Generic;

public class Commentator : MonoBehaviour {

	public string CommentatorName;

	/**********************
	 * AUDIO CLIPS
	 **********************/

	private List<AudioClip> INTRO = new List<AudioClip>();
	private List<AudioClip> STRIKE = new List<AudioClip>();
	private List<AudioClip> SPARE = new List<AudioClip>();
	private List<AudioClip> GUTTERBALL = new List<AudioClip>();
	private List<AudioClip> DOUBLE = new List<AudioClip>();
	private List<AudioClip> TURKEY = new List<AudioClip>();
	private List<AudioClip> ENDGREAT = new List<AudioClip>();
	private List<AudioClip> ENDGOOD = new List<AudioClip>();
	private List<AudioClip> ENDOK = new List<AudioClip>();
	private List<AudioClip> ENDBAD = new List<AudioClip>();
	private List<AudioClip> MISS = new List<AudioClip>();
	private List<AudioClip> MOST = new List<AudioClip>();
	private List<AudioClip> ONE = new List<AudioClip>();
	private List<AudioClip> FEW = new List<AudioClip>();
	private List<AudioClip> SPLIT = new List<AudioClip>();
	private List<AudioClip> SPLIT710 = new List<AudioClip>();
	private List<AudioClip> SPLITPICKUP = new List<AudioClip>();

	public void Init() {
		CommentatorName = gameObject.name;
		Debug.Log("Load " + CommentatorName + " AudioClips.");
		
		LoadAll();
	}
	
	private void LoadAll() {
		LoadAudioClips("INTRO");
		LoadAudioClips("STRIKE");
		LoadAudioClips("SPARE");
		LoadAudioClips("GUTTERBALL");
		LoadAudioClips("DOUBLE");
		LoadAudioClips("TURKEY");
		LoadAudioClips("ENDGREAT");
		LoadAudioClips("ENDGOOD");
		LoadAudioClips("ENDOK");
		LoadAudioClips("ENDBAD");
		LoadAudioClips("MISS");
		LoadAudioClips("MOST");
		LoadAudioClips("ONE");
		LoadAudioClips("FEW");
		LoadAudioClips("SPLIT");
		LoadAudioClips("SPLIT710");
		LoadAudioClips("SPLITPICKUP");
	}
	
	/// <summary>
	/// Clips are appended, never cleared, so calling Init twice doubles every list. The folder
	/// string must match one of the uppercase names exactly, or nothing is stored.
	/// </summary>
	private void LoadAudioClips(string folder) {
		Object[] tempArr = Resources.LoadAll("Audio/COMMENTATORS/" + CommentatorName + "/" + folder, typeof(AudioClip));
	
		if(tempArr == null) {
			Debug.Log("arr is FD UP for " + folder);
			return;
		}
		
		for(int i = 0; i < tempArr.Length; i++) {
			if(folder == "INTRO") {
				INTRO.Add(tempArr[i] as AudioClip);
			} else if(folder == "STRIKE") {
				STRIKE.Add(tempArr[i] as AudioClip);	
			} else if(folder == "SPARE") {
				SPARE.Add(tempArr[i] as AudioClip);	
			} else if(folder == "GUTTERBALL") {
				GUTTERBALL.Add(tempArr[i] as AudioClip);	
			} else if(folder == "DOUBLE") {
				DOUBLE.Add(tempArr[i] as AudioClip);	
			} else if(folder == "TURKEY") {
				TURKEY.Add(tempArr[i] as AudioClip);	
			} else if(folder == "ENDGREAT") {
				ENDGREAT.Add(tempArr[i] as AudioClip);	
			} else if(folder == "ENDGOOD") {
				ENDGOOD.Add(tempArr[i] as AudioClip);	
			} else if(folder == "ENDOK") {
				ENDOK.Add(tempArr[i] as AudioClip);	
			} else if(folder == "ENDBAD") {
				ENDBAD.Add(tempArr[i] as AudioClip);	
			} else if(folder == "MISS") {
				MISS.Add(tempArr[i] as AudioClip);	
			} else if(folder == "MOST") {
				MOST.Add(tempArr[i] as AudioClip);	
			} else if(folder == "ONE") {
				ONE.Add(tempArr[i] as AudioClip);	
			} else if(folder == "FEW") {
				FEW.Add(tempArr[i] as AudioClip);	
			} else if(folder == "SPLIT") {
				SPLIT.Add(tempArr[i] as AudioClip);	
			} else if(folder == "SPLIT710") {
				SPLIT710.Add(tempArr[i] as AudioClip);	
			} else if(folder == "SPLITPICKUP") {
				SPLITPICKUP.Add(tempArr[i] as AudioClip);	
			}
		}
	}
	
	/// <summary>
	/// Accepts only the all-uppercase or all-lowercase category name, and returns null for any
	/// other spelling.
	/// </summary>
	private List<AudioClip> GetArray(string folder) {
		if(folder == "INTRO" || folder == "intro") {
			return INTRO;
		} else if(folder == "STRIKE" || folder == "strike") {
			return STRIKE;	
		} else if(folder == "SPARE" || folder == "spare") {
			return SPARE;	
		} else if(folder == "GUTTERBALL" || folder == "gutterball") {
			return GUTTERBALL;	
		} else if(folder == "DOUBLE" || folder == "double") {
			return DOUBLE;
		} else if(folder == "TURKEY" || folder == "turkey") {
			return TURKEY;
		} else if(folder == "ENDGREAT" || folder == "endgreat") {
			return ENDGREAT;
		} else if(folder == "ENDGOOD" || folder == "endgood") {
			return ENDGOOD;	
		} else if(folder == "ENDOK" || folder == "endok") {
			return ENDOK;	
		} else if(folder == "ENDBAD" || folder == "endbad") {
			return ENDBAD;	
		} else if(folder == "MISS" || folder == "miss") {
			return MISS;	
		} else if(folder == "MOST" || folder == "most") {
			return MOST;	
		} else if(folder == "ONE" || folder == "one") {
			return ONE;	
		} else if(folder == "FEW" || folder == "few") {
			return FEW;	
		} else if(folder == "SPLIT" || folder == "split") {
			return SPLIT;	
		} else if(folder == "SPLIT710" || folder == "split710") {
			return SPLIT710;	
		} else if(folder == "SPLITPICKUP" || folder == "splitpickup") {
			return SPLITPICKUP;	
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the played clip's length in seconds, or 0 when nothing was played.
	/// </summary>
	public float PlayAudio(string s) {
		List<AudioClip> ClipArray = GetArray(s);
		
		//Play a random AudioClip
		int rand = Random.Range(0, ClipArray.Count);

		// On an empty list Random.Range(0, 0) yields 0, which meets the first test, so this
		// returns 0 without indexing.
		if(rand >= ClipArray.Count || ClipArray.Count == 0) {
			return 0;
		}
		
		AudioClip clip = ClipArray[rand];
		// A slot whose load did not cast to AudioClip holds null; in that case the first clip is
		// used instead, and the random slot is still the one removed.
		if(!clip) {
			clip = ClipArray[0];
		}
		
		if(clip) {
			Debug.Log("PlayAudio " + s);
			audio.PlayOneShot(clip);
		
			ClipArray.RemoveAt(rand);
			
			//reload
			if(ClipArray.Count == 0) {
				// ToUpper lets a lowercase request refill the right list, because LoadAudioClips
				// matches only uppercase names.
				LoadAudioClips(s.ToUpper());
			}
			
			return clip.length;
		}
		
		return 0;
	}
}
