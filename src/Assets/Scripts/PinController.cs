/*
 * Racks ten scene pins, tracks which are standing, and marks some of them gold, with the count of
 * gold pins tied to the current player's strike streak. InitGame must run first: it builds the
 * index permutation that all the gold-pin methods share, then finds the pins, racks them and picks
 * the gold set. After a throw, pinsKnockedDown refreshes each pin's state and the PinsUp count.
 * IsSplit, Is710Split, CheckForSplits and GoldPinsKnockedDown read that state afterwards.
 * PinsResetPlayer clears fallen pins between balls, and PinsResetFrame reracks all ten and picks a
 * new gold set.
 */
using UnityEngine;
using System.Collections.Generic;

public class PinController : MonoBehaviour {

	public GameObject Pin;
	public Material PinMaterial;
	public Vector3 CameraPullBackOffset;
	/// <summary>
	/// Rack unit: neighbouring pins in a row sit 12 units apart in x and rows 6 units apart in z,
	/// both scaled by this.
	/// </summary>
	public float PinSpacing = 25.0f;
	public int GoldPinCount = 0;
	private List<GameObject> Pins;
	/// <summary>
	/// Per-pin state indexed like Pins (index i is Pin_(i+1)): "up", "down" once detected fallen,
	/// or "off" once cleared from the lane.
	/// </summary>
	private List<string> PinState;
	/// <summary>
	/// Per-pin flag indexed by pin index: 1 means that pin is gold this frame, 0 means plain.
	/// </summary>
	private int[] GoldPins;
	/// <summary>
	/// Standing-pin count as last computed by pinsKnockedDown or a reset; the split checks depend
	/// on it being current.
	/// </summary>
	private int PinsUp;
	private LevelController LevelControl;
	private GameObject PinCamera;
	/// <summary>
	/// A permutation of 0..9. Its first N entries, with N derived from the strike streak, are the
	/// gold pin indices.
	/// </summary>
	private int[] GPins;
	/// <summary>
	/// Names of the current gold pins in "Pin_N" form, filled by setGoldPins and matched by
	/// HitGoldenPin.
	/// </summary>
	private string[] GoldenPinNames;

	private void Awake () {

		// When a level scene is played directly in the editor, its name is stored under
		// SelectedLevel and the Player scene is loaded in its place.
		if(Application.isEditor) {

			if(Application.loadedLevelName != "Player" && Application.loadedLevelName != "UI_Prefabs" && Application.loadedLevelName != "Main_Menu") {
				Debug.Log("In Editor mode:" + Application.loadedLevelName);

				PlayerPrefs.SetString("SelectedLevel", Application.loadedLevelName);
				Application.LoadLevel("Player");

			}

		}

	}

	public void InitGame () {

		Debug.Log("Init Pins");
		LevelControl = GameObject.Find("LevelController").GetComponent<LevelController>();

		// GPins must exist before createPins, because hideGoldPins returns early while it is null.
		GPins = new int[10];
		for(int i = 0; i < 10; i++) {
			GPins[i] = i;
		}

		// Hides the renderers of the helper planes and the template pin under this object.
		transform.Find("BallStopPlane").gameObject.renderer.enabled = false;
		transform.Find("CamStopPlane").gameObject.renderer.enabled = false;
		transform.Find("Pin").gameObject.renderer.enabled = false;

		PinCamera = GameObject.Find("Pin_CloseUpCam");
		// The order matters: createPins fills Pins, setPins racks them and calls setGoldPins
		// (which needs LevelControl and GPins), and SetGoldPinsArray then mirrors the chosen gold
		// set into GoldPins.
		createPins ();
		setPins ();
		SetGoldPinsArray();

	}
	
