// The example host's part: the `Player` scene (the game, the selected alley is loaded into it), built in code.
using UnityEngine;
using static SceneParts;

/// <summary>
/// Builds the game scene in code under one LevelController object: the player at the foul line, the
/// main camera, the sounds, the tutorial and the whole GUI. Each part it creates is stored into a
/// LevelController field or a field of a helper script. Some names are looked up again later, by
/// Build itself (GoldPinTotal, Replay_Panel, Rolling_SND) and by the host's Find, so renaming an
/// object here can break those lookups.
/// </summary>
public static class GameScene {
	// the foul line: the ball waits here, the lane runs towards -z (AlleyScenes has the lane)
	public static readonly Vector3 FoulLine = new Vector3(0f, 18f, 0f);
	/// <summary>
	/// LevelController's start position and the camera's real starting position both come from this
	/// one value, so the two agree on the first frame.
	/// </summary>
	public static readonly Vector3 CameraStart = new Vector3(0f, 90f, 400f);

	public static void Register() {
		// The builder is registered under "Player", which is the name Application.LoadLevel is
		// given, not "GameScene".
		EngineHost.RegisterScene("Player", Build);
		// LanePhysics.Enable runs once at registration rather than in Build, so loading the scene
		// again does not call it again.
		LanePhysics.Enable();
	}

