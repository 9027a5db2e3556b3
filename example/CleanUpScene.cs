// The example host's part: the `CleanUp` scene (the stop between a game and the menu), built in code.
using UnityEngine;

public static class CleanUpScene {
	public static void Register() {
		EngineHost.RegisterScene("CleanUp", Build);
	}

	public static void Build() {
		new GameObject("CleanUp").AddComponent<CleanUp>();
	}
}
