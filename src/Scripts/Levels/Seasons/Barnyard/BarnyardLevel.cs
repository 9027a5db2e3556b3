/*
 * Drives the barnyard lane's effects from bowling events: a dust emitter that follows the ball, a
 * splash that attaches to it on a gutterball, a monster sprite's animations and a set of sheep
 * that jump on good throws. Effects are hidden by moving them to z 3000 and detaching their
 * PositionConstraint parent. Blink starts a self-rescheduling idle animation.
 */
using UnityEngine;

public class BarnyardLevel : MonoBehaviour {
	public GameObject ParticleSplash;
	public GameObject ParticleSplash2;
	public PositionConstraint BallDust;
	public ParticleEmitter BallDustEmit;
	public PackedSprite Monster;
	public Sheep[] Sheeps;
	
	/// <summary>
	/// Same steps as ResetFrame: stop the sheep, clear and hide the dust, reset the sheep and hide
	/// and detach the second splash.
	/// </summary>
	public void ResetPlayer() {
		StopJumping();
		BallDustEmit.ClearParticles();
		BallDust.Parent = null;
		BallDust.gameObject.transform.position = BallDust.gameObject.transform.position.SetAxis("z",3000);
		
		ResetSheep();

		ParticleSplash2.transform.position = ParticleSplash2.transform.position.SetAxis("z",3000);
		ParticleSplash2.GetComponent<PositionConstraint>().Parent = null;
	}

	public void ResetFrame() {
		StopJumping();
		BallDustEmit.ClearParticles();
		BallDust.Parent = null;
		BallDust.gameObject.transform.position = BallDust.gameObject.transform.position.SetAxis("z",3000);

		ResetSheep();

		ParticleSplash2.transform.position = ParticleSplash2.transform.position.SetAxis("z",3000);
		ParticleSplash2.GetComponent<PositionConstraint>().Parent = null;
	}
	
	public void Gutterball() {
		Debug.Log("Attach water sprite");
		BallDust.Parent = null;
		BallDust.gameObject.transform.position = BallDust.gameObject.transform.position.SetAxis("z",3000);
		
		GameObject BowlingBall = GameObject.Find("BowlingBall");
		ParticleSplash2.GetComponent<PositionConstraint>().Parent = BowlingBall;
		// Update recomputes emit each frame, and with no parent it sets emit back to true.
		BallDustEmit.emit = false;
		Monster.PlayAnim(2);
	}
	
	public void Rolling() {
		BallDust.gameObject.SetActiveRecursively(true);
		
		GameObject BowlingBall = GameObject.Find("BowlingBall");
		BallDust.Parent = BowlingBall;
	}
	
	void Update() {
		// Hides the dust whenever it has no ball or the ball isn't rendered. Emission stops while
		// the ball is above y 20.
		if(!BallDust.Parent || !BallDust.Parent.renderer.enabled ) {
			BallDust.gameObject.transform.position = BallDust.gameObject.transform.position.SetAxis("z",3000);
		}
		
		//Stop Dust
		if(BallDust.Parent && BallDust.Parent.transform.position.y > 20) {
			BallDustEmit.emit = false;
		} else {
			BallDustEmit.emit = true;
		}
	}

	/// <summary>
	/// Animation index 2 is shared by gutterball, both splits and miss. Index 1 is shared by most,
	/// double, turkey and strike.
	/// </summary>
	public void SPLIT710() {
		Monster.PlayAnim(2);
	}

	public void SPLIT() {
		Monster.PlayAnim(2);
	}

	public void Miss() {
		Monster.PlayAnim(2);
	}
	
	public void Most() {
		Monster.PlayAnim(1);
	}

	public void Double() {
		KeepJumping();
		Monster.PlayAnim(1);
	}
	
	public void Turkey() {
		KeepJumping();
		Monster.PlayAnim(1);
	}
	
	public void StrikeAudio() {
		KeepJumping();
		
		Monster.PlayAnim(1);
	}

	/// <summary>
	/// Plays animation 3 only while the monster is on index 0. The integer Random.Range gives the
	/// next call 1 to 14 seconds later.
	/// </summary>
	void Blink() {
		if(Monster.CurAnimIndex == 0) {
			Monster.PlayAnim(3);
		}
		Invoke("Blink",Random.Range(1,15));
	}
	
	void Start() {
		Blink();
	}

	public void KeepJumping() {
		for(int i = 0; i < Sheeps.Length; i++) {
			Sheeps[i].KeepJumping = true;
		}
	}

	public void StopJumping() {
		for(int i = 0; i < Sheeps.Length; i++) {
			Sheeps[i].KeepJumping = false;
		}
	}

	public void ResetSheep() {
		for(int i = 0; i < Sheeps.Length; i++) {
			Sheeps[i].Reset();
		}
	}
}
