// The example host's part: a scene per alley of the alley lists (lane, pins, camera paths, commentators, theme), built in code.
using UnityEngine;
using static SceneParts;

/// <summary>
/// Builds each alley scene in code. LanePhysics, and the game scripts added here, find several of
/// these objects by name ("LaneCollider", "gutter", "PinSetup", "Bottom", "BallStopPlane"), so
/// those names must stay as they are.
/// </summary>
public static class AlleyScenes {
	// units of about a quarter inch (PinSpacing is the inch): the foul line at z = 0 (GameScene.FoulLine), the head pin
	// LaneLength down the lane towards -z (full spin all the way fills the spin meter), the lane 41.5 inches wide
	public const float LaneLength = 3200f;
	/// <summary>
	/// The LaneCollider is built twice this wide (174), and LanePhysics treats a ball as off the
	/// lane once it is more than half that scale (87) from the collider's centre.
	/// </summary>
	public const float LaneHalfWidth = 87f;
	/// <summary>
	/// Each gutter's centre is 87 + 19.5 = 106.5 from the lane's centre, so it spans 87 to 126 on
	/// either side.
	/// </summary>
	public const float GutterWidth = 39f;
	/// <summary>
	/// Copied to PinController.PinSpacing, and every pin offset in Build is a multiple of it.
	/// </summary>
	public const float PinSpacing = 4.2f;

	/// <summary>
	/// Registers one scene per key in both text lists, each built on demand by Build with that key;
	/// each lambda captures its own loop variable.
	/// </summary>
	public static void Register() {
		foreach (string list in new string[] { "LevelsPC", "LevelsPCFree" }) {
			foreach (string line in ((TextAsset)Resources.Load(list)).text.Split('\n')) {
				// The key is the text before the first colon, trimmed, which also strips a
				// trailing carriage return: a line "Alley3: anything" gives "Alley3".
				string key = line.Split(':')[0].Trim();
				if (key != "")
					EngineHost.RegisterScene(key, () => Build(key));
			}
		}
	}

