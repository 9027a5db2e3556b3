/*
 * Spawns splash and ring prefabs when something enters this trigger. They are placed below the
 * entering object by a depth that depends on its speed.
 */
using UnityEngine;

public class BarnyardWater : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		Vector3 v = other.gameObject.transform.position;
		if(!other.gameObject.rigidbody) {
			v.y -= 70;
		} else {
			print("collide " + other.gameObject.rigidbody.velocity.magnitude);
			// Bodies faster than 500 get a 25 offset instead of 50. Objects without a rigidbody
			// drop 70.
			if(other.gameObject.rigidbody.velocity.magnitude > 500) {
				v.y -= 25;
			} else {
				v.y -= 50;
			}
		}
		
		Instantiate((Resources.Load("Prefabs/WaterSurface_SplashUP") as GameObject), v, Quaternion.identity);
		Instantiate((Resources.Load("Prefabs/WaterSurface_SplashRing") as GameObject), v, Quaternion.identity);
	}
}