	/// <summary>
	/// Indices are pin number minus one, so PinState[1] and PinState[9] are pins 2 and 10. Patterns
	/// are tested in order and the first match wins; each also requires PinsUp to equal the number
	/// of listed pins, so no other pin may stand. The 7-10 split is not tested here. Returns an
	/// empty string when nothing matches.
	/// </summary>
	public string IsSplit() {
		if(PinState[1] == "up" && PinState[9] == "up" && PinsUp == 2) {
		    return "2-10 Split";
		}

		if(PinState[2] == "up" && PinState[6] == "up" && PinsUp == 2) {
		    return "3-7 Split";
		}

		if(PinState[3] == "up" && PinState[9] == "up" && PinsUp == 2) {
		    return "4-10 Split";
		}

		if(PinState[5] == "up" && PinState[6] == "up" && PinsUp == 2) {
		    return "6-7 Split";
		}

		if(PinState[6] == "up" && PinState[8] == "up" && PinsUp == 2) {
		   return "Cincinnati";
		}

		if(PinState[7] == "up" && PinState[9] == "up" && PinsUp == 2) {
		   return "Cincinnati";
		}

		if(PinState[4] == "up" && PinState[6] == "up" && PinsUp == 2) {
		   return "Woolworth";
		}

		if(PinState[4] == "up" && PinState[9] == "up" && PinsUp == 2) {
		    return "Dime Store";
		}

		if(PinState[1] == "up" && PinState[6] == "up" && PinsUp == 2) {
		   return "Baby Split";
		}

		if(PinState[1] == "up" && PinState[6] == "up" && PinState[9] == "up" && PinsUp == 3) {
		   return "Christmas Tree";
		}

		if(PinState[2] == "up" && PinState[6] == "up" && PinState[9] == "up" && PinsUp == 3) {
		   return "Christmas Tree";
		}

		if(PinState[3] == "up" && PinState[6] == "up" && PinState[9] == "up" && PinsUp == 3) {
		   return "4-7-10 Split";
		}

		if(PinState[2] == "up" && PinState[5] == "up" && PinState[6] == "up" && PinsUp == 3) {
		   return "Split";
		}

		if(PinState[1] == "up" && PinState[3] == "up" && PinState[9] == "up" && PinsUp == 3) {
		   return "Split";
		}

		if(PinState[5] == "up" && PinState[6] == "up" && PinState[9] == "up" && PinsUp == 3) {
		   return "6-7-10 Split";
		}

		if(PinState[6] == "up" && PinState[7] == "up" && PinState[9] == "up" && PinsUp == 3) {
		   return "Split";
		}

		if(PinState[6] == "up" && PinState[8] == "up" && PinState[9] == "up" && PinsUp == 3) {
		   return "Split";
		}

		if(PinState[5] == "up" && PinState[7] == "up" && PinState[9] == "up" && PinsUp == 3) {
		   return "Split";
		}

		if(PinState[3] == "up" && PinState[6] == "up" && PinState[9] == "up" && PinsUp == 3) {
		   return "4-7-10 Split";
		}

		if(PinState[4] == "up" && PinState[6] == "up" && PinState[9] == "up" && PinsUp == 3) {
		     return "Sour Apple";
		}

		if(PinState[3] == "up" && PinState[5] == "up" && PinState[6] == "up" && PinState[9] == "up" && PinsUp == 4) {
		   return "Golden Gate";
		}

		if(PinState[3] == "up" && PinState[6] == "up" && PinState[7] == "up" && PinState[9] == "up" && PinsUp == 4) {
		   return "Split";
		}

		if(PinState[5] == "up" && PinState[6] == "up" && PinState[8] == "up" && PinState[9] == "up" && PinsUp == 4) {
		   return "Split";
		}

		if(PinState[1] == "up" && PinState[3] == "up" && PinState[6] == "up" && PinState[9] == "up" && PinsUp == 4) {
		   return "Split";
		}

		if(PinState[2] == "up" && PinState[5] == "up" && PinState[6] == "up" && PinState[9] == "up" && PinsUp == 4) {
		   return "Split";
		}

		if(PinState[0] == "up" && PinState[1] == "up" && PinState[3] == "up" && PinState[6] == "up" && PinsUp == 4) {
		   return "Clothesline";
		}

		if(PinState[0] == "up" && PinState[2] == "up" && PinState[5] == "up" && PinState[9] == "up" && PinsUp == 4) {
		   return "Clothesline";
		}

		if(PinState[2] == "up" && PinState[3] == "up" && PinState[5] == "up" && PinState[6] == "up" && PinState[9] == "up" && PinsUp == 5) {
		   return "The Big Five";
		}

		if(PinState[1] == "up" && PinState[3] == "up" && PinState[5] == "up" && PinState[6] == "up" && PinState[9] == "up" && PinsUp == 5) {
		    return "The Big Five";
		}

		if(PinState[3] == "up" && PinState[5] == "up" && PinState[6] == "up" && PinState[7] == "up" && PinState[9] == "up" && PinsUp == 5) {
		   return "The Greek Church";
		}

		if(PinState[3] == "up" && PinState[5] == "up" && PinState[6] == "up" && PinState[8] == "up" && PinState[9] == "up" && PinsUp == 5) {
		    return "The Greek Church";
		}

		if(PinState[1] == "up" && PinState[3] == "up" && PinState[5] == "up" && PinState[6] == "up" && PinState[7] == "up" && PinState[9] == "up" && PinsUp == 6) {
		    return "The Big Six";
		}

		if(PinState[2] == "up" && PinState[3] == "up" && PinState[5] == "up" && PinState[6] == "up" && PinState[8] == "up" && PinState[9] == "up" && PinsUp == 6) {
		   return "The Big Six";
		}
	  
		return string.Empty;
	}
	