	public static void Build() {
		// The controller comes first because nearly every later step either parents under lcObj or
		// stores into lc.
		GameObject lcObj = new GameObject("LevelController");
		LevelController lc = lcObj.AddComponent<LevelController>();
		lc.StartCameraPosition = CameraStart;
		lc.SpinMeterStartColor = new Color(1f, 1f, 0f);
		lc.SpinMeterEndColor = new Color(1f, 0f, 0f);

		GameObject player = new GameObject("Player");
		player.transform.position = FoulLine;
		// The player object is placed before its controller is attached and handed to
		// LevelController.
		lc.Player = player.AddComponent<PlayerController>();

		GameObject cam = Obj("Main Camera", lcObj);
		cam.tag = "MainCamera";
		cam.transform.position = CameraStart;
		// With the camera at z=400 and y=90, it looks down at the lane's far end, which lies at z
		// = -LaneLength at floor height, because the lane runs from the origin towards -z.
		cam.transform.LookAt(new Vector3(0f, 0f, -AlleyScenes.LaneLength));
		// The camera is a child of lcObj and is tagged MainCamera so that Unity's Camera.main can
		// find it.
		cam.AddComponent<Camera>().fieldOfView = 45f;
		cam.AddComponent<AudioListener>();
		cam.AddComponent<SmoothFollowLocked>();

		Sounds(lcObj, lc);
		Tutorial tut = Obj("Tutorial", lcObj).AddComponent<Tutorial>();
		tut.LevelControl = lc;
		tut.Hand = Sprite("Hand", tut.gameObject);
		tut.TutText = Text("TutText", tut.gameObject);
		tut.YouTubeBtn = Button("YouTubeBtn", tut.gameObject, tut, "OpenYoutubeVideo");
		tut.PowerBtn = Sprite("PowerBtn", tut.gameObject);
		tut.VideoBox = Obj("VideoBox", tut.gameObject);
		tut.VideoBoxBase = Sprite("VideoBoxBase", tut.VideoBox);
		tut.VideoTexture = Sprite("VideoTexture", tut.VideoBox);
		// TextureFiles and YoutubeLinks are parallel arrays of six and are filled in the same
		// loop, so a tip's index picks its entry in both.
		tut.TextureFiles = new MovieTexture[6];
		tut.YoutubeLinks = new string[6];
		for (int i = 0; i < 6; i++) {
			tut.TextureFiles[i] = new MovieTexture();
			// The tip names are 1-based: index 0 becomes Tip_1 and index 5 becomes Tip_6.
			tut.TextureFiles[i].name = "Tip_" + (i + 1);
			tut.YoutubeLinks[i] = "";
		}

		// the GUI: its camera, the HUD, the panels
		GameObject gui = Obj("GUI", lcObj);
		GameObject guiCam = Obj("GUI_Camera", gui);
		// The GUI has its own orthographic camera, separate from the perspective main camera
		// above.
		guiCam.AddComponent<Camera>().orthographic = true;
		guiCam.AddComponent<CameraMouseScreen>();
		guiCam.AddComponent<Camera_UI>();

		lc.SplitType = Text("SplitType", gui);
		lc.GoldpinTotal = Text("GoldpinTotal_Text", gui);
		lc.MenuBgk = Sprite("MenuBgk", gui);
		lc.HighLightButton = Sprite("HighLightButton", gui);
		lc.UserBkg = Sprite("UserBkg", gui);
		// The Etcetera component sits on the GUI root itself and is stored as lc.Email.
		lc.Email = gui.AddComponent<Etcetera>();
		GameObject rewards = Obj("Rewards", gui);
		// Each reward kind is a one-element array holding a sprite named after the kind plus
		// "Reward", for example StrikeReward, with an Animation on it.
		lc.StrikeRewards = Rewards("Strike", rewards);
		lc.SpareRewards = Rewards("Spare", rewards);
		lc.SplitRewards = Rewards("Split", rewards);
		lc.TurkeyRewards = Rewards("Turkey", rewards);
		// The shader is looked up by name through Shader.Find.
		lc.RewardMaterial = new Material(Shader.Find("Unlit/Transparent"));
		lc.DefaultRewardTexture = new Texture2D(4, 4);
		lc.DefaultRewardTexture.name = "DefaultReward";

		GameObject spin = Obj("SpinPanel", gui);
		// The spin panel sits 285 units below the GUI origin, and all of the spin meter parts are
		// its children.
		spin.transform.localPosition = new Vector3(0f, -285f, 0f);
		lc.SpinPanel = spin;
		lc.SpinMeter = Sprite("SpinMeter", spin);
		lc.SpinBase = Sprite("SpinBase", spin);
		// SpinBase is raised 65 units inside the panel, and SpinPlate is its child, so the plate
		// moves with it.
		lc.SpinBase.transform.localPosition = new Vector3(0f, 65f, 0f);
		lc.SpinPlate = Sprite("SpinPlate", lc.SpinBase);
		lc.SpinBar = Sprite("SpinBar", spin);
		lc.GPSpinBar = Sprite("GPSpinBar", spin);
		lc.PlayerFrameText = Text("PlayerFrameText", spin);
		lc.GPFrameText = Text("GPFrameText", spin);
		// The gold pin frame counter starts at "0" and the multiplier text at "1x" before any
		// play.
		lc.GPFrameText.Text = "0";
		lc.GPMultiText = Text("GPMultiText", spin);
		lc.GPMultiText.Text = "1x";
		lc.ScoreCardGPText = Sprite("ScoreCardGPText", spin);
		lc.SpinMeterParticleBar = Obj("SpinMeterParticleBar", spin).AddComponent<ParticleEmitter>();
		lc.SpinMeterParticleBar2 = Obj("SpinMeterParticleBar2", spin).AddComponent<ParticleEmitter>();
		// This particle object is made through EngineHost.CreatePrefab rather than Obj, so it is
		// not parented under the spin panel like the two emitter bars above.
		lc.SpinMeterParticle = EngineHost.CreatePrefab("SpinMeterParticle");
		lc.SpinMeterParticle.AddComponent<ParticleEmitter>();

		lc.AchievementMgr = Obj("Achievements", gui).AddComponent<Achievements>();
		// The popup panel is a sibling under gui, not a child of the Achievements object, and
		// PanelText is placed inside the popup.
		lc.AchievementMgr.Panel = Sprite("AchievementPopUp", gui);
		lc.AchievementMgr.PanelText = Text("PanelText", lc.AchievementMgr.Panel);
		lc.HighScoresMgr = Obj("High_Scores", gui).AddComponent<High_Scores>();
		lc.LocalHighScoreRef = Obj("LocalHighscore", gui).AddComponent<LocalHighscore>();

		// the final score cards, off the screen's left until the game is over
		GameObject endCards = Obj("EndCards", gui);
		// There is one end card per player, up to four.
		lc.EndScoreCards = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			lc.EndScoreCards[i] = ScoreCard("Player" + (i + 1) + "_Scorecard", endCards);
			// Every card starts at x = -600, and the cards step down 60 each: player 1 sits at
			// y=160, player 2 at 100, player 3 at 40 and player 4 at -20.
			lc.EndScoreCards[i].transform.localPosition = new Vector3(-600f, 160f - 60f * i, 0f);
		}

