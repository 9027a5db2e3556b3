// The example host's part: the prefabs for Resources.Load and the scenes' prefab fields, built in code.
using UnityEngine;

/// <summary>
/// Builds the prefabs once at registration and registers most of them with the engine. The four
/// static fields are read by code that runs later, for example MenuScene.Build reads
/// LevelIndicator.
/// </summary>
public static class Prefabs {
	public static GameObject LevelIndicator;
	public static GameObject PageIndicator;
	public static GameObject BallIcon;
	public static GameObject Shadow;

	public static void Register() {
		// Shadow must be built first because every Ball call stores it into
		// BallController.ShadowRef.
		Shadow = Drawn("Shadow");
		LevelIndicator = Sprite("LevelIndicator");
		LevelIndicator.AddComponent<UIStateToggleBtn>();
		LevelIndicator.AddComponent<IndSelectLevel>();
		PageIndicator = Sprite("PageIndicator");
		PageIndicator.AddComponent<UIStateToggleBtn>();
		PageIndicator.AddComponent<IndSelectPage>();
		BallIcon = Sprite("BallIcon");
		BallIcon.AddComponent<UIButton>();

		int custom = 0;
		// Resources.Load returns null if BowlingBalls is missing, and reading balls.text would
		// then throw.
		TextAsset balls = (TextAsset)Resources.Load("BowlingBalls");
		foreach (string line in balls.text.Split('\n')) {
			// The key is the trimmed text before the first colon, and lines with an empty key are
			// skipped.
			string key = line.Split(':')[0].Trim();
			if (key == "")
				continue;
			// Only lines containing "Type=Custom" take and advance the counter. For the lines "A:
			// Type=Std", "B: Type=Custom" and "C: Type=Custom", A gets -1, B gets 0 and C gets 1.
			EngineHost.RegisterPrefab("BowlingBalls/" + key, Ball(key, line.Contains("Type=Custom") ? custom++ : -1));
		}

		foreach (string name in new string[] { "Firework_01", "Firework_03", "WaterSurface_SplashUP", "WaterSurface_SplashRing", "FX_Slice_Flash" }) {
			// Each effect becomes a prefab with a ParticleSystem, registered under "Prefabs/" plus
			// its name.
			GameObject fx = EngineHost.CreatePrefab(name);
			fx.AddComponent<ParticleSystem>();
			EngineHost.RegisterPrefab("Prefabs/" + name, fx);
		}
		EngineHost.RegisterPrefab("Prefabs/Inflator", Drawn("Inflator"));
		EngineHost.RegisterPrefab("Prefabs/SplitterAttachment", Drawn("SplitterAttachment"));
	}

	static GameObject Drawn(string name) {
		GameObject go = EngineHost.CreatePrefab(name);
		// Each call makes a new material, so drawn prefabs share no material instance.
		go.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		return go;
	}

	// a drawn, clickable object
	static GameObject Sprite(string name) {
		GameObject go = Drawn(name);
		go.AddComponent<Collider>();
		return go;
	}

	// a ball: decal and main materials (both with the sphere map), body, collider, spin force, its scripts;
	// a custom ball (customIndex >= 0) also has CustomBall with its id and texture slot
	static GameObject Ball(string key, int customIndex) {
		GameObject ball = EngineHost.CreatePrefab(key);
		Material decal = new Material(Shader.Find("Ball/Decal"));
		Material main = new Material(Shader.Find("Ball/Main"));
		// Both ball materials get a null _SphereMap.
		decal.SetTexture("_SphereMap", null);
		main.SetTexture("_SphereMap", null);
		ball.AddComponent<Renderer>().sharedMaterials = new Material[] { decal, main };
		ball.AddComponent<Rigidbody>();
		// The collider radius comes from LanePhysics.BallRadius, so it matches the lane physics.
		ball.AddComponent<SphereCollider>().radius = LanePhysics.BallRadius;
		ball.AddComponent<ConstantForce>();
		BallController bc = ball.AddComponent<BallController>();
		bc.ShadowRef = Shadow;
		// Every ball gets its own SteeringArrow, parented to the ball so it moves with it.
		GameObject arrow = Drawn("SteeringArrow");
		arrow.transform.parent = ball.transform;
		bc.SteeringArrow = arrow;
		// ExtraObjects starts as two empty slots.
		ball.AddComponent<BallExtras>().ExtraObjects = new GameObject[2];
		ball.AddComponent<ChangeCubemap>();
		ball.AddComponent<LanePhysics.Ball>();
		if (customIndex >= 0) {
			CustomBall cb = ball.AddComponent<CustomBall>();
			cb.BallID = key;
			cb.BallIDIndex = customIndex;
			// The custom name is 1-based: index 0 becomes Custom_1.
			cb.CustomName = "Custom_" + (customIndex + 1);
		}
		return ball;
	}
}
