/*
 * Returns the vector with axis "x", "y" or "z" set to the value; any other name changes nothing,
 * and the caller's Vector3 is a copy.
 */
using UnityEngine;

public static class VectorExt {
	public static Vector3 SetAxis(this Vector3 v, string axis, float value) {
		if(axis == "x") {
			v.x = value;
		} else if(axis == "y") {
			v.y = value;
		} else if(axis == "z") {
			v.z = value;
		}
		return v;
	}
}
