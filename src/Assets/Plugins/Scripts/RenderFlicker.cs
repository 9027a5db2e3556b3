/*
 * Toggles the renderer on and off forever, each time scheduling the next toggle after a random
 * delay between MinTime and MaxTime.
 */
using UnityEngine;

public class RenderFlicker : MonoBehaviour 
{
	public float MinTime = 0.1f;
	public float MaxTime = 0.25f;
	
	public void Flicker()
	{
		if(renderer.enabled)
		{
			renderer.enabled = false;
		}
		else
		{
			renderer.enabled = true;
		}
		
		Invoke("Flicker", Random.Range(MinTime, MaxTime));
	}
	
	void Start()
	{
		Flicker();
	}
}