		GameObject panels = Obj("PanelMgr", gui);
		lc.PanelMgr = panels.AddComponent<UIPanelManager>();

		// Panel parents each panel under PanelMgr, which is the layout Program.OffScreenPanel
		// relies on when it asks which panel a manager is showing.
		GameObject left = Panel("Left_Panel", panels);
		lc.PinDisplay = left.AddComponent<LeftPanel>();
		lc.PinDisplay.NameText = Text("PlayerName", left);
		// PauseBtn sits under gui rather than inside a panel, so no panel manager hides it. Its
		// UIBtnChangePanel is given the game panel manager explicitly.
		PanelButton("PauseBtn", gui, "Options_Panel", lc, "PauseGame").GetComponent<UIBtnChangePanel>().panelManager = lc.PanelMgr;
		Button("PowerUpBtn", gui, lc, "PowerUpPause");

		// The score panel is a full score card made into a UIPanel by adding the component
		// afterwards.
		GameObject score = ScoreCard("Score_Panel", panels);
		score.AddComponent<UIPanel>();
		lc.ScorePanel = score;
		// The lookup depends on ScoreCard's child name "GoldPinTotal". If that name changed, Find
		// would return null and GetComponent would throw a NullReferenceException.
		lc.GPTotalText = score.transform.Find("GoldPinTotal").GetComponent<SpriteText>();

		Text("ReplayText", Panel("Replay_Panel", panels)).Text = "Replay";

		GameObject pre = Panel("PreGameOver_Panel", panels);
		lc.EndGameScore = Text("EndGameScore", pre);
		lc.EndGameGPins = Text("EndGameGPins", pre);
		lc.EndGameStrikes = Text("EndGameStrikes", pre);
		lc.EndGameSpares = Text("EndGameSpares", pre);
		// The name display is a sprite with DynamicFontSizeSpriteText added, and it is typed as
		// that component.
		lc.EndGameName = Sprite("EndGameName", pre).AddComponent<DynamicFontSizeSpriteText>();
		lc.DisplayBallParent = Obj("DisplayBallParent", pre);
		Button("ContinueBtn", pre, lc, "FinalGameOver");

		GameObject over = Panel("GameOver_Panel", panels);
		lc.EndTotalGoldPinsInfoText = Text("EndTotalGoldPinsInfoText", over);
		lc.EndPromptInfo = Text("EndPromptInfo", over);
		lc.GameCenterBtn = Sprite("GameCenterBtn", over);
		lc.AchievementBtn = Sprite("AchievementBtn", over);
		lc.HighScoreBtn = Sprite("HighScoreBtn", over);
		lc.InviteBtn = Sprite("InviteBtn", over);
		Button("SocialBtn", over, lc, "StartSocialEntry");
		Button("BackToEndGameBtn", over, lc, "GoBackToEndGameScreen");
		// The menu button loads the CleanUp scene, not Main_Menu directly.
		Sprite("MenuBtn", over).AddComponent<UIBtnLoadScene>().scene = "CleanUp";
		lc.AchievementMgr.ListText = Text("AchievementList", over);
		// There are ten local high score rows, Row_1 to Row_10, all direct children of the game
		// over panel.
		lc.LocalHighScoreRef.Rows = new SpriteText[10];
		for (int i = 0; i < 10; i++)
			lc.LocalHighScoreRef.Rows[i] = Text("Row_" + (i + 1), over);
		lc.SocialDialog = Sprite("SocialDialog", gui);
		// The social dialog hangs under gui at y = -400, outside the panel manager, so panel
		// switches do not hide it.
		lc.SocialDialog.transform.localPosition = new Vector3(0f, -400f, 0f);
		lc.OutputText = Text("OutputText", lc.SocialDialog);
		lc.OutputDetailText = Text("OutputDetailText", lc.SocialDialog);
		Button("EmailBtn", lc.SocialDialog, lc, "SubmitScoreToEmail");
		Button("FacebookBtn", lc.SocialDialog, lc, "SubmitScoreToFacebook");
		Button("TwitterBtn", lc.SocialDialog, lc, "SubmitScoreToTwitter");
		Button("CloseSocialBtn", lc.SocialDialog, lc, "HideSocialEntry");
		// The two check boxes get no target, and only their GameObjects are kept.
		lc.F_Checkbox = Toggle("F_Checkbox", lc.SocialDialog, null, "").gameObject;
		lc.T_Checkbox = Toggle("T_Checkbox", lc.SocialDialog, null, "").gameObject;

