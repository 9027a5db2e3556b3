/*
 * Lets the player spin this object by dragging across it with the left mouse button, then lets it
 * coast. A drag starts only when a ray from GUI_Camera hits this collider within 500 units.
 * Otherwise Speed eases toward zero.
 */
using UnityEngine;

public class RotateDrag : MonoBehaviour 
{
	public Vector3 Speed;
	public Vector3 AvgSpeed;
	
	public float lerpSpeed = 1.0f;
	public Vector3 rotationSpeed = new Vector3(1f,1f,0f);
	private float xDeg;
	private float yDeg;
	
	private Quaternion fromRotation;
	private Quaternion toRotation;
	
	private bool MouseDrag = false;
	
	private Ray mouseClickRay;
	private RaycastHit mouseHit;
	
	private Vector2 lastMousePosition;
	
	private Camera Cam;
	
	// Use this for initialization
	void Start () 
	{
		Cam = GameObject.Find("GUI_Camera").GetComponent<Camera>();
	}
	
	public void StopSpeed()
	{
		Speed.x = 0f;
		Speed.y = 0f;
		Speed.z = 0f;
		AvgSpeed.x = 0f;
		AvgSpeed.y = 0f;
		AvgSpeed.z = 0f;
	}
	
	// Update is called once per frame.
	void Update ()
	{
		// Cam is looked up once in Start, so with no GUI_Camera the object never rotates.
		if(!Cam) {return;}
		
		float t = 0;
		if (Input.GetMouseButton(0) && !MouseDrag) 
		{
			mouseClickRay = Cam.ScreenPointToRay(Input.mousePosition);
			if (collider.Raycast(mouseClickRay, out mouseHit, 500.0f))
			{
				MouseDrag = true;
			}
			else
			{
if(MouseDrag)
{
	Speed = AvgSpeed;
	MouseDrag = false;
}
				t = Time.deltaTime * lerpSpeed;
				// With lerpSpeed 1 and a 0.02 second frame, Speed keeps 98% of its value each
				// frame.
				Speed = Vector3.Lerp(Speed, Vector3.zero, t);
				
			}
		}
		else if (Input.GetMouseButton(0) && MouseDrag)
		{
			Speed = new Vector3(
				lastMousePosition.x - Input.mousePosition.x,
				lastMousePosition.y - Input.mousePosition.y,
			0f);
			
			// Update the avg speed by the amount it changed multipled by the change.
			AvgSpeed = Vector3.Lerp(
				AvgSpeed,
				Speed,
				(Time.deltaTime * 5));

			mouseClickRay = Cam.ScreenPointToRay(Input.mousePosition);
			if (collider.Raycast(mouseClickRay, out mouseHit, 500.0f))
			{
				MouseDrag = true;
			}
			else
			{
if(MouseDrag)
{
	Speed = AvgSpeed;
	MouseDrag = false;
}
				t = Time.deltaTime * lerpSpeed;
				Speed = Vector3.Lerp(Speed, Vector3.zero, t);
				
			}
		}
		else
		{
// Releasing or leaving the collider ends a drag and hands over the smoothed speed, so the spin
// coasts instead of using the last jumpy frame.
if(MouseDrag)
{
	Speed = AvgSpeed;
	MouseDrag = false;
}
			t = Time.deltaTime * lerpSpeed;
			Speed = Vector3.Lerp(Speed, Vector3.zero, t);
		}
		
		transform.Rotate(Cam.transform.up *  Speed.x * rotationSpeed.x, Space.World);
		transform.Rotate(Cam.transform.right * Speed.y * -rotationSpeed.y, Space.World);
		transform.Rotate(Cam.transform.forward * Speed.z * rotationSpeed.z, Space.World);
		
		// This is stored every frame, so the first drag frame measures movement since the previous
		// frame.
		lastMousePosition = Input.mousePosition;
	}
}
