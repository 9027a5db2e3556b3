using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game scene, played as a player plays it: the menu, clicks, typing, drags.
public class GameTests {
	public const string Pocket = "drag 512 100 549 600 0.5";	// rolls into the 1-3 pocket: a strike on a full rack
	public const string Gutter = "drag 512 100 112 500 0.1";	// rolls off the lane's side
	public const string Tap = "drag 512 400 512 400 0.02";	// a click of the mouse anywhere

	// A first launch: a new player per name (a slot of the Players panel, the name typed), then Ready.
	internal static void Menu(string names) {
		TestHost.Start("Main_Menu");
		MenuTests.ToOptions(names.Split(' '));
	}

	// Bowl on the Options panel: the Player scene with the selected alley.
	internal static LevelController Bowl() {
		TestHost.Do("click BowlBtn Press", "wait 0.1");
		return TestHost.Find<LevelController>();
	}

	internal static LevelController Play(string names) {
		Menu(names);
		LevelController lc = Bowl();
		Until(lc, "Hold");
		return lc;
	}

	// Frames until the game is in one of the states (at most 30 s); returns the log.
	internal static string Until(LevelController lc, params string[] states) {
		string log = "";
		for(int i = 0; i < 1500 && Array.IndexOf(states, lc.getState()) < 0; i++) {
			log += TestHost.Do("wait 0.02");
		}
		Assert.Contains(lc.getState(), states);
		return log;
	}

	// Each of the lines in this order in the log.
	internal static void InOrder(string log, params string[] lines) {
		int at = 0;
		foreach(string l in lines) {
			at = log.IndexOf(l, at);
			Assert.True(at >= 0, l + " missing or out of order in:\n" + log);
		}
	}

	internal static string Panel(UIPanelManager m) {
		return m.CurrentPanel != null ? m.CurrentPanel.name : "none";
	}

	internal static List<GameObject> GoldPins(LevelController lc) {
		return lc.PinSetup.GetAllPins().FindAll(p => p.transform.Find("GPin").localPosition.z == 0f);
	}

	static string Card(int frame, string set) {
		return TestHost.Text("Score_Panel/ScoreFrame_" + frame + (set == "" ? "" : "/" + set));
	}

	// A game with the power-ups had before (no code here grants them).
	internal static LevelController PlayWithPowerUps(int split, int steer) {
		Menu("Bob");
		PlayerPrefs.SetInt("PowerUpSplit", split);
		PlayerPrefs.SetInt("PowerUpSteer", steer);
		LevelController lc = Bowl();
		Until(lc, "Hold");
		return lc;
	}

	// A ball thrown, then frames until the next ball waits (a click skips the replay) or the game is over.
	internal static void Throw(LevelController lc, string drag) {
		TestHost.Do(drag);
		Until(lc, "Hold", "Replay", "GameOver");
		if(lc.getState() == "Replay") {
			TestHost.Do(Tap);
			Until(lc, "Hold", "GameOver");
		}
	}

	// Gutter balls until the game is over.
	internal static void Finish(LevelController lc) {
		while(lc.getState() != "GameOver") {
			Throw(lc, Gutter);
		}
	}

	[Fact]
	public void GameStartsWithTheTutorialQuestionThenTheIntroThenTheBall() {
		Menu("Bob");
		TestHost.Do("click CheckBox_Tutorial Press");
		LevelController lc = Bowl();
		TestHost.Do("wait 0.2");
		Assert.Equal("Confirm_Tutorial", Panel(lc.PanelMgr));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Bob", TestHost.Text("Score_Panel/ScoreCardName"));
		Assert.Equal("Bob", lc.PinDisplay.CurrentName);
		Assert.Same(lc.transform, GameObject.Find("PinSetup").transform.parent);

		TestHost.Do("click SkipTutBtn Press", "wait 0.5");
		Assert.Equal(0, PlayerPrefs.GetInt("TUTORIAL"));
		Assert.Equal("Intro", lc.getState());
		Assert.NotEqual(GameScene.CameraStart, Camera.main.transform.position);
		Until(lc, "Hold");
		Assert.Equal(GameScene.FoulLine, lc.Player.BowlingBall.transform.position);
		Assert.Equal(GameScene.CameraStart, Camera.main.transform.position);
	}

