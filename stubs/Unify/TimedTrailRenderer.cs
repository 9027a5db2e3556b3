// Replacement for the Unify community script TimedTrailRenderer (no trail is drawn here).
using UnityEngine;

public class TimedTrailRenderer : MonoBehaviour {
	// Clears the trail; with nothing drawn there are no trail points to clear.
	public void Reset() {
	}
}