	/// <summary>
	/// Pins 7 and 10 (indices 6 and 9) are the only ones left standing.
	/// </summary>
	public string Is710Split(){
	  if(PinState[6] == "up" && PinState[9] == "up" && PinsUp == 2) {
		 return "7-10 Split";
	  }
	  
	  return string.Empty;
	}

	/// <summary>
	/// Matches a name against the gold pin names from the last setGoldPins, which must have run
	/// before this is called.
	/// </summary>
	public bool HitGoldenPin(string colname) {
		for(int i = 0; i < GoldenPinNames.Length; i++) {
			if(GoldenPinNames[i] == colname) {
				return true;
			}
		}
		return false;
	}

	public void createPins (){

		Pins = new List<GameObject> ();
		PinState = new List<string> ();
		GoldPins = new int[10];

		PinsUp = 0;
		GameObject pin;
		for (int i = 0; i < 10; i++) {

			// Pins are found by scene name, so Pins[i] is always Pin_(i+1) and every index-based
			// table in this class relies on that.
			pin = GameObject.Find("Pin_"+(i+1));
			pin.rigidbody.transform.parent = transform;
			pin.rigidbody.solverIterationCount = 4;
			pin.rigidbody.sleepVelocity = 600f;
			pin.rigidbody.sleepAngularVelocity = 600f;

			// Attaches a TransformRecord to each pin and sets it to sample every 0.1 with scale
			// recording, auto-start and looping off.
			pin.AddComponent("TransformRecord");
			TransformRecord tRecord = pin.GetComponent<TransformRecord>();
			tRecord.Init();
			tRecord.RecordScale = false;
			tRecord.RecordOnStart = false;
			tRecord.LoopReplay = false;
			tRecord.DestroyCollider = false;
			tRecord.Frequency = 0.1f;

			Pins.Add (pin);
			PinState.Add("up");
			PinsUp++;

		}
		// Every pin starts as plain: the gold child model is moved away and the normal model is
		// put back.
		hideGoldPins();
	}
	
	public void hideOffPins(){
		for (int i = 0; i < 10; i++) {
			if(PinState[i] != "up"){
				GameObject go = Pins[i];
				// Pins that are not standing are pushed out to local z 50000.
				go.transform.localPosition = go.transform.localPosition.SetAxis("z", 50000);
			}
		}	  
	}
	
	/// <summary>
	/// Each pin holds a gold child "GPin" and a plain child "Pin", and a child is shown or hidden
	/// by moving its local z between 0 and 50000. This hides both children of every pin.
	/// </summary>
	public void hideAllPins() {

		if(GPins == null) {
			return;
		}

		int pId = 0;
		for(int i = 0; i < 10; i++) {
			pId = GPins[i];
			GameObject goldpin = Pins[pId].transform.Find("GPin").gameObject;
			GameObject pin = Pins[pId].transform.Find("Pin").gameObject;
			if(goldpin)
				goldpin.transform.localPosition = goldpin.transform.localPosition.SetAxis("z", 50000);
			if(pin)
				pin.transform.localPosition = pin.transform.localPosition.SetAxis("z", 50000);
		}

	}

