/*
 * Keeps tweening a named material color to random RandomColors entries from Start until
 * StopFlicker cancels the loop.
 */
using UnityEngine;

public class ColorFlicker : MonoBehaviour {
	public float MinTime = 0.1f;
	public float MaxTime = 0.25f;
	public float MinDelay = 0.1f;
	public float MaxDelay = 0.25f;
	public string MaterialColor = "_Color";
	public string easeType = "easeInOutSine";

	public Color[] RandomColors;
	public Color[] LinearColors;
	
	public void StopFlicker() {
		CancelInvoke("DoFlicker");
	}

	public void StartFlicker() {
		StopFlicker();
		DoFlicker();
	}

	/// <summary>
	/// RandomColors needs at least one entry. The next call uses its own random interval, apart
	/// from this tween's delay and time.
	/// </summary>
	void DoFlicker() {
		Color c = RandomColors[Random.Range(0,RandomColors.Length)];
		
		iTween.ColorTo(gameObject,iTween.Hash(
			"color",c,
			"includechildren", false,
			"namedcolorvalue",MaterialColor,
			"time",Random.Range(MinTime, MaxTime),
			"delay",Random.Range(MinDelay, MaxDelay),
			"easetype",easeType));

		Invoke("DoFlicker", Random.Range(MinTime, MaxTime));
	}
	
	public void Start() {
		StartFlicker();
	}
}
