// Stand-in for the Localytics analytics plug-in (events are written to the log).
using UnityEngine;

public class LocalyticsBinding {
	public static void startSession(string key) {
		Debug.Log("Localytics session: " + key);
	}

	public static void tagEvent(string eventName) {
		Debug.Log("Localytics event: " + eventName);
	}
}
