using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules the game scene rests on: split names, golden pins, stats averages, power-up counts.
public class GameRulesTests {
	// a pin tipped over the way a struck pin falls (PinController reads its rotation as down)
	static void Down(GameObject pin) {
		pin.transform.rotation = Quaternion.AngleAxis(90f, Vector3.right) * pin.transform.rotation;
	}

	// every pin down but the standing ones (numbers 1-10), as the game reads them after a ball
	static void Leave(LevelController lc, params int[] standing) {
		List<GameObject> pins = lc.PinSetup.GetAllPins();
		for(int i = 0; i < 10; i++) {
			if(Array.IndexOf(standing, i + 1) < 0) {
				Down(pins[i]);
			}
		}
	}

	[Fact]
	public void SplitNamesFollowTheStandingPins() {
		LevelController lc = GameTests.Play("Bob");
		PinController pins = lc.PinSetup;
		object[][] cases = {
			new object[] { "7-10 Split", new int[] { 7, 10 } },
			new object[] { "2-10 Split", new int[] { 2, 10 } },
			new object[] { "Baby Split", new int[] { 2, 7 } },
			new object[] { "Christmas Tree", new int[] { 3, 7, 10 } },
			new object[] { "6-7-10 Split", new int[] { 6, 7, 10 } },
			new object[] { "Golden Gate", new int[] { 4, 6, 7, 10 } },
			new object[] { "Clothesline", new int[] { 1, 2, 4, 7 } },
			new object[] { "The Big Five", new int[] { 3, 4, 6, 7, 10 } },
			new object[] { "", new int[] { 1, 2 } },
			new object[] { "", new int[] { 10 } },
		};
		List<string> wrong = new List<string>();
		foreach(object[] c in cases) {
			pins.setPins();
			lc.SplitName = "";
			Leave(lc, (int[])c[1]);
			pins.pinsKnockedDown();
			string name = pins.CheckForSplits();
			if(name != (string)c[0] || lc.SplitName != name) {
				wrong.Add(string.Join("-", (int[])c[1]) + ": " + name + " / " + lc.SplitName);
			}
		}
		// a pin knocked off the deck sideways is down as well
		pins.setPins();
		Leave(lc, 7, 10, 1);
		pins.GetAllPins()[0].transform.position += Vector3.right * 100f;
		pins.pinsKnockedDown();
		Assert.Equal("7-10 Split", pins.CheckForSplits());
		Assert.Empty(wrong);
	}

	[Fact]
	public void ASevenTenSplitIsAnnouncedAsOne() {
		GameTests.Menu("Bob");
		TestHost.Do("click CheckBox_Commentary Press");
		LevelController lc = GameTests.Bowl();
		GameTests.Until(lc, "Hold");
		Leave(lc, 7, 10);
		lc.Player.ballReachedPinArea(lc.PinSetup.gameObject);
		string log = GameTests.Until(lc, "Continue") + TestHost.Do("wait 0.1");
		Assert.Equal("7-10 Split", lc.SplitType.Text);
		Assert.Contains("PlayAudio SPLIT710", log);
	}

	[Fact]
	public void GoldPinsPayTenForAStrikeFiveForASpareTimesTheSpinFactor() {
		LevelController lc = GameTests.Play("Bob");
		Down(GameTests.GoldPins(lc)[0]);
		lc.PinSetup.pinsKnockedDown();
		lc.ScoreGoldenPins("Strike");
		Assert.Equal("10", lc.GPFrameText.Text);
		lc.ScoreGoldenPins("Spare");
		Assert.Equal("5", lc.GPFrameText.Text);
		lc.ScoreGoldenPins("FrameOver");
		Assert.Equal("1", lc.GPFrameText.Text);

		// the spin meter: the spin (0-1) times the distance rolled, 1500 a step up to 3x; each ball adds
		// 1 + meter / 1500 to the player's spin total, which the stats page averages
		lc.GPSpinFactor = 1f;
		lc.UpdateSpinFactor(750f);
		lc.ScoreGoldenPins("Strike");
		lc.ScoreSpinGP("Strike");
		Assert.Equal("10", lc.GPFrameText.Text);
		Assert.Equal(1.5f, PlayerPrefs.GetFloat("User_1stSpinTotal"));
		lc.UpdateSpinFactor(750f);
		TestHost.Do("wait 0.2");
		Assert.Equal("2x", lc.GPMultiText.Text);
		lc.ScoreGoldenPins("Strike");
		lc.ScoreSpinGP("Strike");
		Assert.Equal("20", lc.GPFrameText.Text);
		lc.GPSpinFactor = 0.5f;
		lc.UpdateSpinFactor(6000f);
		TestHost.Do("wait 0.2");
		Assert.Equal("3x", lc.GPMultiText.Text);
		lc.ScoreGoldenPins("Spare");
		lc.ScoreSpinGP("Spare");
		Assert.Equal("15", lc.GPFrameText.Text);
	}