	[Fact]
	public void ADragThrowsTheBallAndAGutterBallScoresNothing() {
		LevelController lc = Play("Bob");
		string log = TestHost.Do(Gutter, "wait 0.3");
		Assert.True(Camera.main.transform.position.z < GameScene.CameraStart.z - 50f);
		log += Until(lc, "Hold");
		InOrder(log, "state: Moving", "state: Aiming", "state: Charging", "state: Throw", "state: Rolling", "state: Gutterball",
			"state: Continue", "state: Hold");
		Assert.Equal("-", Card(1, "Set_1"));

		// with the follow mode unticked in the player's name entry, the camera stays
		TestHost.Start("Main_Menu");
		TestHost.Do("click PlayButton Press", "click GameNameSel/Name_Selection1 SelectForGame", "click CheckBox_FollowMode Press", "type Ann",
			"click ReadyBtn Press");
		lc = Bowl();
		Until(lc, "Hold");
		TestHost.Do(Gutter, "wait 0.3");
		Assert.Equal(GameScene.CameraStart, Camera.main.transform.position);
	}

	// a ball that comes to rest on the lane ends its roll once
	[Fact]
	public void ABallThatStopsOnTheLaneEndsTheRoll() {
		LevelController lc = Play("Bob");
		TestHost.Do("drag 512 100 512 600 0.5", "wait 0.3");
		lc.Player.BowlingBall.rigidbody.velocity = Vector3.zero;
		TestHost.Do("wait 0.2");
		Assert.Equal(0, lc.Player.InPlayBalls);
		Assert.Equal("Gutterball", lc.getState());
	}

	// press, a path up that bends right off its aim line, release: the ball spins and the spin meter fills
	[Fact]
	public void ABentSwipeSpinsTheBallAndFillsTheSpinMeter() {
		LevelController lc = Play("Bob");
		TestHost.Do("move 512 100", "press", "move 512 120", "wait 0.02", "move 512 160", "wait 0.02", "move 750 500", "wait 0.2", "release");
		Assert.True(lc.Player.BowlingBall.rigidbody.angularVelocity.z > 0f);
		TestHost.Do("wait 3");
		Assert.Equal("3x", lc.GPMultiText.Text);
		Assert.Equal(3f, PlayerPrefs.GetFloat("User_1stSpinTotal"));
	}

	[Fact]
	public void WithSteeringOnTheMouseSteersTheRollingBall() {
		TestHost.Start("Main_Menu");
		TestHost.Do("click PlayButton Press", "click GameNameSel/Name_Selection1 SelectForGame", "click CheckBox_Steering Press", "type Ann",
			"click ReadyBtn Press");
		LevelController lc = Bowl();
		Until(lc, "Hold");
		TestHost.Do("drag 512 100 512 600 0.5", "move 1000 300", "wait 1.5");
		Assert.True(lc.Player.BowlingBall.transform.position.x < GameScene.FoulLine.x - 3f);	// screen right is the lane's -x
	}

	[Fact]
	public void TheScoreCardShowsStrikesSparesMissesAndTotals() {
		LevelController lc = Play("Bob");
		foreach(string ball in new string[] { Pocket, Gutter, Pocket, Gutter, Gutter }) {
			Throw(lc, ball);
		}
		Assert.Equal("X", Card(1, "Set_2"));
		Assert.Equal("20", Card(1, ""));
		Assert.Equal("-", Card(2, "Set_1"));
		Assert.Equal("/", Card(2, "Set_2"));
		Assert.Equal("30", Card(2, ""));
		Assert.Equal("-", Card(3, "Set_2"));
		Assert.Equal("30", Card(3, ""));
		Assert.Equal("Score:30", lc.PlayerFrameText.Text);
	}

	[Fact]
	public void ASplitIsNamedCountedAndItsPickupCounted() {
		LevelController lc = Play("Bob");
		TestHost.Do("drag 512 100 610 600 0.5");
		Until(lc, "Continue");
		Assert.Equal("Clothesline", lc.SplitType.Text);
		Assert.True(lc.SplitRewards[0].active);
		Assert.Equal(1, PlayerPrefs.GetInt("User_1stSplitTotal"));
		Until(lc, "Hold");
		TestHost.Do("drag 512 100 460 600 0.5");
		Until(lc, "Replay");
		Assert.Equal("6", Card(1, "Set_1"));
		Assert.Equal("/", Card(1, "Set_2"));
		Assert.Equal(1, PlayerPrefs.GetInt("User_1stSplitPicksTotal"));
		Assert.Equal(0, lc.PinSetup.PinsUpCount());	// the pins cleared after the first ball stand no more
	}

