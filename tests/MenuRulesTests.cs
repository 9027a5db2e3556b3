/*
 * Drives the main menu scene through the shared test host and checks the rules behind it: what
 * golden pins buy, how the store credits bought packs, how deleting a player renumbers the rest,
 * and how local scores, high scores, achievements and the news feed are kept. Each test starts the
 * menu through MenuTests.Launch, and most reach the Options screen through MenuTests.ToOptions
 * before clicking. PlayerPrefs holds the state the menu reads and writes, so tests set keys,
 * reload Main_Menu so the menu reads them again, and then assert on both the keys and the visible
 * labels.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The rules the menu rests on: golden pin prices, the store's credit, the player list, the game's services.
public class MenuRulesTests {
	/// <summary>
	/// The golden pin label exactly as shown, with thousands separators, so checks compare strings
	/// such as "1,000" rather than numbers.
	/// </summary>
	static string Gold() {
		return TestHost.Text("GoldpinTotal_Text");
	}

	// The free build's settings (the build sets them, not the player).
	static void FreeBuild() {
		PlayerPrefs.SetInt("gameFree", 1);
		PlayerPrefs.SetString("gameTag", "_Free");
		PlayerPrefs.SetInt("numFreeAlleys", 1);
		// The reload makes the menu read the three keys above at start; setting them alone leaves
		// the running menu unchanged.
		TestHost.Do("load Main_Menu", "wait 0.3");
	}

	[Fact]
	public void AlleyUnlocksOnlyWithEnoughPins() {
		// 6,000 earned pins against the Vegas alley's 5,000 cost: the unlock spends 5,000 and
		// leaves 1,000 on the label.
		MenuTests.Launch(6000);
		MenuTests.ToOptions("Ann");
		// Two Next clicks from the first alley land on the third alley, 03_Vegas_Alley, whose
		// unlock button is then pressed.
		TestHost.Do("click NextLevelBtn Press", "click NextLevelBtn Press", "click LevelSelect/UnlockBtn Press");
		Assert.Equal("1", PlayerPrefs.GetString("03_Vegas_AlleyPurchased"));
		Assert.Equal(5000, PlayerPrefs.GetInt("skPinsSpent"));
		Assert.Equal("1,000", Gold());
		Assert.True(MenuTests.Active("LevelSelect/BowlBtn"));
		Assert.False(MenuTests.Active("LevelSelect/UnlockBtn"));
		Assert.False(MenuTests.Active("LevelCostText"));
		// Once bought, the alley's lock icon is hidden and Bowl replaces Unlock.
		Assert.False(Program.Find("LvlPanel/03_Vegas_Alley/03_Vegas_Alleylock").renderer.enabled);

		// With only 1,000 left, the next alley's unlock opens the golden pin store panel and
		// spends nothing.
		TestHost.Do("click NextLevelBtn Press", "click LevelSelect/UnlockBtn Press");
		Assert.Equal("Confirm_GPins", MenuTests.Panel());
		Assert.False(PlayerPrefs.HasKey("04_Cosmic_AlleyPurchased"));
		Assert.Equal(5000, PlayerPrefs.GetInt("skPinsSpent"));
		Assert.Equal("1,000", Gold());
	}

	[Fact]
	public void FreeBuildKeepsALockedAlleyLocked() {
		MenuTests.Launch();
		// FreeBuild runs after Launch because it writes its keys and then reloads the menu itself.
		FreeBuild();
		MenuTests.ToOptions("Ann");
		TestHost.Do("click NextLevelBtn Press");
		// After one Next click the Next button is gone, matching the two level indicators: the
		// free build offers only two alleys.
		Assert.False(MenuTests.Active("NextLevelBtn"));	// the free build's two alleys
		Assert.Equal(2, Program.Find("LevelIndicators").transform.childCount);
		Assert.Equal("02_Barnyard_Alley", PlayerPrefs.GetString("SelectedLevel"));
		// With no pins earned, the 2,500 cost cannot be paid, so Unlock opens the store and no
		// purchase key is written.
		Assert.Equal("2,500", TestHost.Text("LevelCostText"));
		Assert.False(MenuTests.Active("LevelSelect/BowlBtn"));
		TestHost.Do("click LevelSelect/UnlockBtn Press");
		Assert.Equal("Confirm_GPins", MenuTests.Panel());
		Assert.False(PlayerPrefs.HasKey("02_Barnyard_AlleyPurchased"));

		// the next launch still has it locked, and the backdrop is a free alley
		TestHost.Do("load Main_Menu", "wait 0.3");
		// The reloaded menu's backdrop scene is the first alley, not the locked second one that
		// was selected last time.
		Assert.Equal("gutterball.01_Retro_Alley", TestHost.Find<LevelSettings>().GameCenterID);
		TestHost.Do("click PlayButton Press", "click ReadyBtn Press");
		Assert.Equal("Options_Panel", MenuTests.Panel());
		Assert.False(MenuTests.Active("LevelSelect/BowlBtn"));
		Assert.True(Program.Find("LvlPanel/02_Barnyard_Alley/02_Barnyard_Alleylock").renderer.enabled);
	}

	[Fact]
	public void BallUnlocksOnlyWithEnoughPins() {
		// 300 pins against ball 2's cost of 250 leaves 50, checked on the label below.
		MenuTests.Launch(300);
		MenuTests.ToOptions("Ann");
		// The pro shop info shown on a first visit is closed before a ball on the first page can
		// be pressed.
		TestHost.Do("click EditBtn1 Press", "click CloseProShopBtn Press", "click BallPages/Page_0/BowlingBall_2 Press");
		Assert.True(MenuTests.Active("BallLock"));
		TestHost.Do("click BallUnlockBtn Press");
		Assert.Equal("1", PlayerPrefs.GetString("BowlingBall_2Purchased"));
		Assert.Equal(250, PlayerPrefs.GetInt("skPinsSpent"));
		Assert.Equal("50", Gold());
		Assert.True(MenuTests.Active("BallSelectBtn"));
		Assert.False(MenuTests.Active("BallUnlockBtn"));
		Assert.False(MenuTests.Active("BallLock"));
		Assert.False(Program.Find("BallPages/Page_0/BowlingBall_2/BowlingBall_2lock").renderer.enabled);

		// Ball 4 costs more than the 50 left; unlike an alley, a short ball purchase opens
		// Confirm_NoGP rather than the store panel.
		TestHost.Do("click BallPages/Page_0/BowlingBall_4 Press", "click BallUnlockBtn Press");
		Assert.Equal("Confirm_NoGP", MenuTests.Panel());
		Assert.False(PlayerPrefs.HasKey("BowlingBall_4Purchased"));
		Assert.Equal(250, PlayerPrefs.GetInt("skPinsSpent"));
		Assert.Equal("50", Gold());
	}

	[Fact]
	public void SteeringUnlocksForFiveThousandPins() {
		// 4,000 earned is 1,000 short of the 5,000 steering price.
		MenuTests.Launch(4000);
		FreeBuild();
		TestHost.Do("click PlayersButton Press", "click MenuNameSel/Name_Selection1 ShowStats");
		Assert.True(MenuTests.Active("UnlockSteering"));
		TestHost.Do("click EditNameBtn Press", "click CheckBox_Steering Press", "type Ann");
		// Ticking the steering box while steering is locked leaves STEER_1 at 0.
		Assert.Equal(0, PlayerPrefs.GetInt("STEER_1"));	// locked: the box stays off
		TestHost.Do("click UnlockSteering Press");
		Assert.Equal("Confirm_NoGP", MenuTests.Panel());
		Assert.Equal(0f, PlayerPrefs.GetFloat("free_steering"));
		Assert.Equal(0, PlayerPrefs.GetInt("skPinsSpent"));

		PlayerPrefs.SetInt("skPinsEarned", 5500);	// 1,500 more won in a game meanwhile
		// Now 5,500 earned: the unlock spends 5,000, sets free_steering to 1 and leaves 500 on the
		// label.
		TestHost.Do("click UnlockSteering Press");
		Assert.Equal(1f, PlayerPrefs.GetFloat("free_steering"));
		Assert.Equal(5000, PlayerPrefs.GetInt("skPinsSpent"));
		Assert.Equal("500", Gold());
		Assert.False(MenuTests.Active("UnlockSteering"));
		TestHost.Do("click MenuNameSel/Name_Selection1 ShowStats", "click EditNameBtn Press", "click CheckBox_Steering Press", "type Ann");
		// With steering unlocked, the same tick saves STEER_1 as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("STEER_1"));
	}

	// the build's pinPurchase setting: without it the golden pin button takes no clicks
	[Fact]
	public void TheGoldenPinButtonOpensTheStoreOnlyInABuildThatSellsPins() {
		MenuTests.Launch();
		// TestHost.Do returns the host's reply, and this text marks a click the button refused.
		Assert.Contains("takes no clicks", TestHost.Do("click GPBtn Press"));
		PlayerPrefs.SetInt("pinPurchase", 1);
		// The menu reads pinPurchase only when it loads, hence the reload before the button is
		// tried again.
		TestHost.Do("load Main_Menu", "wait 0.3", "click GPBtn Press");
		Assert.Equal("Confirm_GPins", MenuTests.Panel());
	}

	[Fact]
	public void StoreCreditsEachPackOnlyWhenPaid() {
		MenuTests.Launch();
		MenuTests.ToOptions("Ann");
		TestHost.Do("click NextLevelBtn Press", "click LevelSelect/UnlockBtn Press");
		// Pack sizes by index: BuyPins_1 to BuyPins_3 map to packs[0] to packs[2].
		int[] packs = { 2500, 10000, 25000 };
		int total = 0;
		// The running total after each paid pack: 2,500, then 12,500, then 37,500 in
		// skPinsPurchased.
		for(int i = 1; i <= 3; i++) {
			TestHost.Do("click BuyPins_" + i + " Press");
			StoreKitManager.RaisePurchaseSuccessful(new StoreKitTransaction { productIdentifier = "com.renravex.goldenpins_" + i + "_osxFull" });
			total += packs[i - 1];
			Assert.Equal(total, PlayerPrefs.GetInt("skPinsPurchased"));
			Assert.Equal("Congratulations!", TestHost.Text("ExitGameText"));
		}
		// a pack of the free build (the store's refusal: MenuTests.BuyGoldenPinsUnpaid)
		TestHost.Do("click BuyPins_1 Press");
		// The same button reported as a sale of the free build's product is refused, and the total
		// stays at 37,500.
		StoreKitManager.RaisePurchaseSuccessful(new StoreKitTransaction { productIdentifier = "com.renravex.goldenpins_1_osxFree" });
		Assert.Equal("Purchase Failed", TestHost.Text("ExitGameText"));
		Assert.Equal(37500, PlayerPrefs.GetInt("skPinsPurchased"));

		TestHost.Do("click CancelBtn Press", "click CloseStoreBtn Press");
		// With nothing earned or spent, the label equals the 37,500 bought, so bought pins count
		// toward the shown total.
		Assert.Equal("37,500", Gold());
	}

	[Fact]
	public void DeletingAPlayerInTheMiddleShiftsTheLaterOnesDown() {
		MenuTests.Launch();
		MenuTests.ToOptions("Ann", "Bob", "Cat");
		// Cat's keys sit in slot 3 before Bob, in slot 2, is deleted.
		PlayerPrefs.SetInt("User_3stHighScore", 210);	// Cat's earlier games and settings
		PlayerPrefs.SetInt("STEER_3", 1);
		TestHost.Do("load Main_Menu", "wait 0.3", "click PlayersButton Press", "click MenuNameSel/Name_Selection2 ShowStats",
			"click DeletePlayerBtn Press", "click DeleteYesBtn Press");
		// Deleting slot 2 moves every slot 3 key down: name, high score, steering and last ball
		// all reappear under slot 2, and the slot 3 keys are removed.
		Assert.Equal("Ann", PlayerPrefs.GetString("User_1stName"));
		Assert.Equal("Cat", PlayerPrefs.GetString("User_2stName"));
		Assert.Equal(210, PlayerPrefs.GetInt("User_2stHighScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("STEER_2"));
		Assert.Equal("BowlingBall_19", PlayerPrefs.GetString("User_2stLastBall"));
		Assert.False(PlayerPrefs.HasKey("User_3stName"));
		Assert.False(PlayerPrefs.HasKey("User_3stHighScore"));
		Assert.Equal("Cat", TestHost.Text("MenuNameSel/Name_Selection2/Name"));
		// The freed third slot goes back to the ADD PLAYER prompt.
		Assert.Equal("ADD PLAYER", TestHost.Text("MenuNameSel/Name_Selection3/Name"));
		// The deletion also clears every game choice: each PlayerNOn key and each game list
		// checkbox is 0.
		for(int i = 1; i <= 3; i++) {
			Assert.Equal(0, PlayerPrefs.GetInt("Player" + i + "On"));
			Assert.Equal(0, MenuTests.Toggle("GameNameSel/Name_Selection" + i + "/CheckBox"));
		}
	}

	[Fact]
	public void LocalHighscoresPlaceScoresAndDropTheEleventh() {
		MenuTests.Launch();
		LocalHighscore hs = TestHost.Find<LocalHighscore>();
		// Ten scores 200, 190 … 110 for P0 … P9 fill the A board, and each one's returned rank is
		// its position.
		for(int i = 0; i < 10; i++) {
			Assert.Equal(i + 1, hs.SubmitScore("P" + i, 200 - 10 * i, "01_Retro_AlleyA"));
		}
		// 155 lands between 160 and 150 at rank 6, which pushes P9's 110 off the ten-row board.
		Assert.Equal(6, hs.SubmitScore("New", 155, "01_Retro_AlleyA"));
		// The last place now holds 120, and a new score equal to it does not enter (-1).
		Assert.Equal(-1, hs.SubmitScore("Low", 120, "01_Retro_AlleyA"));	// a tie with the last stays off
		// A different board suffix keeps its own list, so the first score there ranks 1.
		Assert.Equal(1, hs.SubmitScore("Dee", 90, "01_Retro_AlleyD"));
		TestHost.Do("click LeaderboardsBtn Press");
		Assert.Equal("1. P0  200", TestHost.Text("Row_1"));
		Assert.Equal("5. P4  160", TestHost.Text("Row_5"));
		Assert.Equal("6. New  155", TestHost.Text("Row_6"));
		// Row 10 shows P8's 120, confirming that P9 dropped out when the new score entered.
		Assert.Equal("10. P8  120", TestHost.Text("Row_10"));
	}

	[Fact]
	public void HighScoresKeepTheBestPerLeaderboard() {
		MenuTests.Launch();
		MenuTests.ToOptions("Ann");
		TestHost.Do("click BowlBtn Press", "wait 0.1");
		High_Scores hs = TestHost.Find<High_Scores>();
		// Scores are kept per leaderboard ID under "HighScore_" plus the ID; the later 120 does
		// not replace 150.
		hs.SubmitScore(150, "gutterball.01_Retro_Alley");
		hs.SubmitScore(120, "gutterball.01_Retro_Alley");
		hs.SubmitScore(90, "gutterball.02_Barnyard_Alley");
		// An empty ID writes nothing, checked by the absent "HighScore_" key below.
		hs.SubmitScore(300, "");
		Assert.Equal(150, PlayerPrefs.GetInt("HighScore_gutterball.01_Retro_Alley"));
		Assert.Equal(90, PlayerPrefs.GetInt("HighScore_gutterball.02_Barnyard_Alley"));
		hs.SubmitScore(180, "gutterball.01_Retro_Alley");
		Assert.Equal(180, PlayerPrefs.GetInt("HighScore_gutterball.01_Retro_Alley"));
		Assert.False(PlayerPrefs.HasKey("HighScore_"));
	}

	[Fact]
	public void AchievementProgressKeepsItsHighest() {
		MenuTests.Launch();
		Achievements ach = TestHost.Find<Achievements>();
		// A lower progress value for the same achievement does not replace the higher one, so
		// miss_1 stays at 50%.
		ach.AwardAchievement("miss_1", 50f);
		ach.AwardAchievement("miss_1", 30f);
		// A run of 3 strikes counts toward every streak: 3 of 3 is 100%, 3 of 6 is 50%, 3 of 12 is
		// 25%, and the later run of 2 lowers none of them.
		ach.StrikeAchievement(3);
		ach.StrikeAchievement(2);
		// 150 is shown as 100%, so progress above full is capped.
		ach.AwardAchievement("game_clean", 150f);
		TestHost.Do("click AchievementBtn Press");
		string list = TestHost.Text("AchievementList");
		Assert.Contains("Miss every pin of a split  50%", list);
		Assert.Contains("Turkey: 3 strikes in a row  100%", list);
		Assert.Contains("6 strikes in a row  50%", list);
		Assert.Contains("Perfect game: 12 strikes in a row  25%", list);
		Assert.Contains("Clean game: no open frames  100%", list);
		// Only the completed achievements are listed in the earned panel; miss_1 at 50% is not.
		ach.CheckAchievementsEarned();
		Assert.Equal("Turkey: 3 strikes in a row\nClean game: no open frames", TestHost.Text("PanelText"));
	}

	[Fact]
	public void FeedParsedIntoRowsOrUnableToConnect() {
		MenuTests.Launch();
		string dir = Path.Combine(Path.GetTempPath(), "gutterball-menu-tests");
		Directory.CreateDirectory(dir);
		string feed = Path.Combine(dir, "news.xml");
		File.WriteAllText(feed, "<rss version=\"2.0\"><channel><title>T</title>"
			+ "<item><title>Lanes waxed</title><description>Faster lanes.</description><link>http://a.example/2</link></item>"
			+ "<item><title>Open day</title><description>Free games.</description></item></channel></rss>");
		// The menu's normal feed component is repointed and restarted so that it reads this file.
		RSS news = TestHost.Find<Main_Menu>().NormalFeed;
		news.URL = "file://" + feed;
		news.Start();
		TestHost.Do("wait 0.1");
		Assert.False(news.UnableToConnect);
		Assert.True(news.HasUpdated);
		// The first item's title is stored as the notice title.
		Assert.Equal("Lanes waxed", PlayerPrefs.GetString("NotifyTitle"));
		TestHost.Do("click NewsBtn Press");
		// Each item becomes a row of its title and description joined by a newline; the second
		// item, which has no link, still gets a row.
		Assert.Equal("Lanes waxed\nFaster lanes.", TestHost.Text("NormalFeedInit/Item_0"));
		Assert.Equal("Open day\nFree games.", TestHost.Text("NormalFeedInit/Item_1"));
		Assert.Equal(2, Program.Find("NormalFeedInit").transform.childCount);
		// Reading the same feed again reports no update, because its items were already seen.
		news.Start();
		TestHost.Do("wait 0.1");
		Assert.False(news.HasUpdated);	// seen

		// An unreachable address sets UnableToConnect.
		news.URL = "http://feeds.example/news";
		news.Start();
		TestHost.Do("wait 0.1");
		Assert.True(news.UnableToConnect);
	}
}
