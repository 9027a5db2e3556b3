/*
 * Drives this object's animation and audio: Play starts a named animation state when none is
 * playing, and entering a trigger plays a random clip from sounds if an audio source exists with
 * nonzero volume.
 */
using UnityEngine;

public class TriggerState : MonoBehaviour {
	
	public AudioClip[] sounds;
	
	public void Play(string state){
		if (animation && !animation.isPlaying && state != string.Empty && animation[state] != null){
			animation.Play(state);
		}
	}	
	
	private void PlaySound(string soundName)
	{
		if( !audio || audio.volume == 0f){ return; }
		
		if (name == soundName && !audio.isPlaying){ 
			Debug.Log("play " + soundName);
			audio.Play();
		}
	}

	private void PlayRandomSound(string soundName){
		if( !audio || name != soundName || audio.volume == 0f){ return; }
		
		// Integer Random.Range excludes its upper bound, so choice runs from 0 to sounds.Length-1.
		int choice = Random.Range(0, sounds.Length);
		audio.clip = sounds[choice];
		audio.Play();
	}

	private void StopSound(string soundName)
	{
		if( !audio || audio.volume == 0f){ return; }
		
		// An empty soundName stops the audio whatever this object's name is.
		if (name == soundName || soundName == string.Empty){ 
			if(audio.isPlaying){
				audio.Stop();
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if( !audio || audio.volume == 0f){ return; }
		
		PlayRandomSound(name);
	}
}