	/// <summary>
	/// Shows the plain model on every pin and hides every gold model.
	/// </summary>
	public void hideGoldPins() {
		
		if(GPins == null) {
			return;
		}

		int pId = 0;
		for(int i = 0; i < 10; i++) {
			pId = GPins[i];
			GameObject goldpin = Pins[pId].transform.Find("GPin").gameObject;
			GameObject pin = Pins[pId].transform.Find("Pin").gameObject;
			if(goldpin)
				goldpin.transform.localPosition = goldpin.transform.localPosition.SetAxis("z", 50000); 
			if(pin)
				pin.transform.localPosition = pin.transform.localPosition.SetAxis("z", 0);
		}
	}
	
	public void setGoldPins() {


		// Gold count is the strike streak plus one, clamped to 1..10; with a streak of 2, three
		// pins turn gold.
		int GPinCount = LevelControl.GetCurPlayerStrikeStreak() + 1;
		GoldenPinNames = new string[GPinCount];
		if(GPinCount == 0) {
			GPinCount = 1;
		} else if(GPinCount > 10) {
			GPinCount = 10;
		}

		// With all ten gold the order does not matter, so the shuffle is skipped. Each slot is
		// swapped with a random slot in 0..9 (the upper bound of the int Random.Range is
		// exclusive). The shuffle starts from whatever order the last call left behind.
		if(GPinCount != 10) {
			int swap = 0;
			for(int i = 0; i < GPins.Length; i++) {
				swap = GPins[i];
				int randomPin = Random.Range(0,GPins.Length);
				GPins[i] = GPins[randomPin];
				GPins[randomPin] = swap;
			}
		}

		int pId = 0;
		// The first GPinCount shuffled indices become gold: their gold model is shown and their
		// plain model is moved away.
		for(int i = 0; i < GPinCount; i++) {
			pId = GPins[i];
			GoldenPinNames[i] = "Pin_"+(pId + 1);
			GameObject goldpin = Pins[pId].transform.Find("GPin").gameObject;
			GameObject pin = Pins[pId].transform.Find("Pin").gameObject;
			if(goldpin)
				goldpin.transform.localPosition = goldpin.transform.localPosition.SetAxis("z", 0);
			if(pin)
				pin.transform.localPosition = pin.transform.localPosition.SetAxis("z", 50000);

		}
	}

	/// <summary>
	/// Recomputes the same gold count and flags the same GPins prefix as setGoldPins, so it has to
	/// run after the last setGoldPins for the flags to match the visible gold pins.
	/// </summary>
	public void SetGoldPinsArray() {
		// Update pins to set for gold later..
		int GPinCount = LevelControl.GetCurPlayerStrikeStreak() + 1;
		if(GPinCount == 0) {
			GPinCount = 1;
		} else if(GPinCount > 10) {
			GPinCount = 10;
		}

		for(int i = 0; i < GoldPins.Length; i++) {
			GoldPins[i] = 0;
		}


		int pId = 0;
		for(int i = 0; i < GPinCount; i++) {
			pId = GPins[i];
			GoldPins[pId] = 1;
		}
	}
	