	[Fact]
	public void EachStrikeInARowAddsAGoldPinUpToTen() {
		LevelController lc = GameTests.Play("Bob");
		List<int> gold = new List<int>();
		while(lc.getState() != "GameOver") {
			gold.Add(GameTests.GoldPins(lc).Count);
			GameTests.Throw(lc, GameTests.Pocket);
		}
		Assert.Equal(new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 10 }, gold);
		Assert.Equal("Score: 300", lc.EndGameScore.Text);
	}

	[Fact]
	public void StatsAverageTheGamesPlayed() {
		LevelController lc = GameTests.Play("Bob");
		GameTests.Finish(lc);
		TestHost.Do("click ContinueBtn Press", "wait 1.5", "click MenuBtn Press", "wait 0.5", "click PlayButton Press", "click ReadyBtn Press");
		lc = GameTests.Bowl();
		GameTests.Until(lc, "Hold");
		GameTests.Throw(lc, GameTests.Pocket);
		GameTests.Finish(lc);
		TestHost.Do("click ContinueBtn Press", "wait 1.5", "click MenuBtn Press", "wait 0.5", "click PlayersButton Press",
			"click MenuNameSel/Name_Selection1 ShowStats");
		Assert.Equal("2", TestHost.Text("Stat_1/Score"));
		Assert.Equal("5", TestHost.Text("Stat_2/Score"));
		Assert.Equal("10", TestHost.Text("Stat_3/Score"));
		Assert.Equal("5", TestHost.Text("Stat_4/Score"));
		Assert.Equal("10", TestHost.Text("Stat_5/Score"));
		Assert.Equal("1", TestHost.Text("Stat_6/Score"));
		Assert.Equal("1", TestHost.Text("Stat_10/Score"));	// spin average: 1 (no spin) per ball
		Assert.Equal("38", TestHost.Text("Stat_9/Score"));	// gutter balls: 20 in the first game, 18 after the strike
	}

	// a recording of rotations alone replays sample by sample, from the first
	[Fact]
	public void AReplayOfRotationsAloneStepsThroughItsSamples() {
		TestHost.Start("Main_Menu");
		GameObject go = new GameObject("Spinner");
		TransformRecord tr = go.AddComponent<TransformRecord>();
		tr.RecordPosition = false;
		tr.LoopReplay = false;
		go.transform.rotation = Quaternion.AngleAxis(30f, Vector3.up);
		TestHost.Do("wait 0.1");
		go.transform.rotation = Quaternion.identity;
		TestHost.Do("wait 0.2");
		tr.StopRecording();
		tr.ReplayRecording();
		Assert.Equal(30f, go.transform.eulerAngles.y, 1);
		TestHost.Do("wait 0.3");
		Assert.Equal(0f, go.transform.eulerAngles.y, 1);
	}

	// a camera spot with no path under it: the camera is put there
	[Fact]
	public void ACameraSpotWithoutAPathTakesTheCameraThere() {
		TestHost.Start("Main_Menu");
		GameObject cams = new GameObject("Cams");
		GameObject spot = new GameObject("Spot");
		spot.transform.parent = cams.transform;
		spot.transform.position = new Vector3(10f, 20f, 30f);
		CamController cc = cams.AddComponent<CamController>();
		cc.DefaultLockObject = "";	// as the inspector leaves it
		cc.SetCurrentCamera(-1f);
		Assert.Equal(spot.transform.position, Camera.main.transform.position);
	}

	[Fact]
	public void APowerUpWithNoneLeftIsRefused() {
		LevelController lc = GameTests.Play("Bob");
		TestHost.Do("click PowerUpBtn Press");
		Assert.Equal("0", lc.PowerUpMgr.SplitCounter.Text);
		TestHost.Do("click SplitBtn Press", "click SteerBtn Press");
		Assert.True(lc.GetIsGamePaused());
		Assert.Equal("PowerUp_Panel", GameTests.Panel(lc.OptionsPanelMgr));
		Assert.Equal("", PlayerPrefs.GetString("CurrentPowerUp"));
	}
}
