/*
 * Animates a space backdrop: a black hole turns slowly, each asteroid orbits on its parent and
 * spins in place, and an alien flies one of five randomly chosen iTween paths. Start, ResetFrame
 * and GameOver call AlienReady, which parks the alien and schedules MoveAlien after a random
 * delay. MoveAlien picks a path, and the tween's completion calls AlienReady again, so the alien
 * keeps cycling. AlienReadyToGo is the shared flag that lets only one flight start per parking.
 */
using UnityEngine;

public class CosmicLevel : MonoBehaviour
{
	public GameObject Blackhole;
	public GameObject[] Asteroids;
	/// <summary>
	/// Rotation speeds, rebuilt by RandomizeSpeeds to match Asteroids by index; AstScaleSpeeds is
	/// read with the same index in Update.
	/// </summary>
	public float[] AstSpeeds;
	public float[] AstScaleSpeeds;
	public bool[] AstPosOnly;
	public GameObject Alien;
	public bool AlienReadyToGo;
	
	private void Start()
	{
		RandomizeSpeeds();
		AlienReady();
	}
	
	private void ResetFrame()
	{
		RandomizeSpeeds();
		AlienReady();
	}
	
	private void GameOver()
	{
		AlienReady();
	}
	
	private void Update()
	{
		// Turns the black hole one degree per second about its up axis.
		Blackhole.transform.Rotate(Vector3.up , Time.deltaTime * -1);
		
		// AstSpeeds takes its length from Asteroids, so this returns early when there are no
		// asteroids.
		if(AstSpeeds.Length == 0)
		{
			return;
		}
		
		for(int e=0; e<Asteroids.Length; e++)
		{
			// The parent turns, carrying the asteroid in an orbit; with speed 5 and scale 2 that
			// is 10 degrees per second, while the asteroid's own spin below is 25.
			Asteroids[e].transform.parent.Rotate(Vector3.up , Time.deltaTime * AstSpeeds[e] * AstScaleSpeeds[e]);
			Asteroids[e].transform.Rotate(Vector3.right , Time.deltaTime * AstSpeeds[e] * 5);
		}
	}
	
	public void RandomizeSpeeds()
	{
		AstSpeeds = new float[Asteroids.Length];
		for(int d=0; d<AstSpeeds.Length; d++)
		{
			// Index 4 always gets a fixed speed of 5; every other asteroid gets a uniform value
			// from -8 to 8, so it may orbit either way.
			if(d == 4)
			{
				AstSpeeds[d] = 5;
			}
			else
			{
				AstSpeeds[d] = Random.Range(-8.0f, 8.0f);
			}
		}
	}
	
	public void MoveAlien()
	{
		// Blocks a second flight until AlienReady has parked the alien again.
		if(!AlienReadyToGo)
		{
			return;
		}
		
		float randNum = Random.value;
		AlienReadyToGo = false;
		// Each branch covers about a fifth of the range; for example, 0.5 falls past 0.4 and runs
		// DoPath4.
		if(randNum > 0.8f)
		{
			DoPath1();
		}
		else if(randNum > 0.6f)
		{
			DoPath2();
		}
		else if(randNum > 0.4f)
		{
			DoPath4();
		}
		else if(randNum > 0.2f)
		{
			DoPath5();
		}
		else
		{
			DoPath3();
		}
	}
	
	public void DoPath1()
	{
		int rand1 = Random.Range(-1000, -2500);
		// iTween is told not to move to the path's start first, so the alien is placed on path[0]
		// here.
		Alien.transform.localPosition = new Vector3(300, -500, rand1);
		Vector3[] path = new Vector3[8];
		path[0] = new Vector3(300, -500, rand1);
		path[2] = new Vector3(300, 50, rand1);
		// Assigned out of order, but the path rises to 100 and then bobs 50, 100, 50, 100, 50
		// before the exit point.
		path[1] = new Vector3(300, 100, rand1);
		path[4] = new Vector3(300, 50, rand1);
		path[3] = new Vector3(300, 100, rand1);
		path[6] = new Vector3(300, 50, rand1);
		path[5] = new Vector3(300, 100, rand1);
		float which = Random.value;
		if(which > 0.8f)
		{
			path[7] = new Vector3(300, 1000, rand1);
		}
		else if(which > 0.6f)
		{
			path[7] = new Vector3(300, -1000, rand1);
		}
		else if(which > 0.4f)
		{
			path[7] = new Vector3(-3000, 50, rand1);
		}
		else
			path[7] = new Vector3(3000, 50, rand1);
		// Moves at 500 local units per second, linearly, and calls AlienReady on this object when
		// the path ends.
		iTween.MoveTo(Alien, iTween.Hash("path", path, "islocal", true, "movetopath", false, "speed", 500, "easetype", "linear", "oncomplete", "AlienReady", "oncompletetarget", gameObject));
	}
	