	/// <summary>
	/// Full rerack: every pin is made active, dynamic and at rest, and marked up. PinsUp is left
	/// unchanged, so callers set it themselves.
	/// </summary>
	public void setPins(){

		GameObject pin;
		for (int i = 0; i < 10; i++) {

			pin = Pins[i];

			pin.active = true;
			pin.rigidbody.isKinematic = false;
			pin.rigidbody.detectCollisions = true;
			pin.rigidbody.useGravity = true;
			pin.rigidbody.velocity = new Vector3();
			pin.rigidbody.angularVelocity = new Vector3();
			pin.rigidbody.Sleep();
			PinState[i] =  "up";
		}
		
		//row 1
		pin = Pins[0];
		// Rack layout from this object's position: pin 1 sits at the origin, and row k sits at z =
		// -6k·PinSpacing, with pins 12·PinSpacing apart in x and lower indices on +x. With
		// PinSpacing 25, the back row is at z -450 with x from +450 to -450.
		pin.transform.position = transform.position;
		pin.transform.rotation = transform.rotation;
		
		//row 2
		pin = Pins[1];
		pin.transform.position = transform.position + new Vector3 (6*PinSpacing, 0, -6*PinSpacing);
		pin.transform.rotation = transform.rotation;
		
		pin = Pins[2];
		pin.transform.position = transform.position + new Vector3 (-6*PinSpacing, 0, -6*PinSpacing);
		pin.transform.rotation = transform.rotation;	
		
		//row 3
		pin = Pins[3];
		pin.transform.position = transform.position + new Vector3 (12*PinSpacing, 0, -12*PinSpacing);
		pin.transform.rotation = transform.rotation;
		
		pin = Pins[4];
		pin.transform.position = transform.position + new Vector3 (0, 0, -12*PinSpacing);
		pin.transform.rotation = transform.rotation;

		pin = Pins[5];
		pin.transform.position = transform.position + new Vector3 (-12*PinSpacing, 0, -12*PinSpacing);
		pin.transform.rotation = transform.rotation;			
		
		//row4 
		pin = Pins[6];
		pin.transform.position = transform.position + new Vector3 (18*PinSpacing, 0, -18*PinSpacing);
		pin.transform.rotation = transform.rotation;
		
		pin = Pins[7];
		pin.transform.position = transform.position + new Vector3 (6*PinSpacing, 0, -18*PinSpacing);
		pin.transform.rotation = transform.rotation;
		
		pin = Pins[8];
		pin.transform.position = transform.position + new Vector3 (-6*PinSpacing, 0, -18*PinSpacing);
		pin.transform.rotation = transform.rotation;	
		
		pin = Pins[9];
		pin.transform.position = transform.position + new Vector3 (-18*PinSpacing, 0, -18*PinSpacing);
		pin.transform.rotation = transform.rotation;	

		// Each rerack also picks a fresh gold set.
		setGoldPins();
	}

	public List<GameObject> GetAllPins() {
		return Pins;
	}
	
	/// <summary>
	/// Puts only the standing pins back on their rack spots, using the same offsets as setPins, and
	/// restores their physics. Fallen pins are left where they are.
	/// </summary>
	public void setUpPins(){
		
		GameObject pin;
		if(PinState[0] == "up"){
			pin = Pins[0];
			pin.transform.position = transform.position;
			pin.transform.rotation = transform.rotation;
		}
		
		if(PinState[1] == "up"){
			pin = Pins[1];
			pin.transform.position = transform.position + new Vector3 (6*PinSpacing, 0, -6*PinSpacing);
			pin.transform.rotation = transform.rotation;
		}
		
		if(PinState[2] == "up"){
			pin = Pins[2];
			pin.transform.position = transform.position + new Vector3 (-6*PinSpacing, 0, -6*PinSpacing);
			pin.transform.rotation = transform.rotation;    
		}
		
		if(PinState[3] == "up"){
			pin = Pins[3];
			pin.transform.position = transform.position + new Vector3 (12*PinSpacing, 0, -12*PinSpacing);
			pin.transform.rotation = transform.rotation;    
		}
		
		if(PinState[4] == "up"){
			pin = Pins[4];
			pin.transform.position = transform.position + new Vector3 (0, 0, -12*PinSpacing);
			pin.transform.rotation = transform.rotation;      
		}
		
		if(PinState[5] == "up"){
			pin = Pins[5];
			pin.transform.position = transform.position + new Vector3 (-12*PinSpacing, 0, -12*PinSpacing);
			pin.transform.rotation = transform.rotation;      
		}
		
		if(PinState[6] == "up"){
			pin = Pins[6];
			pin.transform.position = transform.position + new Vector3 (18*PinSpacing, 0, -18*PinSpacing);
			pin.transform.rotation = transform.rotation;      
		}
		
		if(PinState[7] == "up"){
			pin = Pins[7];
			pin.transform.position = transform.position + new Vector3 (6*PinSpacing, 0, -18*PinSpacing);
			pin.transform.rotation = transform.rotation;      
		}
		
		if(PinState[8] == "up"){
			pin = Pins[8];
			pin.transform.position = transform.position + new Vector3 (-6*PinSpacing, 0, -18*PinSpacing);
			pin.transform.rotation = transform.rotation;      
		}
		
		if(PinState[9] == "up"){
			pin = Pins[9];
			pin.transform.position = transform.position + new Vector3 (-18*PinSpacing, 0, -18*PinSpacing);
			pin.transform.rotation = transform.rotation;		
		}
		
		for(int i = 0; i < 10; i++){
			if(PinState[i] == "up") {
				pin = Pins[i];
				pin.rigidbody.isKinematic = false;
				pin.rigidbody.useGravity = true;
				pin.rigidbody.detectCollisions = true;
				pin.rigidbody.velocity = new Vector3();
				pin.rigidbody.angularVelocity = new Vector3();
				pin.rigidbody.Sleep();
			}
		}
	}

		
	/// <summary>
	/// Forces each pin's rotation x component to 1. That is far past the 0.25 tilt threshold, so
	/// pinsKnockedDown counts it as down.
	/// </summary>
	public void KnockDownPins(){
		GameObject pin;
		for(int i = 0; i < 10; i++){	
			pin = Pins[i];
			Quaternion rot = pin.transform.rotation;
			rot.x = 1;
			pin.transform.rotation = rot;
		}
	}
	
