// The example host's part: the `Main_Menu` scene, built in code with the objects, names and fields its scripts use.
using System;
using System.IO;
using UnityEngine;
using static SceneParts;

/// <summary>
/// Builds the Main_Menu scene in code. It sets up a main camera with the listener and a GUI root
/// with an orthographic camera, then the splash, the menu scripts, the panels under one
/// UIPanelManager, and the ball share manager. The Main_Menu, ToggleSettings, BallSelection,
/// LocalHighscore and store scripts are cross-wired here, and several of them share the same text
/// objects.
/// </summary>
public static class MenuScene {
	public static void Register() {
		// Like the game scene, the builder is registered under the scene name that LoadLevel uses.
		EngineHost.RegisterScene("Main_Menu", Build);
	}

	public static void Build() {
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		AudioListener listener = cam.AddComponent<AudioListener>();

		GameObject gui = new GameObject("GUI");
		gui.AddComponent<EZScreenPlacement>();
		GameObject guiCam = Obj("GUI_Camera", gui);
		guiCam.AddComponent<Camera>().orthographic = true;
		// The GUI camera sits 400 units back on z. ShareMgr later takes this same position as its
		// default and its target.
		guiCam.transform.localPosition = new Vector3(0f, 0f, -400f);

		// the studio's splash over the menu: fades in, waits, fades out and goes
		Splash splash = Obj("Splash", gui).AddComponent<Splash>();
		splash.SplashObj = Sprite("SplashScreen", gui);
		// The start colour and the fade colour are both white with zero alpha.
		splash.InitColor = new Color(1f, 1f, 1f, 0f);
		splash.FadeToColor = new Color(1f, 1f, 1f, 0f);
		// The splash is destroyed once it finishes.
		splash.DestroyOnFinish = true;

		// the scripts first, so that the buttons can name them
		GameObject menuObj = Obj("MainMenu", gui);
		menuObj.AddComponent<AudioSource>();
		Main_Menu m = menuObj.AddComponent<Main_Menu>();
		m.LevelIndicatorRef = Prefabs.LevelIndicator;
		m.Listener = listener;
		m.guiCamera = guiCam.camera;
		GameObject settingsObj = Obj("Settings", gui);
		settingsObj.AddComponent<AudioSource>();
		// Settings and the main menu hold references to each other and share the one panel
		// manager, mgr.
		ToggleSettings settings = settingsObj.AddComponent<ToggleSettings>();
		m.Settings = settings;
		GameObject panels = Obj("PanelMgr", gui);
		UIPanelManager mgr = panels.AddComponent<UIPanelManager>();
		m.PanelMgr = mgr;
		settings.PanelMgr = mgr;
		settings.MainMenu = m;
		GameObject ballPanel = Panel("BallSelect_Panel", panels);
		ballPanel.AddComponent<AudioSource>();
		BallSelection balls = ballPanel.AddComponent<BallSelection>();
		m.BallSelectionPanel = balls;
		LocalHighscore scores = Obj("LocalHighscore", gui).AddComponent<LocalHighscore>();
		m.LocalHSMgr = scores;

		// the gold pin total, the feeds, achievements, name entry, stats: outside the panels
		GameObject goldPins = Obj("GoldPins", gui);
		SpriteText goldTotal = Text("GoldpinTotal_Text", goldPins);
		Obj("PinPurchaseRings", goldPins).AddComponent<ParticleSystem>();
		m.GoldPinTotalText = goldTotal;
		settings.GoldpinTotal = goldTotal;
		balls.GoldpinTotal = goldTotal;

		GameObject feeds = Obj("Feeds", gui);
		m.TwitterFeed = Feed("TwitterFeed", feeds);
		m.NormalFeed = Feed("NormalFeed", feeds);
		// Only the normal feed has Notify set.
		m.NormalFeed.Notify = true;
		m.ShopFeed = Feed("ShopFeed", feeds);

		Achievements ach = Obj("Achievements", gui).AddComponent<Achievements>();
		m.AchievementMgr = ach;
		ach.Panel = Sprite("AchievementPopUp", gui);
		ach.PanelText = Text("PanelText", ach.Panel);

		m.UserBkg = Sprite("UserBkg", gui);
		m.UserBkg2 = Sprite("UserBkg2", gui);
		m.NameSelectionScreen = Obj("NameSelectionScreen", gui);
		// The menu's name list is a scroll list of ten rows without check boxes.
		m.MenuNameSel = Obj("MenuNameSel", m.NameSelectionScreen).AddComponent<UIScrollList>();
		m.NameSelectionsMenu = Names(m.MenuNameSel.gameObject, m, false);

		GameObject stats = Obj("PlayersStats_Box", gui);
		m.PlayersStats_Box = stats;
		m.StatsName = Text("StatsName", stats);
		// There are twelve stat rows, Stat_1 to Stat_12. They are made with Name but, unlike
		// Names, are not positioned and have no check boxes.
		m.Stats = new NameSelect[12];
		for (int i = 0; i < 12; i++)
			m.Stats[i] = Name("Stat_" + (i + 1), stats, m, false);
		Button("CloseStatsBtn", stats, m, "CloseStats");
		Button("DeletePlayerBtn", stats, m, "DisplayConfirmDeletePlayer");
		// The delete confirmation is a child of the stats box, holding the yes and no buttons.
		m.DeletePlayerConfirm = Obj("DeletePlayerConfirm", stats);
		Button("DeleteYesBtn", m.DeletePlayerConfirm, m, "DeletePlayer");
		Button("DeleteNoBtn", m.DeletePlayerConfirm, m, "RemoveConfirmDeletePlayer");
		m.NameEntryFromStats = Text("NameEntryFromStats", stats);
		m.EditNameBtn = Button("EditNameBtn", stats, m, "StartNameEntry");

		GameObject nameGroup = Obj("NameInputGroup", gui);
		m.NameInputGroup = nameGroup;
		// The name entry controls all sit under NameEntryMover, so moving that one object moves
		// the whole group.
		GameObject mover = Obj("NameEntryMover", nameGroup);
		m.NameEntryMover = mover;
		m.NameInputField = Sprite("NameInputField", mover).AddComponent<UITextField>();
		m.NameEntryBtn = Button("NameEntryBtn", mover, m, "FinishNameEntry");
		m.NameEntryCancelBtn = Button("NameEntryCancelBtn", mover, m, "CancelNameEntryHelper");
		m.Carot = Sprite("Carot", mover);
		m.NameEntryTextGhost = Sprite("NameEntryTextGhost", mover);
		m.NameEntrySteerText = Text("NameEntrySteerText", mover);
		// The steering text is shared: the settings script writes the same SpriteText the menu
		// holds.
		settings.NameEntrySteerText = m.NameEntrySteerText;
		m.SteerCheckBox = Sprite("SteerCheckBox", mover);
		// These three option toggles live on the name entry mover and call ToggleSteering,
		// ToggleReplay and ToggleFollowMode on the settings script.
		settings.CheckBox_Steering = Toggle("CheckBox_Steering", mover, settings, "ToggleSteering");
		settings.CheckBox_Replay = Toggle("CheckBox_Replay", mover, settings, "ToggleReplay");
		settings.CheckBox_FollowMode = Toggle("CheckBox_FollowMode", mover, settings, "ToggleFollowMode");
		m.NameEntryDialog1 = Sprite("NameEntryDialog1", mover);
		m.NameEntryDialog2 = Sprite("NameEntryDialog2", mover);
		m.NameEntryDialog3 = Sprite("NameEntryDialog3", mover);
		// NameEntry is added after the mover's children exist and uses the same panel manager as
		// the menu.
		NameEntry entry = mover.AddComponent<NameEntry>();
		entry.PanelMgr = mgr;
		entry.NameTextField = Sprite("NameText", mover).AddComponent<DynamicFontSizeSpriteText>();

		// The remaining toggles sit on the Settings object itself, which is also stored as
		// SettingsGroup.
		settings.CheckBox_Music = Toggle("CheckBox_Music", settingsObj, settings, "ToggleMusic");
		settings.CheckBox_Sound = Toggle("CheckBox_Sound", settingsObj, settings, "ToggleSound");
		settings.CheckBox_Commentary = Toggle("CheckBox_Commentary", settingsObj, settings, "ToggleCommentary");
		settings.CheckBox_Voice = Toggle("CheckBox_Voice", settingsObj, settings, "ToggleVoice");
		settings.CheckBox_Tutorial = Toggle("CheckBox_Tutorial", settingsObj, settings, "ToggleTut");
		settings.CheckBox_Fullscreen = Toggle("CheckBox_Fullscreen", settingsObj, settings, "ToggleFullscreen");
		settings.CheckBoxBackPlate = Sprite("CheckBoxBackPlate", settingsObj);
		settings.SettingsGroup = settingsObj;
		settings.UpgradeBtn = Button("UpgradeBtn", settingsObj, settings, "BringUpUpsellFromLevel");
		settings.UnlockSteeringObject = Button("UnlockSteering", settingsObj, settings, "UnlockSteering");
		Button("UpsellBtn", settingsObj, settings, "Upsell");

		// the panels
		GameObject sounds = Obj("Sounds", panels);
		// The Sounds object sits under PanelMgr but is not made with Panel, and it carries the GUI
		// tag while its children carry the Sound and Music tags.
		sounds.tag = "GUI";
		Sound<playState>("Click", sounds, "Sound");
		Sound<playState>("Button", sounds, "Sound");
		Sound<playState>("IntroSong", sounds, "Music");

		GameObject main = Panel("Main_Menu", panels);
		m.MenuBtns = Obj("MenuBtns", main);
		// PlayButton switches to Players_Panel and calls StartGameNameSelection on the menu.
		m.PlayButton = PanelButton("PlayButton", m.MenuBtns, "Players_Panel", m, "StartGameNameSelection");
		m.PlayersButton = Button("PlayersButton", m.MenuBtns, m, "StartMenuNameSelection");
		// The settings button calls SetToggleMenu on the settings script, not on the menu.
		m.SettingsButton = Button("SettingsButton", m.MenuBtns, settings, "SetToggleMenu");
		m.AchievementBtn = PanelButton("AchievementBtn", m.MenuBtns, "Achievements_Panel", m, "LaunchAchievement");
		// The leaderboard button switches panels and calls UpdateScoreTable on the high score
		// script.
		m.LeaderboardsBtn = PanelButton("LeaderboardsBtn", m.MenuBtns, "Leaderboards_Panel", scores, "UpdateScoreTable");
		// The gold pin button opens the store panel, Confirm_GPins, and calls PlayKaching.
		m.GPBtn = PanelButton("GPBtn", m.MenuBtns, "Confirm_GPins", m, "PlayKaching");
		m.ExitButton = Button("ExitButton", m.MenuBtns, m, "ExitGame");
		Button("NewsBtn", main, m, "BringUpFeed");
		m.InviteBtn = Sprite("InviteBtn", m.MenuBtns);
		m.GameCenterButton = Sprite("GameCenterButton", m.MenuBtns);
		m.ShareBtn = Sprite("ShareBtn", main);
		m.FBBtn = Sprite("FBBtn", main);
		m.LogoHL = Sprite("LogoHL", main);
		m.LogoCrop = Sprite("LogoCrop", main);
		m.FreeSprite = Sprite("FreeSprite", main);
		m.HDSprite = Sprite("HDSprite", main);
		m.UpsellObject = Button("UpsellObject", main, m, "BringUpUpsell");
		// UpsellObject and MenuUpsell both call BringUpUpsell and are kept in separate fields.
		m.MenuUpsell = Button("MenuUpsell", main, m, "BringUpUpsell");
		m.UpgradeText = Text("UpgradeText", main);
		m.GameVersionText = Text("GameVersionText", main);
		m.DeviceText = Text("DeviceText", main);
		m.LoadBar = Sprite("LoadBar", main);
		m.NotifyDialog = Sprite("NotifyDialog", main);
		m.NotifyTitle = Text("NotifyTitle", m.NotifyDialog);
		m.NotifyText = Text("NotifyText", m.NotifyDialog);
		Button("CloseNoticeBtn", m.NotifyDialog, m, "CloseNotice");
		m.SkunkParent = Obj("SkunkParent", main);
		// The skunk group holds a PlayMakerFSM, the animated PackedSprite and a highlight sprite.
		m.SkunkFSM = m.SkunkParent.AddComponent<PlayMakerFSM>();
		m.Skunk = Sprite("Skunk", m.SkunkParent).AddComponent<PackedSprite>();
		// The skunk's sprite lists only the "idle" animation.
		m.Skunk.animations = new string[] { "idle" };
		m.SkunkHL = Sprite("SkunkHL", m.SkunkParent);
		m.SocialDialog = Sprite("SocialDialog", main);
		m.OutputText = Text("OutputText", m.SocialDialog);
		m.OutputDetailText = Text("OutputDetailText", m.SocialDialog);

		GameObject options = Panel("Options_Panel", panels);
		m.OptionsPanel = options;
		m.NameText1 = Sprite("NameText1", options).AddComponent<DynamicFontSizeSpriteText>();
		m.NameText2 = Sprite("NameText2", options).AddComponent<DynamicFontSizeSpriteText>();
		m.NameText3 = Sprite("NameText3", options).AddComponent<DynamicFontSizeSpriteText>();
		m.NameText4 = Sprite("NameText4", options).AddComponent<DynamicFontSizeSpriteText>();
		for (int i = 1; i <= 4; i++)
			Obj(i + "UP_Ball", options).transform.localPosition = new Vector3(-300f + 200f * i, 0f, 0f);
		m.EditBtn2 = Button("EditBtn2", options, m, "EditPlayer2");
		m.EditBtn3 = Button("EditBtn3", options, m, "EditPlayer3");
		m.EditBtn4 = Button("EditBtn4", options, m, "EditPlayer4");
		// Player one's edit button is not kept in a field and has no remove button; players two to
		// four have both.
		Button("EditBtn1", options, m, "EditPlayer1");
		m.RemoveBtn2 = Button("RemoveBtn2", options, m, "DeletePlayer2");
		m.RemoveBtn3 = Button("RemoveBtn3", options, m, "DeletePlayer3");
		m.RemoveBtn4 = Button("RemoveBtn4", options, m, "DeletePlayer4");
		m.EditBackBtn2 = Sprite("EditBackBtn2", options);
		m.EditBackBtn3 = Sprite("EditBackBtn3", options);
		m.EditBackBtn4 = Sprite("EditBackBtn4", options);
		// BackBtn calls MoveBack directly on the panel manager.
		Button("BackBtn", options, mgr, "MoveBack");
		GameObject levelSelect = Obj("LevelSelect", options);
		m.LvlPanel = Obj("LvlPanel", levelSelect);
		Button("BowlBtn", levelSelect, m, "Play");
		Button("UnlockBtn", levelSelect, m, "Unlock");
		m.LevelCostText = Text("LevelCostText", levelSelect);
		m.PrevButton = Button("PrevLevelBtn", levelSelect, m, "PrevLevel");
		m.NextButton = Button("NextLevelBtn", levelSelect, m, "NextLevel");
		// LevelIndicators is created empty, as a parent object.
		Obj("LevelIndicators", levelSelect);

		GameObject players = Panel("Players_Panel", panels);
		m.NameSelectionScreenGame = Obj("NameSelectionScreenGame", players);
		m.GameNameSel = Obj("GameNameSel", m.NameSelectionScreenGame).AddComponent<UIScrollList>();
		m.NameSelectionsGame = Names(m.GameNameSel.gameObject, m, true);
		// The cast needs the UIButton component on ReadyBtn to be a UIBtnChangePanel. Otherwise it
		// throws InvalidCastException while the scene is being built.
		m.ReadyBtn = (UIBtnChangePanel)PanelButton("ReadyBtn", players, "Options_Panel", m, "InitPlayerScreen").GetComponent<UIButton>();
		m.ReadyBtnText = Text("ReadyBtnText", m.ReadyBtn.gameObject);
		Button("CancelReturnBtn", players, m, "CancelReturn");
		// A second object named BackBtn exists under Options_Panel, so a host path must include
		// the panel name to reach this one.
		Button("BackBtn", players, mgr, "MoveBack");

		BallPanel(balls);
		// The ball panel's select button returns to Options_Panel and calls PlayerSelect.
		balls.SelectBtn = PanelButton("BallSelectBtn", ballPanel, "Options_Panel", m, "PlayerSelect");

		GameObject store = Panel("Confirm_GPins", panels);
		GameObject storeObj = Obj("Skunk_StoreMgr", store);
		storeObj.AddComponent<AudioSource>();
		Skunk_StoreMgr shop = storeObj.AddComponent<Skunk_StoreMgr>();
		shop.gpBalDisplay = goldTotal;
		shop.StoreButton = Sprite("StoreButton", storeObj);
		for (int i = 1; i <= 3; i++)
			Text("Price_1", Button("BuyPins_" + i, storeObj, shop, "BuyPins" + i));
		shop.MacPurchaseDialog = Sprite("MacPurchaseDialog", storeObj);
		// The dialog's UnPauseBtn calls BuyPinMacHelper, and CancelBtn closes the dialog.
		Button("UnPauseBtn", shop.MacPurchaseDialog, shop, "BuyPinMacHelper");
		Button("CancelBtn", shop.MacPurchaseDialog, shop, "CloseMacPurchaseDialog");
		Sprite("FullScreenText", shop.MacPurchaseDialog);
		Text("ExitGameText", shop.MacPurchaseDialog);
		Text("PriceIntro", shop.MacPurchaseDialog);
		Text("PriceText", shop.MacPurchaseDialog);
		// The store, achievements and leaderboard panels all close through the menu's
		// CloseGPPanel.
		Button("CloseStoreBtn", store, m, "CloseGPPanel");

		Button("CloseBtn", Panel("Confirm_NoGP", panels), m, "CloseGPPanel");
		GameObject news = Panel("Confirm_Upgrade", panels);
		m.NewsTitle = Text("NewsTitle", news);
		m.TwitterFeedInit = Obj("TwitterFeedInit", news);
		m.NormalFeedInit = Obj("NormalFeedInit", news);
		m.ShopFeedInit = Obj("ShopFeedInit", news);
		// Each feed draws into its own Init object on the news panel.
		m.TwitterFeed.Panel = m.TwitterFeedInit;
		m.NormalFeed.Panel = m.NormalFeedInit;
		m.ShopFeed.Panel = m.ShopFeedInit;
		Button("NewsFeedBtn", news, m, "OpenNewsFeed");
		Button("ShopFeedBtn", news, m, "OpenShopFeed");
		Button("TwitterFeedBtn", news, m, "OpenTwitterFeed");
		// The news panel closes through CloseUpsell.
		Button("CloseNewsBtn", news, m, "CloseUpsell");
		GameObject achievements = Panel("Achievements_Panel", panels);
		ach.ListText = Text("AchievementList", achievements);
		Button("CloseAchievementsBtn", achievements, m, "CloseGPPanel");
		GameObject board = Panel("Leaderboards_Panel", panels);
		Button("CloseLeaderboardsBtn", board, m, "CloseGPPanel");
		scores.Rows = new SpriteText[10];
		// The leaderboard gets ten rows, Row_1 to Row_10, in the same shape as the game's local
		// high score list.
		for (int i = 0; i < 10; i++)
			scores.Rows[i] = Text("Row_" + (i + 1), board);

		// sharing a custom ball: the GUI camera zooms on the ball panel, snapshots come from two cameras
		ShareMgr share = Obj("ShareMgr", gui).AddComponent<ShareMgr>();
		share.BallMgr = balls;
		share.Cam = guiCam.camera;
		// The GUI camera's size is taken from ShareMgr's own DefaultSize.
		share.Cam.orthographicSize = share.DefaultSize;
		share.DefaultPosition = guiCam.transform.localPosition;
		// The default and the target both start at the camera's position (0, 0, -400), so there is
		// no zoom offset until sharing begins.
		share.TargetPosition = guiCam.transform.localPosition;
		// The snapshot texture is 512 by 512 with a 24-bit depth buffer.
		share.TargetShot = new RenderTexture(512, 512, 24);
		share.SnapCam1 = Obj("SnapCam1", share.gameObject).AddComponent<Camera>();
		share.SnapCam2 = Obj("SnapCam2", share.gameObject).AddComponent<Camera>();
		// LeftPanel and BottomPanel are children of the ball panel, so they move and hide with it.
		share.LeftPanel = Obj("LeftPanel", ballPanel);
		share.BottomPanel = Obj("BottomPanel", ballPanel);
		share.ShareMenu = Obj("ShareMenu", share.gameObject);
		share.ShareMenu.transform.localPosition = new Vector3(-12f, -500f, 1200f);	// where ZoomOut leaves it
		share.Frame = Sprite("Frame", share.ShareMenu);
		share.ImagePlane = Sprite("ImagePlane", share.ShareMenu);
		share.ScreenBtn = Button("ScreenBtn", share.ShareMenu, share, "SnapShot");
		share.BackBtn = Button("BackBtn", share.ShareMenu, share, "ZoomOut");
		share.Dialog = Sprite("ShareDialog", share.ShareMenu);
		share.OutputText = Text("OutputText", share.Dialog);
		share.ContestBtn = Button("ContestBtn", share.Dialog, share, "SeeContest");
		Button("EmailBtn", share.Dialog, share, "ShareEmail");
		Button("CloseDialogBtn", share.Dialog, share, "CloseDialog");
		share.ContestDialog = Sprite("ContestDialog", share.ShareMenu);
		share.ContestText = Text("ContestText", share.ContestDialog);
		share.ContestTextTitle = Text("ContestTextTitle", share.ContestDialog);
		share.ContestTextTitle2 = Text("ContestTextTitle2", share.ContestDialog);
		Button("CancelContestBtn", share.ContestDialog, share, "CancelContest");
		// The share entry button sits on the ball panel and calls GetReadyToShare on ShareMgr.
		Button("ShareBallBtn", ballPanel, share, "GetReadyToShare");
	}