	[Fact]
	public void AStrikeOnTheGoldPinEarnsTen() {
		LevelController lc = Play("Bob");
		Assert.Single(GoldPins(lc));
		TestHost.Do(Pocket);
		Until(lc, "ScoreCard");
		Assert.Equal("10", lc.GPFrameText.Text);
		Until(lc, "Hold");
		Assert.Equal("10", TestHost.Text("Score_Panel/GoldPinTotal"));
	}

	[Fact]
	public void AReplayRewindsBallAndPinsAndAClickSkipsIt() {
		LevelController lc = Play("Bob");
		TestHost.Do(Pocket);
		Until(lc, "Replay");
		TestHost.Do("wait 0.1");
		Assert.Equal("Replay_Panel", Panel(lc.PanelMgr));
		Assert.True(lc.Player.BowlingBall.transform.position.z > lc.PinSetup.transform.position.z + 100f);
		Assert.True(lc.PinSetup.GetAllPins().TrueForAll(p => Mathf.Abs(p.transform.rotation.x) < 0.25f && Mathf.Abs(p.transform.rotation.z) < 0.25f));
		TestHost.Do(Tap);
		Assert.Equal("Hold", lc.getState());
		Assert.Equal("X", Card(1, "Set_2"));
	}

	[Fact]
	public void TwoPlayersTakeTurnsFrameByFrame() {
		LevelController lc = Play("Bob Ann");
		Throw(lc, Gutter);
		Assert.Equal("Bob", lc.PinDisplay.CurrentName);
		Throw(lc, Gutter);
		Assert.Equal("Ann", lc.PinDisplay.CurrentName);
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentPlayer"));
		Assert.Equal("Ann", TestHost.Text("Score_Panel/ScoreCardName"));
		Throw(lc, Gutter);
		Throw(lc, Gutter);
		Assert.Equal("Bob", lc.PinDisplay.CurrentName);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentPlayer"));
		Assert.Equal("0", Card(1, ""));
		Assert.Equal("", Card(2, "Set_1"));
	}

	[Fact]
	public void APowerUpChosenWhilePausedActsOnAClickWhileTheBallRolls() {
		LevelController lc = PlayWithPowerUps(2, 1);
		TestHost.Do("click PowerUpBtn Press");
		Assert.Equal("PowerUp_Panel", Panel(lc.OptionsPanelMgr));
		Assert.Equal("2", lc.PowerUpMgr.SplitCounter.Text);
		TestHost.Do("click SplitBtn Press");
		Assert.False(lc.GetIsGamePaused());
		TestHost.Do(Pocket);
		Assert.NotNull(lc.Player.BowlingBall.GetComponent<PowerUpSplit>());
		TestHost.Do("wait 0.7", Tap, "wait 0.5");
		List<BallController> balls = new List<BallController>((BallController[])UnityEngine.Object.FindObjectsOfType(typeof(BallController))).FindAll(b => b.name == "BowlingBall" && b.gameObject.active);
		Assert.Equal(3, balls.FindAll(b => b.transform.localScale.x < 1f).Count);
		Assert.Equal(1, PlayerPrefs.GetInt("PowerUpSplit"));
		Assert.Equal(1, PlayerPrefs.GetInt("User_1stPowerUpsUsed"));
		Until(lc, "Hold");
		Assert.Null(lc.Player.BowlingBall.GetComponent<PowerUpSplit>());

		// the inflator: a click while rolling makes the ball big
		TestHost.Do("click PowerUpBtn Press", "click SteerBtn Press", Pocket);
		Assert.NotNull(lc.Player.BowlingBall.GetComponent<PowerUpSteer>());
		TestHost.Do("wait 0.7", Tap, "wait 0.5");
		Assert.True(lc.Player.BowlingBall.transform.localScale.x > 1f);
		Assert.Equal(0, PlayerPrefs.GetInt("PowerUpSteer"));
		Assert.Equal(2, PlayerPrefs.GetInt("User_1stPowerUpsUsed"));
	}

