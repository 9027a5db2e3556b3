/*
 * Plays through the menu scene as a player would: launching, making and choosing players, picking
 * alleys and balls, settings, the store, news, achievements, sharing, starting a game, returning
 * from one, and the splash screen. The static helpers (Launch, ToOptions, Panel, Active, Toggle)
 * drive the scene through TestHost and Program.Find, and MenuRulesTests reuses them. State
 * persists in PlayerPrefs, so several tests write keys as earlier sessions would have left them
 * and reload Main_Menu before checking what the menu shows. Waits give the menu's timed moves,
 * fades and loads time to finish before asserts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu scene, the way back to the menu and the splash, used as a player uses them.
public class MenuTests {
	// A first launch, with golden pins earned in games before when pins > 0.
	internal static void Launch(int pins = 0) {
		// The earned pins are written after the first start, then the menu is loaded again so it
		// reads them.
		TestHost.Start("Main_Menu");
		if(pins > 0) {
			PlayerPrefs.SetInt("skPinsEarned", pins);
			TestHost.Do("load Main_Menu");
		}
		// The 0.3 second wait lets the menu finish starting before any clicks are sent.
		TestHost.Do("wait 0.3");
	}

	// Play: each new player made and chosen in the game's list, then Ready: the Options screen.
	internal static void ToOptions(params string[] names) {
		// Name slot i + 1 is chosen for the game and the typed name both creates and confirms that
		// player.
		TestHost.Do("click PlayButton Press");
		for(int i = 0; i < names.Length; i++) {
			TestHost.Do("click GameNameSel/Name_Selection" + (i + 1) + " SelectForGame", "type " + names[i]);
		}
		TestHost.Do("click ReadyBtn Press");
	}

	internal static string Panel() {
		// The name of the panel the scene's panel manager currently shows, for example Main_Menu
		// or Options_Panel.
		return Program.Find("PanelMgr").GetComponent<UIPanelManager>().CurrentPanel.name;
	}

	internal static bool Active(string path) {
		return Program.Find(path).active;
	}

	internal static int Toggle(string path) {
		return Program.Find(path).GetComponent<UIStateToggleBtn>().StateNum;
	}

	// how alike two rotations are: 1 for the same, less after a turn
	static float Same(Quaternion a, Quaternion b) {
		// The absolute dot product of two unit quaternions. The absolute value is needed because q
		// and -q are the same rotation. A 90-degree turn about one axis gives cos 45°, about 0.71.
		return Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
	}

	[Fact]
	public void MenuStarts() {
		TestHost.Start("Main_Menu");
		Vector3 cam = Camera.main.transform.position;
		TestHost.Do("wait 1");
		Assert.Equal("Main_Menu", Panel());
		// First launch seeds the alley data as strings: Vegas costs "5000", and only the first
		// alley is owned.
		Assert.Equal("5000", PlayerPrefs.GetString("03_Vegas_AlleyCost"));
		Assert.Equal("1", PlayerPrefs.GetString("01_Retro_AlleyPurchased"));
		Assert.False(PlayerPrefs.HasKey("02_Barnyard_AlleyPurchased"));
		// Five level indicators, one per alley, with the first alley's indicator on.
		Assert.Equal(5, Program.Find("LevelIndicators").transform.childCount);
		Assert.Equal(1, Toggle("LevelIndicators/01_Retro_Alley"));
		Assert.Equal("Main_Menu", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("LevelSettings"));
		// The camera has moved within a second of start.
		Assert.NotEqual(cam, Camera.main.transform.position);
		Assert.Equal("0", TestHost.Text("GoldpinTotal_Text"));

		// The shown total is earned minus spent: 12,800 minus 2,500 is 10,300, with a thousands
		// separator.
		PlayerPrefs.SetInt("skPinsEarned", 12800);	// pins earned and spent in earlier sessions
		PlayerPrefs.SetInt("skPinsSpent", 2500);
		TestHost.Do("load Main_Menu", "wait 0.3");
		Assert.Equal("10,300", TestHost.Text("GoldpinTotal_Text"));
	}

	[Fact]
	public void PlayerProfileMadeAndEmptyNameCancelled() {
		Launch();
		// A new profile gets the default last ball BowlingBall_17 and an average of 0.
		TestHost.Do("click PlayersButton Press", "click MenuNameSel/Name_Selection1 ShowStats", "type Alice");
		Assert.Equal("Alice", PlayerPrefs.GetString("User_1stName"));
		Assert.Equal("BowlingBall_17", PlayerPrefs.GetString("User_1stLastBall"));
		Assert.Equal("Alice", TestHost.Text("MenuNameSel/Name_Selection1/Name"));
		Assert.Equal("0 Avg.", TestHost.Text("MenuNameSel/Name_Selection1/Score"));

		// Typing nothing cancels the new profile: no key is saved and the slot stays ADD PLAYER.
		TestHost.Do("click MenuNameSel/Name_Selection2 ShowStats", "type");
		Assert.False(PlayerPrefs.HasKey("User_2stName"));
		Assert.Equal("ADD PLAYER", TestHost.Text("MenuNameSel/Name_Selection2/Name"));
	}

	[Fact]
	public void PlayerStatsShown() {
		Launch();
		TestHost.Do("click PlayersButton Press", "click MenuNameSel/Name_Selection1 ShowStats", "type Alice");
		// what Alice's earlier games left
		PlayerPrefs.SetInt("User_1stTotalGamesPlayed", 1204);
		PlayerPrefs.SetInt("User_1stScoreAverage", 151);
		PlayerPrefs.SetInt("User_1stHighScore", 236);
		PlayerPrefs.SetInt("User_1stSplitTotal", 8);
		PlayerPrefs.SetInt("User_1stSplitPicksTotal", 3);
		PlayerPrefs.SetFloat("User_1stSpinTotal", 5.5f);
		PlayerPrefs.SetInt("User_1stTotalThrows", 2);
		PlayerPrefs.SetInt("User_1stPowerUpsUsed", 4);
		// Reopening the stats makes them read the keys just written.
		TestHost.Do("click MenuNameSel/Name_Selection1 ShowStats");
		Assert.Equal("Alice", TestHost.Text("StatsName"));
		Assert.Equal("1,204", TestHost.Text("Stat_1/Score"));
		Assert.Equal("151", TestHost.Text("Stat_2/Score"));
		Assert.Equal("236", TestHost.Text("Stat_3/Score"));
		// 3 picks of 8 splits is 37.5%, shown as "37% (3/8)".
		Assert.Equal("37% (3/8)", TestHost.Text("Stat_8/Score"));
		Assert.Equal("Spin Avg.", TestHost.Text("Stat_10/Name"));
		// A spin total of 5.5 over 2 throws is 2.75, shown as "2.7".
		Assert.Equal("2.7", TestHost.Text("Stat_10/Score"));
		Assert.Equal("4", TestHost.Text("Stat_11/Score"));
		// Closing slides the stats box off screen to x = -1000, which the 0.6 second wait lets
		// finish.
		TestHost.Do("click CloseStatsBtn Press", "wait 0.6");
		Assert.Equal(-1000f, Program.Find("PlayersStats_Box").transform.position.x);
	}

	[Fact]
	public void DeleteTheOnlyPlayer() {
		Launch();
		ToOptions("Ann");
		// the next launch, Ann still chosen for a game: her stats, delete, yes
		TestHost.Do("load Main_Menu", "wait 0.3", "click PlayersButton Press", "click MenuNameSel/Name_Selection1 ShowStats",
			"click DeletePlayerBtn Press", "click DeleteYesBtn Press");
		// Deleting the only player also unchooses her, so Ready takes no clicks because its
		// collider is off.
		Assert.False(PlayerPrefs.HasKey("User_1stName"));
		Assert.Equal("ADD PLAYER", TestHost.Text("MenuNameSel/Name_Selection1/Name"));
		Assert.Equal(0, PlayerPrefs.GetInt("Player1On"));
		Assert.Equal(0, Toggle("GameNameSel/Name_Selection1/CheckBox"));
		Assert.False(Program.Find("ReadyBtn").collider.enabled);
	}

	[Fact]
	public void ChoosePlayersForAGame() {
		Launch();
		TestHost.Do("click PlayButton Press");
		// With no player chosen, Ready refuses clicks.
		Assert.Contains("takes no clicks", TestHost.Do("click ReadyBtn Press"));
		string[] names = { "Ann", "Bob", "Cat", "Dan", "Eve" };
		for(int i = 0; i < names.Length; i++) {
			TestHost.Do("click GameNameSel/Name_Selection" + (i + 1) + " SelectForGame", "type " + names[i]);
		}
		// four chosen: Eve is made but not chosen, and takes no clicks
		Assert.Equal(4, PlayerPrefs.GetInt("Player4On"));
		Assert.Equal(0, Toggle("GameNameSel/Name_Selection5/CheckBox"));
		Assert.Contains("takes no clicks", TestHost.Do("click GameNameSel/Name_Selection5 SelectForGame"));

		// Clicking slot 2 again unchooses Bob, so the Options screen lists Ann, Cat and Dan, and
		// the fourth name shows Add Player.
		TestHost.Do("click GameNameSel/Name_Selection2 SelectForGame", "click ReadyBtn Press");
		Assert.Equal("Options_Panel", Panel());
		Assert.Equal("Ann Cat Dan Add Player", string.Join(" ", new[] { 1, 2, 3, 4 }.Select(i => TestHost.Text("NameText" + i))));
		Assert.NotNull(GameObject.Find("3UP_DisplayBall"));

		// Removing the second entry moves Dan up and takes away the third display ball.
		TestHost.Do("click RemoveBtn2 Press", "wait 0.1");
		Assert.Equal("Dan", TestHost.Text("NameText2"));
		Assert.Equal("Add Player", TestHost.Text("NameText3"));
		Assert.Null(GameObject.Find("3UP_DisplayBall"));

		// Edit returns to the Players panel, and Cancel goes back to Options with nothing changed.
		TestHost.Do("click EditBtn3 Press");
		Assert.Equal("Players_Panel", Panel());
		TestHost.Do("click CancelReturnBtn Press");
		Assert.Equal("Options_Panel", Panel());
		TestHost.Do("click Options_Panel/BackBtn Press", "click Players_Panel/BackBtn Press");
		Assert.Equal("Main_Menu", Panel());
	}

	[Fact]
	public void ChooseAnAlley() {
		Launch();
		ToOptions("Ann");
		Assert.True(Active("LevelSelect/BowlBtn"));
		// On the first alley the Previous button is hidden.
		Assert.False(Active("PrevLevelBtn"));
		// Next, Next, Previous ends on the second alley, which is locked, so Unlock shows and Bowl
		// hides.
		TestHost.Do("click NextLevelBtn Press", "click NextLevelBtn Press", "click PrevLevelBtn Press");
		Assert.Equal("02_Barnyard_Alley", PlayerPrefs.GetString("SelectedLevel"));
		Assert.Equal(1, Toggle("LevelIndicators/02_Barnyard_Alley"));
		Assert.Equal("2,500", TestHost.Text("LevelCostText"));
		Assert.True(Active("LevelSelect/UnlockBtn"));
		Assert.False(Active("LevelSelect/BowlBtn"));

		// A drag from x 800 to x 200 over 2 seconds moves to the next alley, the 5,000-pin Vegas
		// alley.
		TestHost.Do("drag 800 500 200 500 2");	// a slow swipe to the left: the next alley
		Assert.Equal("03_Vegas_Alley", PlayerPrefs.GetString("SelectedLevel"));
		Assert.Equal("5,000", TestHost.Text("LevelCostText"));
	}

	[Fact]
	public void ChooseABall() {
		Launch();
		ToOptions("Ann");
		TestHost.Do("click EditBtn1 Press");
		Assert.Equal("BallSelect_Panel", Panel());
		Assert.Equal("Ann", TestHost.Text("PlayerNameText"));
		Assert.Equal("Blue Marble", TestHost.Text("BallNameText"));
		// the first visit shows the pro shop's info on the custom balls' page
		Assert.Equal("Page_6", PlayerPrefs.GetString("SelectedPage"));
		Assert.Equal(0f, Program.Find("FirstTimeCustom").transform.localPosition.x);
		// Closing the info panel and going back one page gives Page_5 and moves the panel past x =
		// -1000.
		TestHost.Do("click CloseProShopBtn Press", "click PrevBallPageBtn Press");
		Assert.Equal("Page_5", PlayerPrefs.GetString("SelectedPage"));
		Assert.True(Program.Find("FirstTimeCustom").transform.localPosition.x < -1000f);

		TestHost.Do("click BallPages/Page_0/BowlingBall_3 Press");
		Assert.Equal("Cherry Red", TestHost.Text("BallNameText"));
		// Star toggles show the chosen ball's speed and spin ratings.
		Assert.Equal(0, Toggle("SpeedStar_5"));
		Assert.Equal(0, Toggle("SpinStar_4"));
		Assert.Equal(1, Toggle("SpinStar_5"));
		Assert.NotNull(GameObject.Find("DisplayBallParent/BowlingBall_3"));

		// Ball 2 costs 250 and is locked, so the select button is hidden.
		TestHost.Do("click BallPages/Page_0/BowlingBall_2 Press");
		Assert.Equal("250", TestHost.Text("BallCostText"));
		Assert.False(Active("BallSelectBtn"));

		Transform ball = TestHost.Find<BallSelection>().DisplayBall.transform;
		Quaternion turned = ball.localRotation;
		// Two presses of reset rotation, with waits, leave the display ball turned away from its
		// earlier rotation.
		TestHost.Do("click ResetRotationBtn Press", "wait 0.1", "click ResetRotationBtn Press", "wait 1");
		Assert.True(Same(turned, ball.localRotation) < 0.99f);

		// Selecting an owned ball returns to Options and saves it as the player's last ball.
		TestHost.Do("click BallPages/Page_0/BowlingBall_3 Press", "click BallSelectBtn Press");
		Assert.Equal("Options_Panel", Panel());
		Assert.Equal("BowlingBall_3", PlayerPrefs.GetString("User_1stLastBall"));

		// a ball list of 43 with blank lines: the 43rd ball on an eighth page
		string list = Path.Combine(Path.GetTempPath(), "gutterball-menu-tests", "BowlingBalls");
		Directory.CreateDirectory(Path.GetDirectoryName(list));
		File.WriteAllText(list + ".txt", ((TextAsset)Resources.Load("BowlingBalls")).text + "\n\nBowlingBall_43:Name=Copper,Cost=0,Speed=2,Spin=4,Type=Standard\n");
		// The written list is registered under the BowlingBalls name, so the reloaded menu reads
		// it in place of the bundled one.
		EngineHost.RegisterPrefab("BowlingBalls", Resources.Load(list));	// the stand-in reads a full path
		Prefabs.Register();
		TestHost.Do("load Main_Menu", "wait 0.3", "click PlayButton Press", "click ReadyBtn Press", "click EditBtn1 Press");
		// The page names in these tests (ball 2 on Page_0, ball 37 on Page_6, ball 43 on Page_7)
		// fit six balls a page, so 43 balls need eight pages.
		Assert.Equal(8, Program.Find("PageIndicators").transform.childCount);
		TestHost.Do("click BallPages/Page_7/BowlingBall_43 Press");
		Assert.Equal("Copper", TestHost.Text("BallNameText"));
	}

	// The ball panel's RotateDrag: a drag across the display ball spins it.
	[Fact]
	public void DragSpinsTheDisplayBall() {
		Launch();
		ToOptions("Ann");
		TestHost.Do("click EditBtn1 Press", "click CloseProShopBtn Press");
		Transform ball = GameObject.Find("DisplayBallParent/BowlingBall_17").transform;
		Quaternion before = ball.localRotation;
		// A drag from the screen point 512, 384 to 600, 384 over the display ball turns it.
		TestHost.Do("drag 512 384 600 384 0.3");
		Assert.True(Same(before, ball.localRotation) < 0.99f);
	}

	[Fact]
	public void CustomBallShownFromItsSavedDesign() {
		// 1,000 earned pins pay for the custom ball's unlock pressed below.
		Launch(1000);
		Assert.Equal("Custom_1", PlayerPrefs.GetString("BowlingBall_37Name"));	// saved once at the first launch
		string dir = Path.Combine(Path.GetTempPath(), "gutterball-menu-tests");
		Directory.CreateDirectory(dir);
		string png = Path.Combine(dir, "camera.png");
		// A small 8×4 PNG written to disk serves as both the body texture and the decal.
		File.WriteAllBytes(png, new Texture2D(8, 4).EncodeToPNG());
		// a design made in the pro shop before: its name, a red body with the camera picture, fireworks
		PlayerPrefs.SetString("BowlingBall_37Name", "Red Cam");
		// Colour channels are saved as strings, read here as pure red.
		PlayerPrefs.SetString("BowlingBall_37MainColorR", "1");
		PlayerPrefs.SetString("BowlingBall_37MainColorG", "0");
		PlayerPrefs.SetString("BowlingBall_37MainColorB", "0");
		PlayerPrefs.SetInt("BowlingBall_37MainResource", 0);
		PlayerPrefs.SetString("TextureSlot_0", png);
		PlayerPrefs.SetInt("BowlingBall_37DecalResource", 0);	// and the camera picture as its decal too
		PlayerPrefs.SetString("DecalSlot_0", png);
		PlayerPrefs.SetString("BowlingBall_37FX", "Prefabs/Firework_01");
		TestHost.Do("load Main_Menu", "wait 0.3");
		ToOptions("Ann");
		TestHost.Do("click EditBtn1 Press", "click CloseProShopBtn Press", "click BallPages/Page_6/BowlingBall_37 Press");
		Assert.Equal("Red Cam", TestHost.Text("BallNameText"));
		Assert.Equal("TYPE: Custom", TestHost.Text("BallTypeText"));
		Assert.False(Active("CustomBtn"));
		TestHost.Do("click BallUnlockBtn Press", "wait 0.1");
		Assert.True(Active("CustomBtn"));

		GameObject ball = GameObject.Find("DisplayBallParent/BowlingBall_37");
		// Material 1 is the body: red, with the 8-pixel-wide picture as its texture.
		Assert.Equal(new Color(1f, 0f, 0f, 1f), ball.renderer.materials[1].color);
		Assert.Equal(8, ball.renderer.materials[1].mainTexture.width);
		Assert.Contains(ball.transform.Cast<Transform>(), t => t.name.StartsWith("Firework_01"));
		// Material 0's alpha of 1 means the decal is shown once both pictures have loaded.
		Assert.Equal(1f, ball.renderer.materials[0].color.a);	// both pictures loaded: the decal shown

		// the pro shop: the decal's alpha edited, then cancelled and the design saved
		CustomBall custom = ball.GetComponent<CustomBall>();
		// The alpha edit is undone by ResetCustomBall, so the save writes "1" and not 0.25.
		custom.DecalAlpha = 0.25f;
		custom.ResetCustomBall();
		custom.SaveCustomBall();
		Assert.Equal("1", PlayerPrefs.GetString("BowlingBall_37DecalAlpha"));
	}

	[Fact]
	public void Settings() {
		Launch();
		TestHost.Do("click PlayersButton Press", "click MenuNameSel/Name_Selection1 ShowStats", "type Ann", "wait 0.7");
		TestHost.Do("click SettingsButton Press");
		// Music starts unticked, and one click on each box sets its key to 1.
		Assert.Equal(0, Toggle("CheckBox_Music"));
		TestHost.Do("click CheckBox_Music Press", "click CheckBox_Sound Press", "click CheckBox_Commentary Press",
			"click CheckBox_Voice Press", "click CheckBox_Tutorial Press", "click CheckBox_Fullscreen Press");
		foreach(string key in new[] { "MUSIC", "SOUND", "COMM", "TUTORIAL", "VOICE" }) {
			Assert.True(PlayerPrefs.GetInt(key) == 1, key + " is off after its box was ticked");
		}
		// With music ticked, the intro song plays at 0.4 and click sounds at full volume.
		Assert.Equal(0.4f, Program.Find("IntroSong").audio.volume);
		Assert.Equal(1f, Program.Find("Click").audio.volume);
		Assert.True(Screen.fullScreen);

		// Ann's own settings, in her name entry
		TestHost.Do("click MenuNameSel/Name_Selection1 ShowStats", "click EditNameBtn Press");
		// The unlock button is hidden in the full build because steering needs no purchase there.
		Assert.False(Active("UnlockSteering"));	// steering is free in the full build
		TestHost.Do("click CheckBox_Replay Press", "click CheckBox_FollowMode Press", "click CheckBox_Steering Press", "type Ann");
		// Each click flips the player's own box: replay and follow end at 0, and steering at 1.
		Assert.Equal(0, PlayerPrefs.GetInt("REPLAY_1"));
		Assert.Equal(0, PlayerPrefs.GetInt("FOLLOW_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("STEER_1"));

		// The upsell button's reply shows the URL it asked the platform to open.
		Assert.Contains("OpenURL http://www.game-studio.example", TestHost.Do("click UpsellBtn Press"));
		TestHost.Do("click UpgradeBtn Press");
		Assert.Equal("Confirm_Upgrade", Panel());

		// a build with the menu's upsell button: a tap opens the page and leaves the players alone
		PlayerPrefs.SetInt("appStoreBtn", 1);
		TestHost.Do("load Main_Menu", "wait 0.3");
		Assert.Contains("OpenURL http://www.brightlane.example", TestHost.Do("click MenuUpsell Press"));
		Assert.Equal("Ann", PlayerPrefs.GetString("User_1stName"));
	}

	[Fact]
	public void BuyGoldenPinsUnpaid() {
		Launch();
		ToOptions("Ann");
		TestHost.Do("click NextLevelBtn Press", "click LevelSelect/UnlockBtn Press", "click BuyPins_1 Press");
		// Pressing a pack opens the purchase dialog with its price line.
		Assert.True(Active("MacPurchaseDialog"));
		Assert.Equal("Purchase Pack?", TestHost.Text("ExitGameText"));
		Assert.Equal("2,500 pins for", TestHost.Text("PriceIntro"));
		// Confirming with no store answer shows Purchase Failed.
		TestHost.Do("click UnPauseBtn Press", "wait 0.1");
		Assert.Equal("Purchase Failed", TestHost.Text("ExitGameText"));
		// The store manager refuses a direct click, so only a store callback can credit a pack,
		// and nothing is credited.
		Assert.Contains("takes no clicks", TestHost.Do("click Skunk_StoreMgr AndroidPurchaseSucceeded gpb_1"));	// only the store reports a sale
		Assert.Equal(0, PlayerPrefs.GetInt("skPinsPurchased"));
		// Cancel and close return to Options with the total still 0.
		TestHost.Do("click CancelBtn Press", "click CloseStoreBtn Press");
		Assert.False(Active("MacPurchaseDialog"));
		Assert.Equal("Options_Panel", Panel());
		Assert.Equal("0", TestHost.Text("GoldpinTotal_Text"));
	}

	[Fact]
	public void NewsFeeds() {
		TestHost.Start("Main_Menu");
		Color a = Program.Find("SkunkHL").renderer.material.color;
		TestHost.Do("wait 0.7");
		// The highlight colour changes over 0.7 seconds while there is unseen news, and the notice
		// shows the newest title.
		Assert.NotEqual(a, Program.Find("SkunkHL").renderer.material.color);	// the skunk's highlight pulses: news
		Assert.True(Active("NotifyDialog"));
		Assert.Equal("Mineshaft Alley is open", TestHost.Text("NotifyTitle"));
		TestHost.Do("click CloseNoticeBtn Press", "click NewsBtn Press");
		// The news screen uses the Confirm_Upgrade panel.
		Assert.Equal("Confirm_Upgrade", Panel());
		Assert.Equal("Brightlane Games News", TestHost.Text("NewsTitle"));
		Assert.Equal("Mineshaft Alley is open\nRide the cart down to the newest alley and bowl by lantern light.", TestHost.Text("NormalFeedInit/Item_0"));
		// Switching to the shop feed hides the normal feed's rows; the third button shows its own
		// rows.
		TestHost.Do("click ShopFeedBtn Press");
		Assert.Equal("Brightlane Games Shop", TestHost.Text("NewsTitle"));
		Assert.StartsWith("Custom balls\n", TestHost.Text("ShopFeedInit/Item_0"));
		Assert.False(Active("NormalFeedInit"));
		TestHost.Do("click TwitterFeedBtn Press");
		Assert.True(Active("TwitterFeedInit/Item_0"));
		TestHost.Do("click CloseNewsBtn Press", "wait 0.1");
		Assert.Equal("Main_Menu", Panel());
		// Closing the news removes the feed rows.
		Assert.Null(Program.Find("NormalFeedInit/Item_0"));

		// the next launch: every feed seen, no notice, no highlight
		TestHost.Do("load Main_Menu", "wait 0.7");
		a = Program.Find("SkunkHL").renderer.material.color;
		TestHost.Do("wait 0.2");
		Assert.Equal(a, Program.Find("SkunkHL").renderer.material.color);
		Assert.False(Active("NotifyDialog"));
	}

	[Fact]
	public void AchievementsAndLeaderboard() {
		Launch();
		// Progress and scores are made directly, as an earlier game would have left them.
		TestHost.Find<Achievements>().SpareAchievement();	// a spare in an earlier game
		TestHost.Find<LocalHighscore>().SubmitScore("Ann", 187, "01_Retro_AlleyA");	// and its score
		TestHost.Do("click AchievementBtn Press");
		Assert.Equal("Achievements_Panel", Panel());
		string list = TestHost.Text("AchievementList");
		Assert.Contains("Pick up a spare  100%", list);
		Assert.Contains("Turkey: 3 strikes in a row  0%", list);

		TestHost.Do("click CloseAchievementsBtn Press", "click LeaderboardsBtn Press");
		Assert.Equal("Leaderboards_Panel", Panel());
		Assert.Equal("1. Ann  187", TestHost.Text("Row_1"));
		// Empty leaderboard rows show only their rank.
		Assert.Equal("2.", TestHost.Text("Row_2"));
		TestHost.Do("click CloseLeaderboardsBtn Press");
		Assert.Equal("Main_Menu", Panel());
	}

	[Fact]
	public void ShareACustomBall() {
		Launch();
		ToOptions("Ann");
		Camera cam = Program.Find("GUI_Camera").camera;
		// The GUI camera's orthographic size is 200 before sharing.
		Assert.Equal(200f, cam.orthographicSize);
		TestHost.Do("click EditBtn1 Press", "click CloseProShopBtn Press", "click ShareBallBtn Press", "wait 3");
		Assert.Equal(new Vector3(-12f, -10f, 1200f), Program.Find("ShareMenu").transform.position);
		// The share screen moves into view, and over 3 seconds the camera zooms to about 126.
		Assert.InRange(cam.orthographicSize, 125f, 127f);	// zoomed in on the ball
		string[] before = Directory.GetFiles(Application.temporaryCachePath, "*.png");
		TestHost.Do("click ScreenBtn Press");
		// The screenshot button writes exactly one new PNG into the temporary cache; Single fails
		// on none or on more than one.
		string shot = Directory.GetFiles(Application.temporaryCachePath, "*.png").Except(before).Single();
		// The file starts with the PNG signature bytes.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shot).Take(4).ToArray());
		File.Delete(shot);
		Assert.False(Active("ShareMenu/BackBtn"));
		Assert.Contains("Social_ShareBallEmail", TestHost.Do("click EmailBtn Press"));

		// The contest button opens the URL saved under FacebookContestURL.
		PlayerPrefs.SetString("FacebookContestURL", "http://contest.example/");	// the contest's page, when one runs
		Assert.Contains("OpenURL http://contest.example/", TestHost.Do("click ContestBtn Press"));
		Assert.False(Active("ContestDialog"));
		TestHost.Do("click CloseDialogBtn Press", "click ShareMenu/BackBtn Press", "wait 3");
		// Back returns the share screen to y = -500 and the zoom to about 200.
		Assert.Equal(new Vector3(-12f, -500f, 1200f), Program.Find("ShareMenu").transform.position);
		Assert.InRange(cam.orthographicSize, 199f, 200f);
	}

	[Fact]
	public void Play() {
		Launch();
		ToOptions("Ann");
		// Bowl loads the Player scene, and the menu's controller no longer exists.
		TestHost.Do("click BowlBtn Press", "wait 0.5");
		Assert.Equal("Player", Application.loadedLevelName);
		Assert.NotNull(TestHost.Find<LevelController>());
		Assert.Null(TestHost.Find<Main_Menu>());
	}

	[Fact]
	public void TheMenuButtonAfterAGameGoesThroughCleanUpToTheMenu() {
		// GameTests plays and finishes a game for Ann before the results screen's buttons are
		// used.
		LevelController lc = GameTests.Play("Ann");
		GameTests.Finish(lc);
		TestHost.Do("click ContinueBtn Press", "wait 1.5", "click MenuBtn Press");
		// The menu button loads the CleanUp scene first, which moves on to Main_Menu within half a
		// second.
		Assert.Equal("CleanUp", Application.loadedLevelName);
		TestHost.Do("wait 0.5");
		Assert.Equal("Main_Menu", Application.loadedLevelName);
		Assert.Equal("Main_Menu", Panel());
	}

	[Fact]
	public void SplashFadesInWaitsFadesOutAndGoes() {
		TestHost.Start("Main_Menu");
		// At 0.5 seconds the splash is partly faded in.
		TestHost.Do("wait 0.5");
		Assert.InRange(Program.Find("SplashScreen").renderer.material.color.a, 0.1f, 0.9f);
		TestHost.Do("wait 1.5");
		// By 2 seconds it is fully opaque.
		Assert.Equal(1f, Program.Find("SplashScreen").renderer.material.color.a);
		TestHost.Do("wait 1.5");
		// By 3.5 seconds it is fading out, and by 4.3 seconds it has been removed.
		Assert.InRange(Program.Find("SplashScreen").renderer.material.color.a, 0.1f, 0.9f);
		TestHost.Do("wait 0.8");
		Assert.Null(Program.Find("SplashScreen"));
	}
}
