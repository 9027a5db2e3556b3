/*
 * Ties a set of extra GameObjects to this component's lifecycle: they are destroyed with it,
 * deactivated and reactivated with it, and optionally scaled once at Start. Other calls pass
 * particle commands to them by message name or copy this object's layer onto them. After CleanUp
 * the array is null, so every later call does nothing.
 */
using UnityEngine;

public class BallExtras : MonoBehaviour
{
	public  GameObject[] ExtraObjects;
	public bool ScaleOnStart;
	public float DefaultScale = 1;

	public void CleanUp()
	{
		if(ExtraObjects != null)
		{
			for (var i = 0; i < ExtraObjects.Length; i++) 
			{ 
				// Unity's bool test is false for destroyed objects as well as null, so entries
				// destroyed elsewhere are skipped.
				if(ExtraObjects[i])
				{
					Destroy(ExtraObjects[i]);
				}
			}	

			// Nulling the array makes the OnDestroy call after a manual CleanUp find nothing left
			// to destroy.
			ExtraObjects = null;
		}
	}

	private void OnDestroy()
	{
		CleanUp();
	}

	private void OnDisable()
	{
		Hide();
	}

	private void OnEnable()
	{

		UnHide();

	}

	public void Hide()
	{
		if(ExtraObjects != null)
		{
			for (var i = 0; i < ExtraObjects.Length; i++) 
			{ 
				if(ExtraObjects[i])
				{
					// Deactivates the object and all of its children.
					ExtraObjects[i].SetActiveRecursively(false);

				}
			}	
		}
	}

	public void UnHide()
	{
		if(ExtraObjects != null)
		{
			for (var i = 0; i < ExtraObjects.Length; i++) 
			{ 
				if(ExtraObjects[i])
				{
					ExtraObjects[i].SetActiveRecursively(true);
				}
			}	
		}
	}

	public void MatchLayer()
	{
		if(ExtraObjects != null)
		{
			for (var i = 0; i < ExtraObjects.Length; i++) 
			{ 
				if(ExtraObjects[i])
				{
					ExtraObjects[i].layer = gameObject.layer;
	
				}
			}	
		}
	}

	public void ScaleParticles(float scale)
	{
	
	
		
		if(ExtraObjects != null)
		{
			for (var i = 0; i < ExtraObjects.Length; i++) 
			{ 
				if(ExtraObjects[i])
				{
					
					// Reaches components on the object and its children; objects with no matching
					// method raise no error.
					ExtraObjects[i].BroadcastMessage("ScaleParticleEmitter", scale, SendMessageOptions.DontRequireReceiver);
				}
			}	
		}

	}

	public void Replay()
	{
		ResetParticles();
	}

	public void ResetParticles()
	{
		
		if(ExtraObjects != null)
		{
			for (var i = 0; i < ExtraObjects.Length; i++) 
			{ 
				if(ExtraObjects[i])
				{
					ExtraObjects[i].BroadcastMessage("ResetParticles", SendMessageOptions.DontRequireReceiver);
				}
			}	
		}

	}

	public void TurnOffParticles()
	{
		
		if(ExtraObjects != null)
		{
			for (var i = 0; i < ExtraObjects.Length; i++) 
			{ 
				if(ExtraObjects[i])
				{
				
					// Unlike the broadcasts above, this reaches only the extra object itself, not
					// its children.
					ExtraObjects[i].SendMessage("ParticlesTurnOff", SendMessageOptions.DontRequireReceiver);
				}
			}	
		}

	}

	public void TurnOnParticles()
	{
		if(ExtraObjects != null)
		{
			for (var i = 0; i < ExtraObjects.Length; i++) 
			{ 
				if(ExtraObjects[i])
				{
					ExtraObjects[i].SendMessage("ParticlesTurnOn", SendMessageOptions.DontRequireReceiver);
				}
			}	
		}

	}

	private void ScaleParticlesOnStart()
	{
		ScaleParticles(DefaultScale);

	}

	private void Start()
	{
		if(ScaleOnStart)
		{
			ScaleParticlesOnStart();
		}
	}
}
