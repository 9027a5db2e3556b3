/*
 * Drives two rows of light renderers in two modes, chosen by the Mode string and chained with
 * Invoke. In "Normal", Flash lights one lamp per row and steps it backwards every LightSpeed
 * seconds. In "Flash", AllFlash blinks every lamp every FlashSpeed seconds until FlashMax ticks,
 * then returns to Normal. Strikes, doubles and turkeys start the blinking, spares and split
 * pickups speed up the chase, and gutterballs and misses hold all lamps on until a reset.
 */
using UnityEngine;

public class VegasLevel : MonoBehaviour {
	public GameObject[] Lights;
	public GameObject[] Lights2;
	public int CurLight1;
	public int CurLight2;
	public float LightSpeed = 2.0f;
	public int CurLightDir1 = -1;
	public int CurLightDir2 = -1;
	public int FlashCount;
	public int FlashMax = 30;
	public float FlashSpeed = 0.2f;
	public int FlashOn;
	public string Mode = string.Empty;
	
	
	// Use this for initialization
	void Start () {
		StartNormal();
	}
	
	public void StartNormal(){
		CancelInvoke();
		Mode = "Normal";
		TurnOff();
		Flash();
	}
	
	public void StartFlash(){
		CancelInvoke();
		Mode = "Flash";
		FlashOn = 0;
		FlashCount = 0;
		AllFlash();
	}
	
	public void AllFlash(){
		// Ticks are counted from 1; with FlashMax 30 and FlashSpeed 0.2 there are 29 toggles,
		// about 5.8 s, before Normal resumes.
		if(Mode != "Flash"){ return; }
		FlashCount += 1;
		if(FlashCount >= FlashMax){
			StartNormal();
		}else{
			if(FlashOn > 0){
				FlashOn = 0;
				TurnOff();
			}else{
				FlashOn = 1;
				TurnOn();
			}
			Invoke("AllFlash", FlashSpeed);
		}
	}

	public void Flash(){
		if(Mode != "Normal"){ return; }
		// Switches the current lamp off, steps the index down and wraps past zero to the last
		// lamp, e.g. 0 → 7 with eight lamps.
		Lights[CurLight1].renderer.enabled = false;
		Lights2[CurLight2].renderer.enabled = false;
		CurLight1 -= 1;
		CurLight2 -= 1;
		if(CurLight1 < 0){
			CurLight1 = Lights.Length-1;	
		}
		if(CurLight2 < 0){
			CurLight2 = Lights2.Length-1;	
		}
		Lights[CurLight1].renderer.enabled = true;
		Lights2[CurLight2].renderer.enabled = true;
	
		Invoke("Flash", LightSpeed);
		
	}
	
	public void ResetPlayer(){
		LightSpeed = 2.0f;
		StartNormal();
	}
	
	public void ResetFrame(){
		LightSpeed = 2.0f;
		StartNormal();
	}
	
	public void Gutterball(){
		CancelInvoke();
		// Cancels pending calls and leaves every lamp on until ResetPlayer or ResetFrame restarts
		// Normal.
		TurnOn();
	}
	
	public void SPLITPICKUP(){
		// Only the interval changes; the pending Flash call keeps its old delay, and the calls
		// after it use 0.2 s.
		LightSpeed = 0.2f;
	}
	
	public void Miss(){
		CancelInvoke();
		TurnOn();
	}
	
	public void Double(){
		StartFlash();
	}
	
	public void Turkey(){
		StartFlash();
	}
	
	public void StrikeAudio(){
		StartFlash();
	}
	
	public void SpareAudio(){
		LightSpeed = 0.2f;
	}
	
	public void TurnOff(){
		int j = 0;
		for(j = 0; j < Lights.Length; j++){
			Lights[j].renderer.enabled = false;
		}
		for(j = 0; j < Lights2.Length; j++){
			Lights2[j].renderer.enabled = false;
		}
		
		CurLightDir1 = 1;
		CurLightDir2 = 1;
		
		// Row two starts one lamp ahead of row one, so it needs at least two lamps because Flash
		// reads index 1.
		CurLight1 = 0;
		CurLight2 = 1;
	}

	public void TurnOn(){
		int j = 0;
		for(j = 0; j < Lights.Length; j++){
			Lights[j].renderer.enabled = true;
		}	
		for(j = 0; j < Lights2.Length; j++){
			Lights2[j].renderer.enabled = true;
		}
		CurLightDir1 = 1;
		CurLightDir2 = 1;
		
		CurLight1 = 0;
		CurLight2 = 1;
	}
}