	/// <summary>
	/// Tips every pin except indices 1 and 9, leaving pins 2 and 10 up, which IsSplit reports as a
	/// 2-10 split.
	/// </summary>
	public void SplitPins(){
		GameObject pin;
		for(int i = 0; i < 10; i++){	
		  if(i != 1 && i != 9) {
			pin = Pins[i];
			Quaternion rot = pin.transform.rotation;
			rot.x = 1;
			pin.transform.rotation = rot;
		  }
		}
	}

	/// <summary>
	/// Tips indices 0 to 8 and leaves only pin 10 standing.
	/// </summary>
	public void DropNine(){		
		GameObject pin;
		for(int i = 0; i < 9; i++){	
			pin = Pins[i];
			Quaternion rot = pin.transform.rotation;
			rot.x = 1;
			pin.transform.rotation = rot;
		}
	}
	
	/// <summary>
	/// Returns how many pins this check finds fallen, and sets PinsUp to 10 minus "off" pins minus
	/// that count. For example, with 2 off and 3 fallen, PinsUp becomes 5 and the method returns 3.
	/// Pins already marked "down" are tested again and counted again if they are still tilted or
	/// displaced.
	/// </summary>
	public int pinsKnockedDown(){
		int newPinsDown = 0;
	
		PinsUp = 10;
		GameObject pin;
		for(int i = 0; i < 10; i++) {
			
		 pin = Pins[i];
		 if(PinState[i] != "off") {
			// A pin is down if the x or z component of its rotation quaternion is at least 0.25 in
			// magnitude (a tilt of roughly 29 degrees about one axis). It is also down if it has
			// moved more than 100 behind the rack origin in z or more than 95 to either side in x.
			if(pin.transform.rotation.x >= 0.25f){
				newPinsDown+=1;
				PinState[i] = "down";	
			} else if(pin.transform.rotation.x <= -0.25f) {
				newPinsDown+=1;
				PinState[i] = "down";	
			} else if(pin.transform.rotation.z >= 0.25f) {
				newPinsDown+=1;
				PinState[i] = "down";	
			} else if(pin.transform.rotation.z <= -0.25f) {
				newPinsDown+=1;
				PinState[i] = "down";	
			} else if(pin.transform.position.z < transform.position.z - 100){
				newPinsDown+=1;
				PinState[i] = "down";	
			} else if(pin.transform.position.x > transform.position.x + 95){
				newPinsDown+=1;
			    PinState[i] = "down";	
			} else if(pin.transform.position.x < transform.position.x - 95){
				newPinsDown+=1;
				PinState[i] = "down";	
			}
		 } else {
			PinsUp--;
		 }
		}
		
		PinsUp = PinsUp - newPinsDown;
		return newPinsDown;
	}