	// a feed pointed at its sample file, copied beside the host as RSS/<name>.xml
	static RSS Feed(string name, GameObject parent) {
		RSS feed = Obj(name, parent).AddComponent<RSS>();
		feed.URL = "file://" + Path.Combine(AppContext.BaseDirectory, "RSS", name + ".xml");
		return feed;
	}

	// Name_Selection1...10 with their Name and Score texts (and check boxes for the game's list)
	static NameSelect[] Names(GameObject list, Main_Menu m, bool checkBoxes) {
		NameSelect[] names = new NameSelect[10];
		for (int i = 0; i < 10; i++) {
			names[i] = Name("Name_Selection" + (i + 1), list, m, checkBoxes);
			// The rows step down 60 each: Name_Selection1 sits at y=0 and Name_Selection10 at
			// y=-540.
			names[i].transform.localPosition = new Vector3(0f, -60f * i, 0f);
		}
		return names;
	}

	/// <summary>
	/// Each row is a sprite with NameSelect pointing back at the menu, plus Name, Score and Bar
	/// children. The check box is added only when asked for.
	/// </summary>
	static NameSelect Name(string name, GameObject parent, Main_Menu m, bool checkBox) {
		GameObject go = Sprite(name, parent);
		NameSelect n = go.AddComponent<NameSelect>();
		n.Menu = m;
		n.Name = Text("Name", go);
		n.Score = Text("Score", go);
		n.Bar = Sprite("Bar", go);
		if (checkBox)
			n.CheckBox = Toggle("CheckBox", go, null, "");
		return n;
	}
}