	/// <summary>
	/// PinSetup is built before the theme because Mineshaft looks up its "Bottom" child, and
	/// Cosmic's MoveMe names "BallStopPlane".
	/// </summary>
	public static void Build(string key) {
		// The head pin sits at (0, 0, -3200).
		Vector3 head = new Vector3(0f, 0f, -LaneLength);
		// deck is 3400, so the lane and gutters, centred at z = -1700, run from the foul line to
		// 200 past the head pin.
		float deck = LaneLength + 200f;
		Solid("LaneCollider", null, new Vector3(0f, 0f, -deck / 2f), new Vector3(2f * LaneHalfWidth, 1f, deck));
		// s takes only -1 and +1, giving one gutter at x = -106.5 and one at +106.5, 8 below the
		// lane.
		for (int s = -1; s <= 1; s += 2)
			Solid("gutter", null, new Vector3(s * (LaneHalfWidth + GutterWidth / 2f), -8f, -deck / 2f), new Vector3(GutterWidth, 1f, deck));

		// PinSetup: the pins (each with its gold and plain look), the planes the ball passes, the pin camera
		GameObject setupObj = new GameObject("PinSetup");
		setupObj.transform.position = head;
		PinController setup = setupObj.AddComponent<PinController>();
		setup.PinSpacing = PinSpacing;
		setup.PinMaterial = new Material(Shader.Find("Diffuse"));
		// A separate "Pin" directly under PinSetup at the head, apart from the ten numbered pins.
		setup.Pin = Solid("Pin", setupObj, head, Vector3.one);
		// Offsets in PinSpacing steps. The rows at 0, 6, 12 and 18 hold 1, 2, 3 and 4 pins; pin 7
		// (i = 6) lands at head + (18, 0, -18) × 4.2 = (75.6, 0, -3275.6).
		int[] side = { 0, 6, -6, 12, 0, -12, 18, 6, -6, -18 };
		int[] row = { 0, 6, 6, 12, 12, 12, 18, 18, 18, 18 };
		for (int i = 0; i < 10; i++) {
			GameObject pin = Solid("Pin_" + (i + 1), setupObj, head + new Vector3(side[i], 0f, -row[i]) * PinSpacing, Vector3.one);
			// LanePhysics reads and sets this Rigidbody's velocity when the pin is struck or
			// tipped.
			pin.AddComponent<Rigidbody>();
			pin.AddComponent<ChangeCubemap>();
			Solid("GPin", pin, pin.transform.position, Vector3.one);
			Solid("Pin", pin, pin.transform.position, Vector3.one);
		}
		// At z = -2700, 500 before the head pin, so a ball rolling towards -z crosses this plane
		// before any pin.
		Trigger("CamStopPlane", setupObj, head + new Vector3(0f, 0f, 500f));
		// At z = -3320, 120 past the head pin.
		Trigger("BallStopPlane", setupObj, head + new Vector3(0f, 0f, -120f));
		// At z = -3400; LanePhysics stops a ball crossing this z, and Mineshaft adds its spark
		// spawner here.
		Solid("Bottom", setupObj, head + new Vector3(0f, -30f, -200f), new Vector3(400f, 1f, 1f));
		GameObject pinCam = Obj("Pin_CloseUpCam", setupObj);
		// 200 above the head pin and 250 towards the foul line, aimed back at the pin.
		pinCam.transform.position = head + new Vector3(0f, 200f, 250f);
		pinCam.transform.LookAt(head);
		// Renders into a 256 × 256 texture with a 16-bit depth buffer instead of to the screen.
		pinCam.AddComponent<Camera>().targetTexture = new RenderTexture(256, 256, 16);
		Solid("Pin_UI", pinCam, pinCam.transform.position, Vector3.one).AddComponent<Pin_UI>();

		GameObject settingsObj = new GameObject("LevelSettings");
		LevelSettings settings = settingsObj.AddComponent<LevelSettings>();
		// A 4 × 4 placeholder named after the key; all but Retro alleys also use it as
		// RewardTexture.
		settings.SphereMap = new Texture2D(4, 4);
		settings.SphereMap.name = key + "_SphereMap";
		settings.UserMap = new Cubemap();
		settings.GameCenterID = "gutterball." + key;
		settings.Skybox = new Material(Shader.Find("RenderFX/Skybox"));
		settings.AmbientLight = new Color(0.4f, 0.4f, 0.4f, 1f);

		new GameObject("Commentators").AddComponent<CommentatorMgr>().CommentatorsRef = new string[] { "Commentator1", "Commentator2" };

		// the camera paths, each a CamController with its CamPathPosition children
		GameObject paths = new GameObject("CamPaths");
		// Intro and Transition both end at this point, and every path looks at the head pin.
		Vector3 start = GameScene.CameraStart;
		// Each path sweeps its points in the given order over the given seconds; Menu and EndGame
		// swing back and forth between their two points.
		Path(paths, "Menu", 20f, iTween.LoopType.pingPong, head, new Vector3(-300f, 250f, -2300f), new Vector3(300f, 250f, -2300f));
		Path(paths, "Intro", 4f, iTween.LoopType.none, head, new Vector3(0f, 500f, -3800f), new Vector3(0f, 300f, -1600f), start);
		Path(paths, "Replay1", 5f, iTween.LoopType.none, head, new Vector3(-130f, 100f, -500f), new Vector3(-130f, 100f, -2900f));
		Path(paths, "Replay2", 5f, iTween.LoopType.none, head, new Vector3(0f, 250f, -3650f), new Vector3(0f, 130f, -3400f));
		Path(paths, "EndGame", 15f, iTween.LoopType.pingPong, head, new Vector3(-300f, 400f, -1800f), new Vector3(300f, 400f, -1800f));
		Path(paths, "Transition", 4f, iTween.LoopType.none, head, new Vector3(0f, 300f, -2400f), start);

		// the theme: its script on LevelSettings (a child of the LevelController in a game, so it hears the game's messages)
		if (key.Contains("Barnyard"))
			Barnyard(settingsObj, head);
		else if (key.Contains("Vegas"))
			Vegas(settingsObj);
		else if (key.Contains("Cosmic"))
			Cosmic(settingsObj, head);
		else if (key.Contains("Mineshaft"))
			Mineshaft(settingsObj, setupObj);
		// The theme follows the first substring matched, in the order Barnyard, Vegas, Cosmic,
		// Mineshaft; a key matching none gets no theme script. The Retro check is separate from
		// the theme.
		if (!key.Contains("Retro"))
			settings.RewardTexture = settings.SphereMap;
	}

