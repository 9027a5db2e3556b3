using UnityEngine;

public class SpawnOnCollision : MonoBehaviour
{
	public GameObject Spawn;
	public float MinMagnitude;
	
	public string ObjectTrigger = string.Empty; // Keep string.Empty (nothing, empty) for "does not matter"
	
	void OnCollisionEnter (Collision collision){
		if( collision.gameObject.name == ObjectTrigger || ObjectTrigger == string.Empty ){
			if(collision.relativeVelocity.magnitude >= MinMagnitude ){
				ContactPoint contact = collision.contacts[0];

				Instantiate( Spawn, contact.point, Quaternion.identity ); // "contact" makes it jitter, so am using .point
			}
		}
	}
}
