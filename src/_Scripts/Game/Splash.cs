/*
 * Fades SplashObj in from InitColor over FadeTime, waits Delay seconds, then fades it to
 * FadeToColor. The chain runs through iTween oncomplete callbacks and Invoke, and Remove destroys
 * the object when DestroyOnFinish is set.
 */
using UnityEngine;

public class Splash : MonoBehaviour
{
	public float FadeTime = 1f;
	public float Delay = 2f;
	public string EaseType = "Linear";
	public Color InitColor;
	public Color FadeToColor;
	
	public GameObject SplashObj;
	public bool DestroyOnFinish;
	bool FadingOut;
	
	void Awake(){
		FadingOut = false;
		
		iTween.ColorFrom(SplashObj, iTween.Hash("color", InitColor, "time", FadeTime, "easetype", EaseType, "oncomplete", "WaitToFadeOut", "oncompletetarget", gameObject));
	}
	
	public void WaitToFadeOut(){
		Invoke("FadeOut", Delay);
	}
	
	public void FadeOut(){
		// Skipped once SplashObj has been destroyed.
		if( FadingOut || SplashObj == null )
			return;
		
		iTween.ColorTo(SplashObj, iTween.Hash("color", FadeToColor, "time", FadeTime, "easetype", EaseType, "oncomplete", "Remove", "oncompletetarget", gameObject));
	}
	
	public void Remove(){
		if( DestroyOnFinish && SplashObj )
			Destroy( SplashObj );
	}
	
}
