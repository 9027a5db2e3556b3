/*
 * Plays a named animation clip or the object's own audio in response to a string message, and
 * ignores the call while something is already playing unless ForcePlay is set. Sounds start or
 * stop only when the name matches the GameObject, and an empty name stops any object.
 */
using UnityEngine;

public class playState : MonoBehaviour {

	public bool ForcePlay;

	public void Play(string state){
		if (!animation){ return; }
		
		if (!animation.isPlaying || ForcePlay){
			if(animation[state] != null){
				Debug.Log(gameObject.name + " Play State: " + state);
				animation.Play(state);
			}
		}
	}
	
	public void PlaySound(string soundName)
	{
		if( !audio ){ return; }
		
		if (name == soundName){
			if (!audio.isPlaying || ForcePlay){
				audio.Play();
			}
		}
	}
	
	public void StopSound(string soundName)
	{
		if( !audio ){ return; }
		
		if (name == soundName || soundName == string.Empty){ 
			if(audio.isPlaying){
				audio.Stop();
			}
		}
	}
}