		GameObject tutorial = Panel("Confirm_Tutorial", panels);
		Button("SkipTutBtn", tutorial, lc, "SkipTut");
		Button("ShowTutBtn", tutorial, lc, "ShowTut");

		// the options (pause) panel and its own panel manager
		GameObject options = Panel("Options_Panel", panels);
		lc.GPBtn = Sprite("GPBtn", options);
		Button("ResumeBtn", options, lc, "UnPauseGame");
		GameObject optPanels = Obj("OptionsPanelMgr", options);
		lc.OptionsPanelMgr = optPanels.AddComponent<UIPanelManager>();
		// The order of this array matters: only indexes 0 and 1 are UIBtnChangePanel buttons and
		// get OptionsPanelMgr below. Indexes 2 and 3 are plain buttons, so moving an entry changes
		// which GetComponent calls find a component.
		lc.OptionsButtons = new GameObject[] { PanelButton("BallsBtn", options, "BallSelect_Panel", lc, "HLBtn1"),
			PanelButton("PowerUpsBtn", options, "PowerUp_Panel", lc, "HLBtn2"), Button("SettingsBtn", options, lc, "HLBtn3"),
			Button("HelpBtn", options, lc, "HLBtn4") };
		lc.OptionsButtons[0].GetComponent<UIBtnChangePanel>().panelManager = lc.OptionsPanelMgr;
		lc.OptionsButtons[1].GetComponent<UIBtnChangePanel>().panelManager = lc.OptionsPanelMgr;

		// The ball panel is created under optPanels, so PanelButton targets named
		// "BallSelect_Panel" resolve within the options manager.
		lc.BallSelectionMgr = BallChoice(Panel("BallSelect_Panel", optPanels), lc);
		GameObject powerUps = Panel("PowerUp_Panel", optPanels);
		lc.PowerUpMgr = powerUps.AddComponent<PowerBallMgr>();
		lc.PowerUpMgr.LevelControl = lc;
		// Each counter text is a child of its own power-up button, because Button returns the
		// button's object and Text parents under it.
		lc.PowerUpMgr.SplitCounter = Text("SplitCounter", Button("SplitBtn", powerUps, lc.PowerUpMgr, "PowerUpSplit"));
		lc.PowerUpMgr.SteerCounter = Text("SteerCounter", Button("SteerBtn", powerUps, lc.PowerUpMgr, "PowerUpSteer"));
		GameObject upgrade = Panel("Confirm_Upgrade", optPanels);
		Button("UpgradeCloseBtn", upgrade, lc, "UnPauseGame");
		GameObject noGP = Panel("Confirm_NoGP", optPanels);
		// The no-gold-pins close button only switches back to the ball panel and names no target.
		PanelButton("NoGPCloseBtn", noGP, "BallSelect_Panel", null, "");
		// lc.Panels holds these three in this order: power-ups, upgrade confirm, no gold pins.
		lc.Panels = new GameObject[] { powerUps, upgrade, noGP };