	// a power-up chosen but never clicked plays no part in the replay
	[Fact]
	public void AReplayShowsNoPowerUpThatWasNotUsed() {
		LevelController lc = PlayWithPowerUps(1, 1);
		Vector3 scale = lc.Player.BowlingBall.transform.localScale;
		TestHost.Do("click PowerUpBtn Press", "click SplitBtn Press", Pocket);
		Until(lc, "Replay");
		TestHost.Do("wait 0.1");
		Assert.True(lc.Player.BowlingBall.renderer.enabled);
		Assert.Single(Array.FindAll((BallController[])UnityEngine.Object.FindObjectsOfType(typeof(BallController)), b => b.name == "BowlingBall"));
		TestHost.Do(Tap);
		Until(lc, "Hold");
		TestHost.Do("click PowerUpBtn Press", "click SteerBtn Press", Pocket);
		Until(lc, "Replay");
		TestHost.Do("wait 0.1");
		Assert.Equal(scale, lc.Player.BowlingBall.transform.localScale);
		Assert.Equal(1, PlayerPrefs.GetInt("PowerUpSteer"));
	}

	[Fact]
	public void PauseStopsTheThrowAndAnotherBallCanBeChosen() {
		LevelController lc = Play("Bob");
		BallController before = PlayerController.BallCtrl;
		TestHost.Do("click PauseBtn Press");
		Assert.True(lc.GetIsGamePaused());
		Assert.Equal("Options_Panel", Panel(lc.PanelMgr));
		Assert.Equal("BallSelect_Panel", Panel(lc.OptionsPanelMgr));
		TestHost.Do(Pocket);
		Assert.Equal("Hold", lc.getState());
		TestHost.Do("click BallPages/Page_0/BowlingBall_3 Press", "click BallSelectBtn Press");
		Assert.False(lc.GetIsGamePaused());
		Assert.Equal("Left_Panel", Panel(lc.PanelMgr));
		Assert.Equal("BowlingBall_3", PlayerPrefs.GetString("User_1stLastBall"));
		TestHost.Do(Gutter);
		Until(lc, "Hold");
		Assert.NotSame(before, PlayerController.BallCtrl);
	}

	[Fact]
	public void GameOverShowsTheWinnerThenStoresTheStats() {
		LevelController lc = Play("Bob");
		Throw(lc, Pocket);
		Finish(lc);
		TestHost.Do("wait 0.5");
		Assert.Equal("PreGameOver_Panel", Panel(lc.PanelMgr));
		Assert.Equal("Score: 10", lc.EndGameScore.Text);
		Assert.Equal("Strikes: 1", lc.EndGameStrikes.Text);
		Assert.Equal("Bob", lc.EndGameName.Text);
		Assert.Equal("BowlingBall_17", lc.DisplayBallParent.transform.GetChild(0).name);
		TestHost.Do("click ContinueBtn Press", "wait 1.5");
		Assert.Equal("GameOver_Panel", Panel(lc.PanelMgr));
		Assert.Equal(0f, lc.EndScoreCards[0].transform.localPosition.x, 1);
		Assert.Equal(1, PlayerPrefs.GetInt("User_1stTotalGamesPlayed"));
		Assert.Equal(10, PlayerPrefs.GetInt("User_1stHighScore"));
		Assert.Equal(10, PlayerPrefs.GetInt("User_1stGPHigh"));
		Assert.Equal(10, PlayerPrefs.GetInt("skPinsEarned"));
		Assert.Equal("Bob", PlayerPrefs.GetString("HS_01_Retro_AlleyA_0Name"));
	}

	[Fact]
	public void CommentatorsAndSoundsFollowTheSettings() {
		Menu("Bob");
		TestHost.Do("click CheckBox_Sound Press", "click CheckBox_Commentary Press", "click CheckBox_Music Press");
		LevelController lc = Bowl();
		string log = Until(lc, "Hold");
		Assert.Equal(1f, GameObject.Find("Commentator_SND").audio.volume);
		Assert.Equal(0.4f, GameObject.Find("Music").audio.volume);
		Assert.Equal(1f, GameObject.Find("Gutter_SND").audio.volume);
		Assert.Contains("PlayAudio INTRO", log);
		TestHost.Do(Pocket);
		log = Until(lc, "Strike");
		Assert.True(GameObject.Find("Cheer_SND").audio.isPlaying);
		Assert.Contains("PlayAudio STRIKE", log + TestHost.Do("wait 0.1"));
	}

