/*
 * Each collider entering this trigger spawns a Spark copy at that collider's position, rotated
 * like the portal.
 */
using UnityEngine;

public class CosmicPortal : MonoBehaviour
{
	public GameObject Spark;
	
	private void OnTriggerEnter(Collider other)
	{
		Instantiate(Spark , other.transform.position , transform.rotation);
	}
}