		// the panels wait out of sight until brought in (the ball panel's script still starts)
		foreach (GameObject p in new GameObject[] { left, score, pre, over, tutorial, lc.PanelMgr.transform.Find("Replay_Panel").gameObject })
			p.SetActiveRecursively(false);
		// The options panel is switched off only at its root with .active, unlike the recursive
		// call above, so its children keep their own active flags.
		options.active = false;
	}

	// the sounds LevelController and the balls ask for by name, with the tags Init sets the volumes by
	static void Sounds(GameObject lcObj, LevelController lc) {
		// Every name in this list gets a playState tagged "Sound", and the tag is what Init sets
		// volumes by.
		GameObject sounds = Obj("Sounds", lcObj);
		string[] names = { "Contact_SND", "Rolling_SND", "Gutter_SND", "BasketballBounce_SND", "Net_SND", "Perfect_SND",
			"1_Pin_SND", "2_Pin_SND", "4_Pin_SND", "6_Pin_SND", "10_Pin_SND", "1_GoldPin_SND", "2_GoldPin_SND",
			"3_GoldPin_SND", "SpinMeter1_SND", "SpinMeter2_SND" };
		foreach (string n in names)
			Sound<playState>(n, sounds, "Sound");
		// Rolling_SND is found again by name, so it must stay in the names list above.
		lc.Rolling_SND = sounds.transform.Find("Rolling_SND").GetComponent<playState>();
		Sound<playState>("Music", sounds, "Music");
		Sound<playState>("Voice_SND", sounds, "Voice");
		Sound<playState>("Commentator_SND", sounds, "Commentators");
		foreach (string n in new string[] { "CrowdTrigger_SND", "Cheer_SND", "Crowd_Rolling" })
			Sound<TriggerState>(n, sounds, "Sound").sounds = new AudioClip[] { Clip(n + "_01") };
		// the crowd cheers as the ball passes the middle of the lane
		GameObject crowd = sounds.transform.Find("CrowdTrigger_SND").gameObject;
		// This places the trigger halfway down the lane. With a lane length of 1000 it sits at z =
		// -500, and it is 400 wide on x so the ball cannot pass beside it.
		crowd.transform.position = new Vector3(0f, 0f, -AlleyScenes.LaneLength / 2f);
		crowd.transform.localScale = new Vector3(400f, 1f, 1f);
		// The collider is a trigger, so the ball passes through it instead of bouncing off.
		crowd.AddComponent<Collider>().isTrigger = true;
	}

	static GameObject[] Rewards(string kind, GameObject parent) {
		GameObject go = Sprite(kind + "Reward", parent);
		go.AddComponent<Animation>();
		return new GameObject[] { go };
	}

	// ScoreCardName, ScoreFrame_1...10 with Set_1, Set_2 (and Set_3 in the tenth), GoldPinTotal
	static GameObject ScoreCard(string name, GameObject parent) {
		GameObject card = Obj(name, parent);
		Text("ScoreCardName", card);
		for (int i = 1; i <= 10; i++) {
			GameObject frame = Text("ScoreFrame_" + i, card).gameObject;
			frame.transform.localPosition = new Vector3(60f * i, 0f, 0f);
			Text("Set_1", frame);
			Text("Set_2", frame);
			if (i == 10)
				Text("Set_3", frame);
		}
		Text("GoldPinTotal", card);
		return card;
	}

	// the ball choice while paused (as on the menu's ball panel)
	static BallSelection BallChoice(GameObject panel, LevelController lc) {
		// The AudioSource goes on before BallSelection on the same object.
		panel.AddComponent<AudioSource>();
		BallSelection balls = panel.AddComponent<BallSelection>();
		balls.LevelControl = lc;
		// The panel reuses the GUI's gold pin text, so both write to the same SpriteText.
		balls.GoldpinTotal = lc.GoldpinTotal;
		// The shared ball-panel contents are filled in before SelectBtn is set, and SelectBtn
		// calls SelectUnPause on the level controller.
		BallPanel(balls);
		balls.SelectBtn = Button("BallSelectBtn", panel, lc, "SelectUnPause");
		return balls;
	}
}