	public void AlienReady()
	{
		// Cancelling first means that repeated calls leave only one MoveAlien pending.
		CancelInvoke("MoveAlien");
		iTween.Stop(Alien);
		AlienReadyToGo = true;
		Alien.transform.localPosition = new Vector3(300, -500, -2500);
		// The integer Range excludes its upper bound, so the delay is 2 to 59 seconds.
		Invoke("MoveAlien", Random.Range(2, 60));
	}
	
	public void DoPath2()
	{
		int rand1 = Random.Range(-1500, -2500);
		Alien.transform.localPosition = new Vector3(-200, -2000, rand1);
		Vector3[] path = new Vector3[8];
		path[0] = new Vector3(-200, -2000, rand1);
		path[2] = new Vector3(-200, 50, rand1);
		path[1] = new Vector3(-200, 100, rand1);
		path[4] = new Vector3(-200, 50, rand1);
		path[3] = new Vector3(-200, 100, rand1);
		path[6] = new Vector3(-200, 50, rand1);
		path[5] = new Vector3(-200, 100, rand1);
		float which = Random.value;
		if(which > 0.75f)
		{
			path[7] = new Vector3(-200, 2000, rand1);
		}
		else if(which > 0.5f)
		{
			path[7] = new Vector3(-200, -2000, rand1);
		}
		else if(which > 0.25f)
		{
			path[7] = new Vector3(-3000, 50, rand1);
		}
		else
			path[7] = new Vector3(3000, 50, rand1);
		iTween.MoveTo(Alien, iTween.Hash("path", path, "islocal", true, "movetopath", false, "speed", 500, "easetype", "linear", "oncomplete", "AlienReady", "oncompletetarget", gameObject));
	}
	
	public void DoPath3()
	{
		int rand2 = Random.Range(-190, 190);
		int rand1 = Random.Range(-1000, -2500);
		// Starts near the camera side at z 300 and a random x, then runs back to depth rand1 and
		// bobs between 200 and 150.
		Alien.transform.localPosition = new Vector3(rand2, 200, 300);
		Vector3[] path = new Vector3[12];
		path[0] = new Vector3(rand2, 200, 300);
		path[1] = new Vector3(rand2, 200, rand1);
		path[2] = new Vector3(rand2, 150, rand1);
		path[3] = new Vector3(rand2, 200, rand1);
		path[4] = new Vector3(rand2, 150, rand1);
		path[5] = new Vector3(rand2, 200, rand1);
		path[6] = new Vector3(rand2, 150, rand1);
		path[7] = new Vector3(rand2, 200, rand1);
		path[8] = new Vector3(rand2, 150, rand1);
		path[9] = new Vector3(rand2, 200, rand1);
		path[10] = new Vector3(rand2, 150, rand1);
		float which = Random.value;
		// The exit is up, left or right, about a third each.
		if(which > 0.66f)
		{
			path[11] = new Vector3(rand2, 2000, rand1);
		}
		else if(which > 0.33f)
		{
			path[11] = new Vector3(-3000, 150, rand1);
		}
		else
			path[11] = new Vector3(3000, 150, rand1);
		iTween.MoveTo(Alien, iTween.Hash("path", path, "islocal", true, "movetopath", false, "speed", 500, "easetype", "linear", "oncomplete", "AlienReady", "oncompletetarget", gameObject));
	}
	
	public void DoPath4()
	{
		int rand1 = Random.Range(-1000, -2500);
		int rand2 = Random.Range(-1000, -2500);
		Alien.transform.localPosition = new Vector3(500, -500, rand1);
		Vector3[] path = new Vector3[4];
		path[0] = new Vector3(500, -500, rand1);
		// Makes a single arc: from lower right, up through y 200 at depth rand2, to lower left.
		path[2] = new Vector3(-50, 200, rand2);
		path[1] = new Vector3(150, 200, rand2);
		path[3] = new Vector3(-500, -500, rand1);
		iTween.MoveTo(Alien, iTween.Hash("path", path, "islocal", true, "movetopath", false, "speed", 500, "easetype", "linear", "oncomplete", "AlienReady", "oncompletetarget", gameObject));
	}
	
	public void DoPath5()
	{
		int rand1 = Random.Range(-1000, -2500);
		int rand2 = Random.Range(-1000, -2500);
		Alien.transform.localPosition = new Vector3(500, -500, rand1);
		Vector3[] path = new Vector3[4];
		// Traces the same arc as DoPath4, but from x -500 to 500.
		path[0] = new Vector3(-500, -500, rand1);
		path[2] = new Vector3(150, 200, rand2);
		path[1] = new Vector3(-50, 200, rand2);
		path[3] = new Vector3(500, -500, rand1);
		iTween.MoveTo(Alien, iTween.Hash("path", path, "islocal", true, "movetopath", false, "speed", 500, "easetype", "linear", "oncomplete", "AlienReady", "oncompletetarget", gameObject));
	}
}
