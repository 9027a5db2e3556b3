// Replacement for the Unify community script Mathfx (the interpolation called here).
using UnityEngine;

public class Mathfx {
	public static float Hermite(float start, float end, float value) {
		return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}
}