	static void Barnyard(GameObject settingsObj, Vector3 head) {
		BarnyardLevel b = settingsObj.AddComponent<BarnyardLevel>();
		b.ParticleSplash = Obj("ParticleSplash", settingsObj);
		b.ParticleSplash.AddComponent<ParticleEmitter>();
		b.ParticleSplash2 = Obj("ParticleSplash2", settingsObj);
		b.ParticleSplash2.AddComponent<ParticleEmitter>();
		b.ParticleSplash2.AddComponent<PositionConstraint>();
		GameObject dust = Obj("BallDust", settingsObj);
		b.BallDust = dust.AddComponent<PositionConstraint>();
		b.BallDustEmit = dust.AddComponent<ParticleEmitter>();
		// PackedSprite.PlayAnim(string) finds an animation by its index in this array and ignores
		// a name that is not in it.
		b.Monster = Solid("Monster", settingsObj, new Vector3(0f, 150f, -2100f), Vector3.one).AddComponent<PackedSprite>();
		b.Monster.animations = new string[] { "idle", "cheer", "laugh", "blink" };
		b.Sheeps = new Sheep[3];
		for (int i = 0; i < 3; i++) {
			// Three sheep at x = -200, 0 and 200, all at z = -2200.
			GameObject sheep = Solid("Sheep_" + (i + 1), settingsObj, new Vector3(-200f + 200f * i, 0f, -2200f), Vector3.one);
			sheep.AddComponent<PackedSprite>().animations = new string[] { "stand", "jump" };
			b.Sheeps[i] = sheep.AddComponent<Sheep>();
		}
		// At z = -3360, between BallStopPlane and Bottom, so a ball reaches the water only after
		// passing BallStopPlane.
		Trigger("Water", settingsObj, head + new Vector3(0f, -20f, -160f)).AddComponent<BarnyardWater>();
	}

