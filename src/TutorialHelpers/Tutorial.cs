/*
 * Shows a looping video tip for the current tip number from LevelControl and hides it again.
 * PlayTutorial runs only while the tutorial setting is on. Each Play*Tut method picks the movie
 * through ActivateTut and starts the ShowTut coroutine, which fades the box in. IsRunning marks
 * that a tip has been shown; once it is set, later PlayTutorial calls re-show the tip after four
 * seconds, and only while the level is in "Hold". Disable and Pause stop every movie, move the box
 * far down and deactivate it, while IncreaseCounter clears IsRunning and advances the tip counter.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
	public LevelController LevelControl;
	public bool IsRunning;
	public GameObject Hand;
	public SpriteText TutText;
	public GameObject YouTubeBtn;
	public GameObject PowerBtn;
	
	public GameObject VideoBoxBase;
	public GameObject VideoBox;
	public GameObject VideoTexture;
	
	public string[] YoutubeLinks;
	
	public Vector3 DefaultPos;
	
	public MovieTexture[] TextureFiles;
	
	void Awake(){
		// Captures the starting position before Disable moves the box to y = -10000, so ShowTut
		// can restore it.
		DefaultPos = VideoBox.transform.localPosition;//initial location
		Disable();
		// Destroys Hand, the TutText component and YouTubeBtn at load, so they are gone for the
		// rest of the scene.
		Destroy(Hand);
		Destroy(TutText);
		Destroy(YouTubeBtn);
		VideoBox.SetActiveRecursively(false);
	}
	
	public void PlayTutorial(){
		Debug.Log("PlayTutorial " + IsRunning);
		// With TUTORIAL at 0, or no key, the box is made transparent and disabled.
		if(PlayerPrefs.GetInt("TUTORIAL") == 0){
			DisableTut();
			return;
		}
		
		if(IsRunning){
			StartCoroutine(ShowTut());
			return;
		}//don't continue execute the later codes
		
		
		// Tip numbers 1 to 6 map to the six Play methods, which all do the same thing and differ
		// only in the movie TipNum selects; any other number shows nothing.
		int TipNum = LevelControl.GetTipNumber();
		if(TipNum == 1){
			PlayThrowTut();
		}else if(TipNum == 2){
			PlayPositionTut();
		}else if(TipNum == 3){
			PlayAimTut();
		}else if(TipNum == 4){
			PlaySpinTut();
		}else if(TipNum == 5){
			PlayAimSpinTut();
		}else if(TipNum == 6){
			PlayPowerTut();
		}
		
	}
	
	public void IncreaseCounter(){
		IsRunning = false;
		// The counter also advances with the tutorial off, provided the tip number is still 0.
		if(PlayerPrefs.GetInt("TUTORIAL") != 0 || LevelControl.GetTipNumber() == 0){
			LevelControl.IncreaseTipCounter();
		}
		
	}
	
	public void OpenYoutubeVideo(){
		int TipNum = LevelControl.GetTipNumber();
		Debug.Log("YoutubeVideo: " + TipNum);
	}
	
	public void PlayThrowTut(){
		ActivateTut();
		StartCoroutine(ShowTut());
	}
	
	public void PlayPositionTut(){
		ActivateTut();
		StartCoroutine(ShowTut());
	}
	
	public void PlayAimTut(){
		ActivateTut();
		StartCoroutine(ShowTut());
	}
	
	public void PlaySpinTut(){
		ActivateTut();
		StartCoroutine(ShowTut());
	}
	
	public void PlayPowerTut(){
		ActivateTut();
		StartCoroutine(ShowTut());
	}
	
	public void PlayAimSpinTut(){
		ActivateTut();
		StartCoroutine(ShowTut());
	}
	
	public void PlayAimSpinTutHelper1(){
	}
	
	public void PlayAimSpinTutHelper2(){
	}
	
	public void ActivateTut(){
		VideoBox.SetActiveRecursively(true);
		int TipNum = LevelControl.GetTipNumber();
		// Stops every movie so only one plays. TipNum is 1-based, so tip 3 shows TextureFiles[2],
		// and it must lie between 1 and TextureFiles.Length.
		for (int i = 0; i < TextureFiles.Length; i++)
		{
			TextureFiles[i].Stop();
		}
		VideoTexture.renderer.material.mainTexture = TextureFiles[TipNum-1];
		TextureFiles[TipNum-1].loop = true;			
		TextureFiles[TipNum-1].Play();
	}
	
	IEnumerator ShowTut(){
		VideoBox.SetActiveRecursively(true);
		
		//default to hide from frame reset fading
		Color clr = VideoTexture.renderer.material.color;
		clr.a = 0;
		VideoTexture.renderer.material.color = clr;
		
		clr = VideoBoxBase.renderer.material.color;
		clr.a = 0;
		VideoBoxBase.renderer.material.color = clr;
		
		VideoBox.transform.localPosition = DefaultPos;//reset to default position
		
		
		int TipNum = LevelControl.GetTipNumber();
		TextureFiles[TipNum-1].Play();
		// On a repeat showing it waits 4 s and fades in only if the level is still in "Hold"; on
		// the first showing it fades in over 0.5 s at once.
		if(IsRunning == true){
			yield return new WaitForSeconds(4.0f);
			//only display while in the Hold state, otherwise ignor the fade(task done)s
			if(LevelControl.getState() == "Hold"){
				iTween.FadeTo(VideoBox, iTween.Hash("alpha", 1,"time", 1f, "includechildren", true, "ignoretimescale", true));
			}
		}else{
			iTween.FadeTo(VideoBox, iTween.Hash("alpha", 1,"time", 0.5f, "includechildren", true, "ignoretimescale", true));
		}
		
		// Set after the first showing, so the next PlayTutorial takes the repeat path.
		IsRunning = true;
	}
	
	public void Pause(){//turn off the display but leave the tip status as auto display	
		for (int i = 0; i < TextureFiles.Length; i++)
		{
			TextureFiles[i].Stop();
		}
		// IsRunning is kept, so UnPause → PlayTutorial takes the repeat path; Disable clears it
		// instead.
		VideoBox.transform.localPosition = VectorExt.SetAxis(VideoBox.transform.localPosition, "y", -10000f);
		iTween.Stop(VideoBox);
		VideoBox.SetActiveRecursively(false);
	}
	
	public void UnPause(){//reset the display but leave the tip status as is
		//default to hide from frame reset fading
		Color clr = VideoTexture.renderer.material.color;
		clr.a = 0;
		VideoTexture.renderer.material.color = clr;
		
		clr = VideoBoxBase.renderer.material.color;
		clr.a = 0;
		VideoBoxBase.renderer.material.color = clr;
		
		PlayTutorial();
	}
	
	/// <summary>
	/// Only fades to alpha 0 over 0.25 s; the box stays active and IsRunning is unchanged.
	/// </summary>
	public void HideTut(){//smooth fade out
		for (int i = 0; i < TextureFiles.Length; i++)
		{
			TextureFiles[i].Stop();
		}
			iTween.FadeTo(VideoBox, iTween.Hash("alpha", 0, "time", 0.25f, "includechildren", true, 
				              "ignoretimescale", true));
	}
	
	public void DisableTut(){
		//default to hide from frame reset fading
		Color clr = VideoTexture.renderer.material.color;
		clr.a = 0;
		VideoTexture.renderer.material.color = clr;
		
		
		clr = VideoBoxBase.renderer.material.color;
		clr.a = 0;
		VideoBoxBase.renderer.material.color = clr;
		
		Disable();
	}
	
	
	public void Disable(){
		IsRunning = false;
		for (int i = 0; i < TextureFiles.Length; i++)
		{
			TextureFiles[i].Stop();
		}
		VideoBox.transform.localPosition = VectorExt.SetAxis(VideoBox.transform.localPosition, "y", -10000f);
		iTween.Stop(VideoBox);
		VideoBox.SetActiveRecursively(false);
	}
}