	[Fact]
	public void TheTutorialShowsTheNextTipWhileTheBallIsHeld() {
		Menu("Bob");
		TestHost.Do("click CheckBox_Tutorial Press");
		LevelController lc = Bowl();
		TestHost.Do("wait 0.2", "click ShowTutBtn Press");
		Until(lc, "Hold");
		Tutorial tut = TestHost.Find<Tutorial>();
		Assert.False(tut.VideoBox.active);
		TestHost.Do(Gutter);
		Until(lc, "Hold");
		TestHost.Do("wait 0.6");
		Assert.True(tut.VideoBox.active);
		Assert.Equal("Tip_1", tut.VideoTexture.renderer.material.mainTexture.name);
		Assert.Equal(1f, tut.VideoTexture.renderer.material.color.a);
		TestHost.Do(Gutter, "wait 0.3");
		Assert.Equal(0f, tut.VideoTexture.renderer.material.color.a);
		Until(lc, "Hold");
		Assert.Equal("Tip_2", tut.VideoTexture.renderer.material.mainTexture.name);
	}

	[Fact]
	public void EachThemedAlleyLoadsWithItsThemeAtWork() {
		string[] themes = { "02_Barnyard_Alley", "03_Vegas_Alley", "04_Cosmic_Alley", "05_Mineshaft_Alley" };
		for(int i = 0; i < themes.Length; i++) {
			Menu("Bob");
			PlayerPrefs.SetInt("skPinsEarned", 10000);	// earned in earlier games
			for(int n = 0; n <= i; n++) {
				TestHost.Do("click NextLevelBtn Press");
			}
			TestHost.Do("click UnlockBtn Press");
			LevelController lc = Bowl();
			Until(lc, "Hold");
			Assert.Equal(themes[i], PlayerPrefs.GetString("SelectedLevel"));
			GameObject settings = GameObject.Find("LevelSettings");
			Assert.Same(lc.transform, settings.transform.parent);
			if(i == 0) {
				TestHost.Do(Gutter);
				Until(lc, "Gutterball");
				BarnyardLevel b = settings.GetComponent<BarnyardLevel>();
				Assert.Equal(2, b.Monster.CurAnimIndex);
				Assert.Same(lc.Player.BowlingBall, b.ParticleSplash2.GetComponent<PositionConstraint>().Parent);
			} else if(i == 1) {
				TestHost.Do(Gutter);
				Until(lc, "Gutterball");
				VegasLevel v = settings.GetComponent<VegasLevel>();
				Assert.True(Array.TrueForAll(v.Lights, l => l.renderer.enabled) && Array.TrueForAll(v.Lights2, l => l.renderer.enabled));
			} else if(i == 2) {
				Quaternion orbit = GameObject.Find("Orbit_5").transform.rotation;
				settings.GetComponent<CosmicLevel>().Alien.transform.localScale = new Vector3(2f, 3f, 2f);	// the alien grown
				TestHost.Do("wait 1");
				Assert.NotEqual(orbit, GameObject.Find("Orbit_5").transform.rotation);
				Assert.Equal(new Vector3(2f, 3f, 2f), GameObject.Find("AlienGlow").transform.localScale);	// its glow with it
			} else {
				MineshaftLevel m = settings.GetComponent<MineshaftLevel>();
				for(int s = 0; s < 1600 && !m.CartRolling; s++) {
					TestHost.Do("wait 0.02");
				}
				Assert.True(m.CartRolling);
			}
		}
	}

	[Fact]
	public void TheScoreCanBeSharedByEmailAndFacebookAndTwitterReportTheirError() {
		LevelController lc = Play("Bob");
		Finish(lc);
		TestHost.Do("click ContinueBtn Press", "click SocialBtn Press", "wait 0.6");
		Assert.Equal(0f, lc.SocialDialog.transform.localPosition.y, 1);
		TestHost.Do("click FacebookBtn Press");
		Assert.Equal("Submitting to Facebook...", lc.OutputText.Text);
		TestHost.Do("wait 0.2");
		Assert.Equal("Error", lc.OutputText.Text);
		Assert.Equal("Not signed in to Facebook.", lc.OutputDetailText.Text);
		TestHost.Do("click TwitterBtn Press", "wait 0.2");
		Assert.Equal("Not signed in to Twitter.", lc.OutputDetailText.Text);
		string log = TestHost.Do("click EmailBtn Press", "wait 1.2");
		Assert.Equal(-400f, lc.SocialDialog.transform.localPosition.y, 1);
		Assert.Contains("Tell A Friend Screenshot: Gutterball - Golden Pin Bowling", log);
	}
}