	/// <summary>
	/// Refreshes the pin states first so that the gold count reflects the current lane.
	/// </summary>
	public int QuickGPCheck() {
		pinsKnockedDown();
		return GoldPinsKnockedDown();
	}

	public int GoldPinsKnockedDown(){

		int knockDowns = 0;
		int pId = 0;
		// Walking GPins visits each pin index exactly once, because it is a permutation. A gold
		// pin counts if it is down or off.
		for(int i = 0; i < 10; i++){
			pId = GPins[i];
			if(GoldPins[pId] > 0 && PinState[pId] != "up")
			  knockDowns++;
		}

		return knockDowns;
	}

	public int PinsUpCount() {
		 return PinsUp;
	}
	
	/// <summary>
	/// A pin holds up the result only if it is awake, moving faster than 3, and still within 500 of
	/// the rack in z and y. Pins that are off, or that have fallen far behind or below, are
	/// ignored.
	/// </summary>
	public bool AllPinsAsleep () {
		GameObject pin;
		for(int i = 0; i < 10; i++) {

			if(PinState[i] != "off") {

				pin = Pins[i];
				if (!pin.rigidbody.IsSleeping() && pin.rigidbody.velocity.magnitude > 3f && pin.transform.position.z > transform.position.z - 500  && pin.transform.position.y > transform.position.y - 500) {
					return false;	
				}
			}
		}

		return true;
			
	}

	/// <summary>
	/// The 7-10 split is checked before the other patterns. A found name is also stored in
	/// LevelControl.SplitName, which is left untouched when none is found.
	/// </summary>
	public string CheckForSplits() {

		Debug.Log("CHECK FOR SPLITS");
		string checkName710 = Is710Split();
		if(checkName710 != string.Empty) {
			LevelControl.SplitName = checkName710;
			return checkName710;
		}

		string checkname = IsSplit();
		if(checkname != string.Empty) {
			LevelControl.SplitName = checkname;
		}
		return checkname;
	}

	public void PinsResetFrame () {
		Debug.Log("ResetPins");
		//reset all pins.
		setPins();
		
		// setPins does not touch PinsUp, so it is restored to 10 here.
		PinsUp = 10;
		
		hideGoldPins();
		// Calling setGoldPins again reshuffles, and that second pick is the gold set
		// SetGoldPinsArray records.
		setGoldPins();
		SetGoldPinsArray();

		// Invoke calls the method by its name string, so renaming PinsResetFrameDone breaks this
		// render after 0.1 seconds.
		Invoke("PinsResetFrameDone", 0.1f);
	}

	private void PinsResetFrameDone() {
		PinCamera.camera.Render();
	}
	
	public void PinsResetPlayer () {
		Debug.Log("ResetPins");
		
		GameObject pin;
		int PinsUpNow = 0;
		for(int i  = 0; i < 10; i++){
		 pin = Pins[i];
		  // Pins that fell on this ball become "off", are deactivated and are dropped to y -5000,
		  // so later checks skip them.
		  if(PinState[i] == "down" || PinState[i] == "off") {
			//hide the pin
				PinState[i] = "off";
				pin.active = false;
				pin.transform.position = pin.transform.position.SetAxis("y", -5000);
		  } else {
			  // Standing pins are snapped to the rack height, and rotation is reset for every pin.
			  pin.transform.position = pin.transform.position.SetAxis("y", transform.position.y);
			  PinsUpNow++;
		  }

		  pin.transform.rotation = transform.rotation;
		  // Velocities are cleared only on non-kinematic bodies.
		  if(!pin.rigidbody.isKinematic) {
			  pin.rigidbody.velocity = Vector3.zero;
			  pin.rigidbody.angularVelocity = Vector3.zero;
		  }
		  pin.rigidbody.detectCollisions = true;
		}

		PinsUp = PinsUpNow;

		// Puts the surviving pins back on their rack spots once PinsUp is set to the standing
		// count.
		setUpPins();

		// The method is invoked by name, so the string must match PinsResetPlayerDone.
		Invoke("PinsResetPlayerDone", 0.1f);
	}

	private void PinsResetPlayerDone(){
		PinCamera.camera.Render();
	}
}