	static void Vegas(GameObject settingsObj) {
		VegasLevel v = settingsObj.AddComponent<VegasLevel>();
		v.Lights = new GameObject[4];
		v.Lights2 = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// Four lights on each side at x = -150 and +150, spaced 300 apart from z = 0 down to z
			// = -900.
			v.Lights[i] = Solid("Light_" + (i + 1), settingsObj, new Vector3(-150f, 200f, -300f * i), Vector3.one);
			v.Lights2[i] = Solid("Light2_" + (i + 1), settingsObj, new Vector3(150f, 200f, -300f * i), Vector3.one);
		}
		ColorFlicker sign = Solid("VegasSign", settingsObj, new Vector3(0f, 300f, -2300f), Vector3.one).AddComponent<ColorFlicker>();
		sign.RandomColors = new Color[] { new Color(1f, 0f, 0f), new Color(1f, 1f, 0f), Color.cyan };
		Solid("NeonTube", settingsObj, new Vector3(0f, 250f, -2300f), Vector3.one).AddComponent<RenderFlicker>();
	}

	static void Cosmic(GameObject settingsObj, Vector3 head) {
		CosmicLevel c = settingsObj.AddComponent<CosmicLevel>();
		c.Blackhole = Solid("Blackhole", settingsObj, new Vector3(0f, 500f, -3000f), Vector3.one);
		c.Asteroids = new GameObject[5];
		c.AstScaleSpeeds = new float[5];
		c.AstPosOnly = new bool[5];
		for (int i = 0; i < 5; i++) {
			// Every orbit pivot sits at (0, 300, -1500), so the asteroids start 400, 500, 600, 700
			// and 800 to its side; AstPosOnly stays false for all five.
			GameObject orbit = Obj("Orbit_" + (i + 1), settingsObj);
			orbit.transform.position = new Vector3(0f, 300f, -1500f);
			c.Asteroids[i] = Solid("Asteroid_" + (i + 1), orbit, new Vector3(400f + 100f * i, 300f, -1500f), Vector3.one);
			c.AstScaleSpeeds[i] = 1f;
		}
		c.Alien = Solid("Alien", settingsObj, new Vector3(300f, -500f, -2500f), Vector3.one);
		Solid("AlienGlow", settingsObj, c.Alien.transform.position, Vector3.one).AddComponent<ScaleMatch>().Parent = c.Alien;
		Solid("Planet", settingsObj, new Vector3(-600f, 400f, -2800f), Vector3.one).AddComponent<Billboard>();
		// At the same spot as Barnyard's water, 160 past the head pin.
		GameObject portal = Trigger("Portal", settingsObj, head + new Vector3(0f, 0f, -160f));
		portal.AddComponent<CosmicPortal>().Spark = EngineHost.CreatePrefab("Spark");
		// Refers to the plane built in Build by name, so renaming "BallStopPlane" breaks this
		// link.
		portal.AddComponent<MoveMe>().Object = "BallStopPlane";
	}

	static void Mineshaft(GameObject settingsObj, GameObject setupObj) {
		MineshaftLevel m = settingsObj.AddComponent<MineshaftLevel>();
		m.Cart = Solid("Cart", settingsObj, new Vector3(-315f, 115f, 10f), Vector3.one);
		m.ShakeMe = Obj("ShakeMe", settingsObj);
		// transform.Find returns null without a "Bottom" child, and reading .gameObject then
		// throws, so setupObj must come from Build.
		SpawnOnCollision sparks = setupObj.transform.Find("Bottom").gameObject.AddComponent<SpawnOnCollision>();
		sparks.Spawn = EngineHost.CreatePrefab("Sparks");
		// Sparks spawn only for the object named "BowlingBall" and only above a relative speed of
		// 100.
		sparks.ObjectTrigger = "BowlingBall";
		sparks.MinMagnitude = 100f;
	}

	/// <summary>
	/// Builds parent/name (CamController) with a child name + "Path" (CamPathPosition). That child
	/// holds P0, P1 … at the given points in order, plus a LookAt child; Intro, for example, gets
	/// P0 to P2.
	/// </summary>
	static void Path(GameObject parent, string name, float time, iTween.LoopType loop, Vector3 lookAt, params Vector3[] points) {
		GameObject mgr = Obj(name, parent);
		mgr.AddComponent<CamController>();
		GameObject pos = Obj(name + "Path", mgr);
		CamPathPosition p = pos.AddComponent<CamPathPosition>();
		p.Time = time;
		p.Loop = loop;
		p.Positions = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++) {
			p.Positions[i] = Obj("P" + i, pos).transform;
			p.Positions[i].position = points[i];
		}
		Obj("LookAt", pos).transform.position = lookAt;
	}

	// a drawn object with a collider, at a world position and size (parent null: a scene root)
	static GameObject Solid(string name, GameObject parent, Vector3 position, Vector3 scale) {
		GameObject go = new GameObject(name);
		// The parent is set before the position, so the position is a world position; the scale,
		// though, stays relative to the parent's scale.
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.position = position;
		go.transform.localScale = scale;
		// Every object gets its own new material, so changing one object's colour leaves the rest
		// alone.
		go.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		go.AddComponent<Collider>();
		return go;
	}

	// a plane across the lane and gutters that raises OnTriggerEnter as a ball passes it (LanePhysics)
	static GameObject Trigger(string name, GameObject parent, Vector3 position) {
		// 300 wide, wider than the lane and both gutters together (252), and LanePhysics counts a
		// pass only within 150 of the plane's centre.
		GameObject go = Solid(name, parent, position, new Vector3(300f, 1f, 1f));
		// Solid has already added the collider, so it can be switched to a trigger here.
		go.collider.isTrigger = true;
		return go;
	}
}
