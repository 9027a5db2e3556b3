/*
 * Runs the main menu of a bowling game. On start it reads the edition's level list from a text
 * resource into PlayerPrefs, builds the level icons and indicators, loads the selected alley
 * additively as a backdrop, and then brings in the menu panel. Persistent state lives in
 * PlayerPrefs: up to ten stored users under "User_<n>st…" keys, four game slots "Player1On" to
 * "Player4On" that hold user numbers with 0 meaning empty, gold pin totals, and the current "Mode"
 * string that CloseGPPanel uses to pick the panel to return to. UI buttons call the public
 * methods, and LateUpdate handles swipe browsing of levels and the logo highlight. Init must
 * finish before StartHelper, because the coroutine reads LevelKeys.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;

public class Main_Menu : MonoBehaviour {
    /// <summary>
    /// Prefab that CreateLevelIcons clones once per level as a small indicator. Each clone is named
    /// after its level key so that Init can find it again by name.
    /// </summary>
    public GameObject	LevelIndicatorRef;
    /// <summary>
    /// Index into LevelKeys of the level shown in the browser. NextLevel, PrevLevel and the swipe
    /// code keep it within 0..LevelKeys.Length-1, while Init restores it from the
    /// "CurrentSelectedLevel" pref as stored.
    /// </summary>
    public int CurrentSelectedLevel;
    public bool AlwaysResetStats;
    public int StartGoldenPins;
    public AudioClip sfx_unlock_alley;
    public AudioClip sfx_show_buy_gp;
    private string tempBall;
    public UIPanelManager PanelMgr;
    public UIPanelManager LvlPanelMgr;
    public BallSelection BallSelectionPanel;
    public GameObject LvlPanel;
    /// <summary>
    /// X of the level panel when level 0 is centred; Awake sets it to -50. For level i the panel
    /// targets this value plus LevelIconSpacing*i, e.g. -50 + 600*2 = 1150 for the third level.
    /// </summary>
    private float DefaultPanelPosition;
    public SpriteText GoldPinTotalText;
    public SpriteText LevelCostText;
    /// <summary>
    /// World Y that Awake applies to the menu button group.
    /// </summary>
    public float MenuDefaultYPpos =-20;
    /// <summary>
    /// Swipe state: where and when the current drag began and whether a drag is in progress. Only
    /// LateUpdate writes and reads it.
    /// </summary>
    private Vector2 LastMousePosition = new Vector2();
    private bool isMouseDown;
    private float MouseTimeInput;

    /// <summary>
    /// Resource name of the level list. Init appends "PC" or "PCFree", giving "LevelsPC" or
    /// "LevelsPCFree"; because the suffix is appended to the field, Init must run once per
    /// instance.
    /// </summary>
    private string LevelDataLocation = "Levels";
    private string[] LevelData;
    /// <summary>
    /// Level keys in file order, filled by ParseData. The array index is the level index used by
    /// CurrentSelectedLevel, by the icon positions and by the free-alley limit.
    /// </summary>
    private string[] LevelKeys;
    public GameObject PrevButton;
    public GameObject NextButton;
    /// <summary>
    /// Horizontal distance between level icons on LvlPanel. It is also the step for panel moves and
    /// the unit that the slow-swipe rounding divides by.
    /// </summary>
    private float LevelIconSpacing = 600;   //UIUNIT
    private float LevelIconScale    = 30;   //UIUNIT
    private float LevelIndScale = 0.50f;
    /// <summary>
    /// Gap between indicator clones; CreateLevelIcons uses it to centre the row around zero.
    /// </summary>
    private float LevelIndSpacing = 30;     //UIUNIT
	/// <summary>
	/// FixedUpdate reads this every physics step to hide or show the logo highlight renderer.
	/// ScrollHighlight clears it, and LateUpdate sets it whenever a panel other than the main menu
	/// is up.
	/// </summary>
	private bool DisableHL = true;
	
	//Player Name Enty Variables
	public GameObject NameSelectionScreen;
	public GameObject NameSelectionScreenGame;
	public GameObject PlayersStats_Box;
	/// <summary>
	/// True while the stats box is shown. CancelNameEntry deletes the current player only when this
	/// is false, and ResetSelectedPlayers clears every game slot only when it is true.
	/// </summary>
	public bool	StatsOpen = false;
	/// <summary>
	/// Taken by StartHelper from the "Menu" object in the additively loaded level; it stays
	/// unassigned if that object is absent.
	/// </summary>
	private CamController CamMgr;
	private AssetBundle AppAssetBundle;
	public DynamicFontSizeSpriteText NameText1;
    public DynamicFontSizeSpriteText NameText2;
    public DynamicFontSizeSpriteText NameText3;
    public DynamicFontSizeSpriteText NameText4;
    public UIStateToggleBtn Player1;
    public UIStateToggleBtn Player2;
    public UIStateToggleBtn Player3;
    public UIStateToggleBtn Player4;
    public SpriteText AveScore;
    public SpriteText AveGP;
    public SpriteText HighScore;
    public SpriteText GPHighScore;
    public SpriteText TotalStrikes;
    public SpriteText TotalSpares;
    public SpriteText SplitPickups;
    public GameObject FBBtn;
    public GameObject ShareBtn;
    public Achievements AchievementMgr;
    public LocalHighscore LocalHSMgr;
    
    public GameObject FreeSprite;
    public GameObject HDSprite;
    public GameObject UpsellObject;
    public GameObject ExitButton;
    public GameObject GameCenterButton;
    public GameObject LeaderboardsBtn;
    public GameObject AchievementBtn;
    public GameObject PlayButton;
    public GameObject PlayersButton;
    public GameObject SettingsButton;
    public GameObject InviteBtn;
    public GameObject GPBtn;
    public GameObject EditNameBtn;
    public GameObject MenuBtns;
    public GameObject MenuUpsell;
    public UIBtnChangePanel ReadyBtn;
    public SpriteText ReadyBtnText; 

    /// <summary>
    /// Points at either NameSelectionsMenu or NameSelectionsGame, depending on which name list is
    /// on screen. The loops below index it from 0 to 9, so both arrays need at least ten entries.
    /// </summary>
    private NameSelect[] NameSelections;
    public NameSelect[] NameSelectionsGame;
    public NameSelect[] NameSelectionsMenu;
    /// <summary>
    /// Rows of the stats box; InitStatsPage writes indices 0 through 11.
    /// </summary>
    public NameSelect[] Stats;
    public SpriteText StatsName;
    public GameObject DeletePlayerConfirm;
    public GameObject UserBkg;
    public GameObject UserBkg2;
    
    public UIScrollList MenuNameSel;
    public UIScrollList GameNameSel;
    
    //Name Entry Variables
    public UITextField NameInputField;
    public GameObject NameInputGroup;
    public GameObject NameEntryBtn;
    public GameObject NameEntryCancelBtn;
    public GameObject NameEntryMover;
    public GameObject Carot;
    public GameObject NameEntryTextGhost;
    public SpriteText NameEntrySteerText;
    public GameObject NameEntryDialog1;
    public GameObject NameEntryDialog2;
    public GameObject NameEntryDialog3;
    public AudioListener Listener;
    public SpriteText GameVersionText;
    public SpriteText DeviceText;
    public ToggleSettings Settings;
    /// <summary>
    /// LateUpdate sets this while another panel covers the main menu so that ScrollHighlight stops
    /// rescheduling itself. LateUpdate clears it and restarts the chain once the main menu is back.
    /// </summary>
    private bool StopHLInvoke = false;
    
    //Skunk
    public GameObject SteerCheckBox;
    public SpriteText UpgradeText;
    public GameObject SkunkHL;
    public PackedSprite Skunk;
    public GameObject SkunkParent;
    public Camera guiCamera;
    public string tTag;
    public SpriteText NotifyTitle;
    public SpriteText NotifyText;
    public GameObject NotifyDialog;
    public GameObject LoadBar;
    public PlayMakerFSM SkunkFSM;
    
    public GameObject RemoveBtn2;
    public GameObject RemoveBtn3;
    public GameObject RemoveBtn4;
    public GameObject EditBtn2;
    public GameObject EditBtn3;
    public GameObject EditBtn4;
    public GameObject EditBackBtn2;
    public GameObject EditBackBtn3;
    public GameObject EditBackBtn4;
    public GameObject OptionsPanel;
    /// <summary>
    /// Last seen full-screen state. LateUpdate compares against it so that a reposition is
    /// broadcast once per change.
    /// </summary>
    private bool wasFullScreen = false;
    public SpriteText NameEntryFromStats;
    public bool NameInput = false;
    GameObject FoundCaret;
    public GameObject LogoHL;
    public GameObject LogoCrop;
    
    public GameObject TwitBtn;
    public GameObject EmailBtn;
    public GameObject FeedbackBtn;
    public GameObject SocialDialog;
    private	string	Output;
    //Social
    public SpriteText OutputText;
    public SpriteText OutputDetailText;    
    public GameObject F_Checkbox;
    public GameObject F_Checkbox2;
    public GameObject T_Checkbox;
    public RSS TwitterFeed;
    public RSS NormalFeed;
    public RSS ShopFeed;
    public GameObject TwitterFeedInit;
    public GameObject NormalFeedInit;
    public GameObject ShopFeedInit;
    public SpriteText NewsTitle;
    
    /// <summary>
    /// Texture name that CreateLevelIcons and UpdateSelectButtons compare with "none" to choose
    /// between an overlay texture and the lock icon or cost display.
    /// </summary>
    private string AppStoreTexture = "App_MacStore_lg";
	#region REPORT ACHIEVEMENTS
	/// <summary>
	/// Forwards to the achievements manager. CloseGPPanel also reaches it when Mode is
	/// "Achievement".
	/// </summary>
	public void LaunchAchievement()
	{
		AchievementMgr.LaunchAchievements();
	}
	#endregion
	
	#region SKUNK	
	/// <summary>
	/// Plays the idle animation and reschedules itself after a random whole number of seconds from
	/// 1 to 14, since the integer Random.Range excludes its upper bound. Each outside call starts
	/// its own repeating chain; SkunkIntro is the caller here.
	/// </summary>
	public void SkunkBlink()
	{
		Skunk.PlayAnim("idle");
		Invoke("SkunkBlink",UnityEngine.Random.Range(1,15));	
	}
	#endregion
    void Awake()
    {
        // Empties both score highlight prefs each time the menu scene wakes.
        GameVersionText.Text         = "Ver.  " + PlayerPrefs.GetString("gameVersion");
        PlayerPrefs.SetString("ScoreHighlights","");
        PlayerPrefs.SetString("ScoreHighlightsLevel","");
		// The name entry UI starts hidden: StartNameEntry shows it and HideNameInputDone hides it
		// again. NameEntryDone is registered as the field's commit handler.
		NameInputGroup.SetActiveRecursively(false);
		NameInputField.SetCommitDelegate(NameEntryDone); 
        // InitPlayerSelection below reads NameSelections, so it is pointed at the menu list first.
        // SetDefaultSelectedPlayers at the end of Awake switches it to the game list.
        NameSelections = NameSelectionsMenu;
		
		// The gold pin balance is purchased plus earned minus spent. The regex inserts a comma
		// after each digit that is followed by a whole number of three-digit groups up to the end,
		// e.g. 1234567 becomes 1,234,567 while 999 stays unchanged.
		GoldPinTotalText.Text = Regex.Replace(""+
                                (PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent")),"(\\d)(?=(\\d{3})+$)","$1,")+"";
        LevelCostText.Text = "";
		LevelCostText.gameObject.SetActiveRecursively(false);
		
        DefaultPanelPosition = -50;
        InitPlayerSelection();
       
		tTag       = PlayerPrefs.GetString("gameTag");
		 // In the free edition the steering hint texts are blanked, and the steer check box loses
		 // its collider and renderer so it can't be toggled. In the full edition the upgrade text
		 // is removed instead.
		 if(PlayerPrefs.GetInt("gameFree") == 1)
		{
			if((DeviceText))
				DeviceText.Text   = "";
			NameEntrySteerText.Text = "";
			if((SteerCheckBox.collider))
			{
				Destroy(SteerCheckBox.collider);
				SteerCheckBox.gameObject.renderer.enabled = false;
			}
		}
        else
		{
			if((UpgradeText))
				Destroy(UpgradeText);
		}

        
        // These buttons are either destroyed outright or scaled to zero so that they are not
        // visible.
        Destroy(GameCenterButton);
        ShareBtn.transform.localScale = new Vector3();
        FBBtn.transform.localScale = new Vector3();

        // The full edition shows a mouse steering hint and destroys the upsell object.
        // UpdateSelectButtons tests UpsellObject before each use, so the destroyed object is
        // skipped there.
        if(PlayerPrefs.GetInt("gameFree") != 1)
        {
            DeviceText.Text   = "Steer the ball by moving the mouse left and right.";
            Destroy(UpsellObject);
        }          
        
        // The menu upsell stays only when the "appStoreBtn" pref is 1.
        if(PlayerPrefs.GetInt("appStoreBtn") != 1)
        {
            Destroy(MenuUpsell);
        }  
        
        Destroy(InviteBtn);
        MenuBtns.transform.position = MenuBtns.transform.position.SetAxis("y",MenuDefaultYPpos);
        
        AppStoreTexture = "none";
        
		// Without pin purchasing, the gold pin button still shows but loses its collider, so it
		// can't be clicked.
		if(PlayerPrefs.GetInt("pinPurchase") == 0)
			Destroy(GPBtn.collider);
        
		// InitTwitter, InitFacebook and InitCritter have empty bodies; InitAnalytics opens an
		// analytics session.
		InitTwitter();
		InitFacebook();
		InitCritter();
		InitAnalytics();

		LogoCrop.transform.localPosition = LogoCrop.transform.localPosition.SetAxis("x",-40);
        
        // Runs last, which leaves NameSelections pointing at the game list.
        SetDefaultSelectedPlayers();
    }//END AWAKE	
	
    /// <summary>
    /// Clears any overlay before leaving for the store page. An open name entry is cancelled, which
    /// outside the stats view deletes the current player through CancelNameEntry. Stats and name
    /// lists are then snapped shut without animation, and Upsell runs.
    /// </summary>
    public void BringUpUpsell()
    {
		if(NameInput)
			CancelNameEntry();
		CloseStatsRightAway();
		ClosePlayerNamesImmidiate();
        Upsell();
    }
	
    /// <summary>
    /// Unlike BringUpUpsell, leaves name entry, stats and name lists as they are and goes straight
    /// to Upsell.
    /// </summary>
    public void BringUpUpsellFromLevel()
    {
        Upsell();
    }
    
    /// <summary>
    /// Shows the "Confirm_Upgrade" panel at once and fills it with the news feed.
    /// </summary>
    public void BringUpFeed()
    {
        PanelMgr.BringInImmediate("Confirm_Upgrade");
        OpenNewsFeed();
    }
    
	/// <summary>
	/// Shows the notice dialog with the stored title and text only when a title exists and the news
	/// feed reports an update; otherwise the dialog is hidden. StartHelper schedules this half a
	/// second after the menu opens.
	/// </summary>
	public void UpdateNotify()
	{
		string Title = PlayerPrefs.GetString("NotifyTitle","");
		string Msg   = PlayerPrefs.GetString("NotifyText","");
		if(Title != "" && NormalFeed.HasUpdated)
		{
			NotifyDialog.SetActiveRecursively(true);
			NotifyTitle.Text = Title;
			NotifyText.Text  = Msg;
		}
		else
		{
			NotifyDialog.SetActiveRecursively(false);
		}
	}
	
	public void CloseNotice()
	{
		NotifyDialog.SetActiveRecursively(false);
	}
   	
    /// <summary>
    /// Opens the purchase link stored in "buy_URL_Mac", falling back to the built-in address when
    /// that pref is empty. It then steps the panel manager back and lets CloseGPPanel choose the
    /// return panel from Mode.
    /// </summary>
    public void Upsell()
    {
        string tAddress = "";
		string url = "http://www.brightlane.example";
        //For doing the appstore redirect links
        tAddress = PlayerPrefs.GetString("buy_URL_Mac");
        if(tAddress != "")
            url = tAddress;
        Application.OpenURL(url);
        Debug.Log("Opening URL: " + url);
        PanelMgr.MoveBack();
        CloseGPPanel();
    }
    
    /// <summary>
    /// Empty body; StartHelper still calls it.
    /// </summary>
    public void InitAndroidMarket()
    {
    }
    
    /// <summary>
    /// Opens a fixed store link in the system browser.
    /// </summary>
    public void UpsellQB()
    {
        string url = "http://itunes.apple.com/us/app/qbeez/idQBEEZ_APP_ID?mt=8";
        Application.OpenURL(url);
    }
    
    void UpsellWordUp()
    {
        string url = "http://itunes.apple.com/us/app/word-up/idWORDUP_APP_ID?mt=8";
        Application.OpenURL(url);
    }
    
    /// <summary>
    /// Steps the panel manager back and empties all three feeds through ClearFeeds.
    /// </summary>
    public void CloseUpsell()
    {
		PanelMgr.MoveBack();
		ClearFeeds();
    }
    
    /// <summary>
    /// Refreshes the ten rows of whichever name list NameSelections points at. userCount is the
    /// highest N that has a stored "User_&lt;N&gt;stName" key, and it is only logged here.
    /// </summary>
    public void InitPlayerSelection()
    {
        
        int userCount = 0;
        if(PlayerPrefs.HasKey("User_10stName"))
            userCount = 10;
        else if(PlayerPrefs.HasKey("User_9stName"))
            userCount = 9;
        else if(PlayerPrefs.HasKey("User_8stName"))
            userCount = 8;
        else if(PlayerPrefs.HasKey("User_7stName"))
            userCount = 7;
        else if(PlayerPrefs.HasKey("User_6stName"))
            userCount = 6;
        else if(PlayerPrefs.HasKey("User_5stName"))
            userCount = 5;
        else if(PlayerPrefs.HasKey("User_4stName"))
            userCount = 4;
        else if(PlayerPrefs.HasKey("User_3stName"))
            userCount = 3;
        else if(PlayerPrefs.HasKey("User_2stName"))
            userCount = 2;
        else if(PlayerPrefs.HasKey("User_1stName"))
            userCount = 1;
        
        // backOut becomes one past the first row whose Init returns false. That row stays usable,
        // and every row from backOut on is greyed and given PlayerID 0. Example: rows 0–2
        // initialise and row 3 does not, so backOut is 4, row 3 stays active and rows 4–9 are
        // greyed. If every row initialises, backOut stays -1 and nothing is greyed.
        int backOut = -1;
        for(int i = 0; i < 10;i++)
        {
            if(!NameSelections[i].Init() && backOut == -1)
            {
              backOut = i+1;
            }
            
            
            if(i >= backOut && backOut != -1)
            {
                NameSelections[i].GrayOut();
                NameSelections[i].PlayerID = 0;
            }
        }
        // With no first game player the ready button is disabled; EnableReadyBtn does the reverse.
        if(PlayerPrefs.GetInt("Player1On") == 0)
        {
           DisableReadyBtn();
        }
        Debug.Log("InitPlayerSelection User Count:" + userCount);
    }
    
    /// <summary>
    /// Tints the check box grey on every named row that is not ticked. Rows that also have a
    /// non-zero PlayerID lose both their check box and row colliders, so they can't be picked.
    /// NonFullGame undoes this.
    /// </summary>
    public void FullGame()
    {
        for(int i = 0; i < 10; i++)
        {
            if(NameSelections[i].CheckBox.StateNum == 0 && ((NameSelections[i].CheckBox)) && NameSelections[i].Name.Text != "")
            {  
                ((NameSelections[i].CheckBox).gameObject.renderer).material.color = new Color(.75f,.75f,.75f,1);
                if(NameSelections[i].PlayerID != 0)
                {
                    ((NameSelections[i].CheckBox).gameObject.collider).enabled = false;
                    ((NameSelections[i]).gameObject.collider).enabled = false;                    
                }
            }
        }
        
    }
    
    /// <summary>
    /// Restores every named row that has a check box: the box takes the row's own material colour
    /// back and both colliders are re-enabled, whether or not FullGame changed them.
    /// </summary>
    public void NonFullGame()
    {
        for(int i = 0; i < 10; i++)
        {
            if(NameSelections[i].Name.Text != "" && ((NameSelections[i].CheckBox)))
            {
                (((NameSelections[i].CheckBox).gameObject.renderer).material.color)  = (((NameSelections[i]).gameObject.renderer).material.color);
                ((NameSelections[i].CheckBox).gameObject.collider).enabled = true;
                ((NameSelections[i]).gameObject.collider).enabled = true;   
            }
        }
    }
    
    /// <summary>
    /// Re-applies the saved game line-up on the game list. The four slot values are read and
    /// zeroed, then each value in 1–10 selects row value-1 through SelectForGame. Values outside
    /// that range, including 0 for an empty slot, are dropped. Example: Player1On=3 and Player2On=1
    /// select rows 2 and 0.
    /// </summary>
    public void SetDefaultSelectedPlayers()
    {
        NameSelections = NameSelectionsGame;
        
        int PL1 = PlayerPrefs.GetInt("Player1On");
        int PL2 = PlayerPrefs.GetInt("Player2On");
        int PL3 = PlayerPrefs.GetInt("Player3On");
        int PL4 = PlayerPrefs.GetInt("Player4On");
        
        PlayerPrefs.SetInt("Player1On",0);
        PlayerPrefs.SetInt("Player2On",0);
        PlayerPrefs.SetInt("Player3On",0);
        PlayerPrefs.SetInt("Player4On",0);
        
        if(PL1 >= 1 && PL1 <= 10 && ((NameSelections[PL1-1])))
            NameSelections[PL1-1].SelectForGame();
        if(PL2 >= 1 && PL2 <= 10&& ((NameSelections[PL2-1])))
            NameSelections[PL2-1].SelectForGame();
        if(PL3 >= 1 && PL3 <= 10&& ((NameSelections[PL3-1])))
            NameSelections[PL3-1].SelectForGame();
        if(PL4 >= 1 && PL4 <= 10&& ((NameSelections[PL4-1])))
            NameSelections[PL4-1].SelectForGame();
    }
    
    public void StartGameNameSelection()
    {
		// In the free edition the ad banner is removed first. The game name screen is then placed
		// at x 0, Mode becomes "PlayerSelection" so that CloseGPPanel returns here, and the rows
		// are refreshed and laid out.
		if(tTag == "_Free")
		{
			RemoveAdBanner();
		}
        NameSelections = NameSelectionsGame;
        NameSelectionScreenGame.transform.position = NameSelectionScreenGame.transform.position.SetAxis("x",0);
        PlayerPrefs.SetString("Mode","PlayerSelection");
        InitPlayerSelection();
        GameNameSel.PositionItems();
    }
    
    /// <summary>
    /// Same refresh against the menu list, after which OpenPlayerNames animates the list in.
    /// </summary>
    public void StartMenuNameSelection()
    {
        NameSelections = NameSelectionsMenu;
        InitPlayerSelection();
        MenuNameSel.PositionItems();
        OpenPlayerNames();
    }
    
    /// <summary>
    /// Copies every stored field of user SWAP into user ID, overwriting ID; SWAP's own keys stay in
    /// place. DeletePlayer calls it with SWAP = ID + 1 to shift users down. A new per-user key must
    /// be added here and in RemoveUser, or it will not follow the shift.
    /// </summary>
    public void SwapUser(int ID, int SWAP)
    {
        PlayerPrefs.SetString("User_"+ID+"stName",PlayerPrefs.GetString("User_"+SWAP+"stName"));
        PlayerPrefs.SetInt("User_"+ID+"stScoreAverage",PlayerPrefs.GetInt("User_"+SWAP+"stScoreAverage"));
        PlayerPrefs.SetInt("User_"+ID+"stGPAverage",PlayerPrefs.GetInt("User_"+SWAP+"stGPAverage"));
        PlayerPrefs.SetInt("User_"+ID+"stHighScore",PlayerPrefs.GetInt("User_"+SWAP+"stHighScore"));
        PlayerPrefs.SetInt("User_"+ID+"stGPHigh",PlayerPrefs.GetInt("User_"+SWAP+"stGPHigh"));
        PlayerPrefs.SetInt("User_"+ID+"stStrikesTotal",PlayerPrefs.GetInt("User_"+SWAP+"stStrikesTotal"));
        PlayerPrefs.SetInt("User_"+ID+"stSparesTotal",PlayerPrefs.GetInt("User_"+SWAP+"stSparesTotal"));
        PlayerPrefs.SetInt("User_"+ID+"stTotalGamesPlayed",PlayerPrefs.GetInt("User_"+SWAP+"stTotalGamesPlayed"));
        PlayerPrefs.SetInt("User_"+ID+"stSplitTotal",PlayerPrefs.GetInt("User_"+SWAP+"stSplitTotal"));
        PlayerPrefs.SetInt("User_"+ID+"stSplitPicksTotal",PlayerPrefs.GetInt("User_"+SWAP+"stSplitPicksTotal"));
        PlayerPrefs.SetInt("User_"+ID+"stGutterballs",PlayerPrefs.GetInt("User_"+SWAP+"stGutterballs"));
        PlayerPrefs.SetInt("User_"+ID+"stScoreTotal",PlayerPrefs.GetInt("User_"+SWAP+"stScoreTotal"));
        PlayerPrefs.SetInt("User_"+ID+"skPinsEarned",PlayerPrefs.GetInt("User_"+SWAP+"skPinsEarned"));
        PlayerPrefs.SetString("User_"+ID+"stLastBall",PlayerPrefs.GetString("User_"+SWAP+"stLastBall"));
        PlayerPrefs.SetFloat("User_"+ID+"stSpinTotal",PlayerPrefs.GetFloat("User_"+SWAP+"stSpinTotal"));
        PlayerPrefs.SetInt("User_"+ID+"stTotalThrows",PlayerPrefs.GetInt("User_"+SWAP+"stTotalThrows"));
        PlayerPrefs.SetInt("User_"+ID+"stPowerUpsUsed",PlayerPrefs.GetInt("User_"+SWAP+"stPowerUpsUsed"));
        PlayerPrefs.SetInt("FOLLOW_"+ID,PlayerPrefs.GetInt("FOLLOW_"+SWAP));
        PlayerPrefs.SetInt("REPLAY_"+ID,PlayerPrefs.GetInt("REPLAY_"+SWAP));
        PlayerPrefs.SetInt("STEER_"+ID,PlayerPrefs.GetInt("STEER_"+SWAP));
    }
    
    /// <summary>
    /// Deletes each per-user key of user ID, the same set that SwapUser copies.
    /// </summary>
    public void RemoveUser(int ID)
    {
        Debug.Log("Remove User "+ID);
        PlayerPrefs.DeleteKey("User_"+ID+"stName");
        PlayerPrefs.DeleteKey("User_"+ID+"stScoreAverage");
        PlayerPrefs.DeleteKey("User_"+ID+"stGPAverage");
        PlayerPrefs.DeleteKey("User_"+ID+"stHighScore");
        PlayerPrefs.DeleteKey("User_"+ID+"stGPHigh");
        PlayerPrefs.DeleteKey("User_"+ID+"stStrikesTotal");
        PlayerPrefs.DeleteKey("User_"+ID+"stSparesTotal");
        PlayerPrefs.DeleteKey("User_"+ID+"stTotalGamesPlayed");
        PlayerPrefs.DeleteKey("User_"+ID+"stSplitTotal");
        PlayerPrefs.DeleteKey("User_"+ID+"stSplitPicksTotal");
        PlayerPrefs.DeleteKey("User_"+ID+"stGutterballs");
        PlayerPrefs.DeleteKey("User_"+ID+"stScoreTotal");
        PlayerPrefs.DeleteKey("User_"+ID+"skPinsEarned");
        PlayerPrefs.DeleteKey("User_"+ID+"stLastBall");
        PlayerPrefs.DeleteKey("User_"+ID+"stSpinTotal");
        PlayerPrefs.DeleteKey("User_"+ID+"stTotalThrows");
        PlayerPrefs.DeleteKey("User_"+ID+"stPowerUpsUsed");
        PlayerPrefs.DeleteKey("FOLLOW_"+ID);
        PlayerPrefs.DeleteKey("REPLAY_"+ID);
        PlayerPrefs.DeleteKey("STEER_"+ID);
    }
    
    /// <summary>
    /// Init must finish first, because StartHelper reads LevelKeys, which Init fills through
    /// ParseData.
    /// </summary>
    void Start()
    {	
        Init();
		StartCoroutine(StartHelper());
        
    }
    
    private IEnumerator StartHelper()
    {
		// In the free edition the saved level is kept only if it is among the first numFreeAlleys
		// keys; otherwise "01_Retro_Alley" is loaded. LevelKeys must hold at least numFreeAlleys
		// entries.
		string LevelSel = PlayerPrefs.GetString("SelectedLevel");
		Debug.Log(LevelSel+" LEVEL CURRENT");
		if(PlayerPrefs.GetInt("gameFree") == 1)
		{
            int numAlleys = PlayerPrefs.GetInt("numFreeAlleys");
            bool valid = false;
            for(int i = 0; i < numAlleys; i++)
            {
               if(LevelSel == LevelKeys[i])
               {
                valid = true;
                break;
               }
            }
            if(!valid)
                LevelSel = "01_Retro_Alley";
		}
		// The level is loaded additively behind the menu. The load bar grows from 82.5 to 165 with
		// progress, e.g. progress 0.4 gives 0.4*82.5+82.5 = 115.5, and it is set to the full 165
		// at the end.
		AsyncOperation async = Application.LoadLevelAdditiveAsync (LevelSel);
		while(!async.isDone){		
				LoadBar.transform.localScale = LoadBar.transform.localScale.SetAxis("x",(async.progress*82.5f)+82.5f);
				yield return 0;
		}
        LevelSettings levelSettings = null;
        // The loaded level's settings are applied only when it has a "Menu" object: skybox if set,
        // ambient light, its player camera turned off, the audio listener on, and its pin setup
        // hidden. A "LevelSettings" object is expected alongside it. CamMgr is assigned only here
        // but is used unconditionally further down.
        if(GameObject.Find("Menu"))
        {
            if(GameObject.Find("LevelSettings"))
            {
                levelSettings = GameObject.Find("LevelSettings").GetComponent<LevelSettings>();
            }
            
            if((levelSettings.Skybox))
                RenderSettings.skybox = levelSettings.Skybox;
            RenderSettings.ambientLight = levelSettings.AmbientLight;
            if((levelSettings.PlayerCam))
                levelSettings.PlayerCam.SetActiveRecursively(false);
            Listener.enabled = true;
            CamMgr = GameObject.Find("Menu").GetComponent<CamController>();
            
            GameObject go = GameObject.Find("PinSetup");
            if((go)){
                go.SetActiveRecursively(false);
            }
            
        }
		// A short pause before the main menu panel is brought in.
		yield return new WaitForSeconds(.1F);
		PanelMgr.BringIn("Main_Menu");

        // The intro song plays once. The flag is cleared before the broadcast, so the song does
        // not repeat on the next menu load.
        if(PlayerPrefs.GetInt("PlayIntro") == 1)
        {
            PlayerPrefs.SetInt("PlayIntro",0);
            PanelMgr.BroadcastMessage("PlaySound","IntroSong",SendMessageOptions.DontRequireReceiver);
        }
        
        InitAndroidMarket();
        CheckSocialLogIns();
        ShowBannerAd();
        
        CamMgr.SetCurrentCamera(-1f,null,null);
        
        // Starts the logo highlight chain after 6–19 seconds, runs the skunk intro, and checks for
        // a notice after half a second. Unused assets are unloaded and memory collected once
        // loading is done.
        Invoke("ScrollHighlight",UnityEngine.Random.Range(6,20));
        SkunkIntro();
        Invoke("UpdateNotify",.5f);
		LoadBar.transform.localScale = LoadBar.transform.localScale.SetAxis("x",165);
        
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    
    /// <summary>
    /// Starts the blink loop and fires "SKUNKIN" on the skunk state machine. When the shop or news
    /// feed has updated, the highlight is made transparent and its alpha then pulses between 0 and
    /// 1 in a half-second ping-pong loop.
    /// </summary>
    public void SkunkIntro()
    {
		SkunkBlink();
        SkunkFSM.Fsm.Event("SKUNKIN");
        if(ShopFeed.HasUpdated || NormalFeed.HasUpdated)
        {
            Color tColor = SkunkHL.renderer.material.color;
            tColor.a = 0;
            SkunkHL.renderer.material.color = tColor;
            iTween.FadeTo(SkunkHL,iTween.Hash("alpha",1,"time",.5F,"looptype","pingPong"));
        }
    }
    /// <summary>
    /// Resets the logo crop, sets Mode to "Menu", refreshes the edition logos and creates the ad
    /// banner in the free edition only. CloseGPPanel falls back to this for any mode it does not
    /// know.
    /// </summary>
    public void ShowBannerAd()
    {
        StopMoving();
        LogoCrop.transform.localPosition = LogoCrop.transform.localPosition.SetAxis("x",-40);
        PlayerPrefs.SetString("Mode","Menu");
        SetMenuGraphics();
    if(PlayerPrefs.GetInt("gameFree") == 1)
    {
        Debug.Log("Creating iAd now... ");
        AdBinding.createAdBanner(true);
    }
    else
    {
        Debug.Log("Full Game, no iAds");
    }
    }
    
    public void StopMoving()
    {
        LogoCrop.transform.localPosition = LogoCrop.transform.localPosition.SetAxis("x",-40);
    }
    
    /// <summary>
    /// Hides both edition sprites first. The HD sprite then shows for the "_HD" and "_HD_Free"
    /// tags, and the free sprite for "_Free" or "_HD_Free" or whenever "gameFree" is 1.
    /// </summary>
    public void SetMenuGraphics()
    {
        FreeSprite.renderer.enabled = false;
        HDSprite.renderer.enabled = false;
        LogoCrop.transform.localPosition = LogoCrop.transform.localPosition.SetAxis("x",-40);
        Debug.Log("Main Menu Tags: "+PlayerPrefs.GetString("gameTag"));
        if(PlayerPrefs.GetString("gameTag") == "_HD" || PlayerPrefs.GetString("gameTag") == "_HD_Free")
        {
            HDSprite.renderer.enabled = true;
        }

		if (PlayerPrefs.GetString ("gameTag") == "_HD_Free" || PlayerPrefs.GetString ("gameTag") == "_Free") {
						FreeSprite.renderer.enabled = true;
		}

		if (PlayerPrefs.GetInt ("gameFree") == 1) {
						FreeSprite.renderer.enabled = true;
		}
    }
    
    
    /// <summary>
    /// When SOUND is not 0, asks every object tagged "GUI", and its children, to play the "Click"
    /// sound; receivers without PlaySound are ignored.
    /// </summary>
    public void PlayClickSound()
    {
        if(PlayerPrefs.GetInt("SOUND") == 0)
            return;
        
        GameObject[] SoundTaggedObjects = GameObject.FindGameObjectsWithTag("GUI");
        
        foreach (GameObject eachSoundObj in SoundTaggedObjects)
            eachSoundObj.BroadcastMessage("PlaySound","Click",SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// Same as PlayClickSound, but with the "Button" sound.
    /// </summary>
    public void PlayButtonSound()
    {
        if(PlayerPrefs.GetInt("SOUND") == 0)
            return;
        
        GameObject[] SoundTaggedObjects = GameObject.FindGameObjectsWithTag("GUI");
        
        foreach (GameObject eachSoundObj in SoundTaggedObjects)
            eachSoundObj.BroadcastMessage("PlaySound","Button",SendMessageOptions.DontRequireReceiver);
    }
    
    
    /// <summary>
    /// Applies the audio prefs, loads and parses the edition's level list, builds the level icons,
    /// parks the remove buttons, restores the selected level and registers each level's indicator.
    /// The order matters: ParseData fills LevelKeys, CreateLevelIcons creates the indicators, and
    /// only then can they be found by name.
    /// </summary>
    public void Init()
    {
        Debug.Log("Init Main Menu");
        Debug.Log(LevelDataLocation+" file loaded, parsing data now");
        // Sound and commentator volumes are taken directly from their integer prefs. Music plays
        // at 0.4 whenever MUSIC is positive and is muted otherwise.
        GameObject[] SoundTaggedObjects = GameObject.FindGameObjectsWithTag("Sound");
        foreach (GameObject eachSoundObj in SoundTaggedObjects)
            eachSoundObj.audio.volume = PlayerPrefs.GetInt("SOUND");
        
        SoundTaggedObjects = GameObject.FindGameObjectsWithTag("Commentators");
        foreach (GameObject eachSoundObj in SoundTaggedObjects)
            eachSoundObj.audio.volume = PlayerPrefs.GetInt("COMM");
            
        SoundTaggedObjects = GameObject.FindGameObjectsWithTag("Music");
        foreach (GameObject eachSoundObj in SoundTaggedObjects)
        {
            if(PlayerPrefs.GetInt("MUSIC") > 0)
                eachSoundObj.audio.volume = .4f;
            else
                eachSoundObj.audio.volume = 0;
        }
        
        // Caps NumberPlayers at 4; InitPlayers repeats the same cap.
        if(PlayerPrefs.GetInt("NumberPlayers") > 4)
            PlayerPrefs.SetInt("NumberPlayers",4);
        
        if(PlayerPrefs.GetInt("gameFree") == 1)
        {
            LevelDataLocation += "PCFree";
        }
        else
        {
            LevelDataLocation += "PC";
        }
        
        // The text asset must exist and contain parseable lines; ParseData writes each level's
        // settings into PlayerPrefs.
        TextAsset fileLoadData = (TextAsset) Resources.Load(LevelDataLocation);
        ParseData(fileLoadData.text);
        CreateLevelIcons();
        // Remove buttons are moved to z 10000 here. InitPlayerScreen later sets their local z to
        // -10000 or 20 depending on the player count.
        RemoveBtn2.transform.position = RemoveBtn2.transform.position.SetAxis("z",10000);
        RemoveBtn3.transform.position = RemoveBtn3.transform.position.SetAxis("z",10000);
        RemoveBtn4.transform.position = RemoveBtn4.transform.position.SetAxis("z",10000);
        InitPlayers();
        
        // The restored index must lie within LevelKeys, or the lookups below throw.
        if(PlayerPrefs.HasKey("CurrentSelectedLevel"))
        {
            CurrentSelectedLevel = PlayerPrefs.GetInt("CurrentSelectedLevel");
        }
        Debug.Log("Current selected level: " + CurrentSelectedLevel);
        Debug.Log("Last selected level: " + LevelKeys[CurrentSelectedLevel]);
        PlayerPrefs.SetString("SelectedLevel", LevelKeys[CurrentSelectedLevel]);
        PlayerPrefs.SetInt("CurrentPlayer",1);
        // Each indicator made by CreateLevelIcons is found by its level key and given its position
        // in the static IndSelectLevel.LevelInd list as its LevelIndex, and its toggle button is
        // appended to that list. Because the list is static, running this loop again appends the
        // indicators again.
        GameObject levelInd = GameObject.Find("LevelIndicators");
        for(int i = 0; i < LevelKeys.Length; i++)
        {
            IndSelectLevel indicator = levelInd.transform.Find(LevelKeys[i]).GetComponent<IndSelectLevel>();
            indicator.LevelIndex = IndSelectLevel.LevelInd.Count;
            IndSelectLevel.LevelInd.Add(indicator.GetComponent<UIStateToggleBtn>());
        }
        // Moves the panel to the restored level and refreshes the indicators and buttons.
        UpdateSelectedLevel();
        SetSelectedLevelInd();
        UpdateSelectButtons();
        
    }
	
    /// <summary>
    /// Takes no arguments, so the Destroy(obj) calls in this class resolve to the engine's
    /// Object.Destroy; this method only logs.
    /// </summary>
    private void Destroy()
    {
        Debug.Log("Clean menu");
        
    }
    
    /// <summary>
    /// Clears the fourth slot, unticks its toggle, unlocks the list, destroys the fourth display
    /// ball and rebuilds the player screen.
    /// </summary>
    public void DeletePlayer4()
    {
        Debug.Log("Delete Player 4");
        PlayerPrefs.SetInt("Player4On",0);
        if((Player4))
        {
            Player4.SetToggleState(0);
            Player4 = null;
            NonFullGame();
        }
        GameObject tempFindBall = GameObject.Find("4UP_DisplayBall");
        if((tempFindBall))
        {
            Destroy(tempFindBall);
        } 
        RemoveBtn4.transform.position = RemoveBtn4.transform.position.SetAxis("z",-10000);
        InitPlayerScreen();
    }
    
    /// <summary>
    /// Removes the third game slot from the player screen. With one player it only unticks the
    /// toggle. Otherwise every display ball is destroyed, since InitPlayerScreen recreates them.
    /// With four players, slot 4's user moves into slot 3; with three players, slot 3 is emptied.
    /// </summary>
    public void DeletePlayer3()
    {
        Debug.Log("Delete Player 3");
        int playerCount = PlayerCountCheck();
        
        if((Player3))
        {
            Player3.SetToggleState(0);
            NonFullGame();
        }
        
        if(playerCount == 1)
        {
            return;
        }
        
        
        for(int i = 1; i < 5;i++)
        {	
            GameObject tempFindBall = GameObject.Find(i+"UP_DisplayBall");
            if((tempFindBall))
            {
                Destroy(tempFindBall);
            }
        }
        if(playerCount == 4)
        {
            PlayerPrefs.SetInt("Player3On",PlayerPrefs.GetInt("Player4On"));
            PlayerPrefs.SetInt("Player4On",0);
            Player3 = Player4;
            Player4 = null;
        }
        else if(playerCount == 3)
        {
            PlayerPrefs.SetInt("Player3On",0);
            Player3 = null;
            RemoveBtn3.transform.position = RemoveBtn3.transform.position.SetAxis("z",-10000);
        }
        
        InitPlayerScreen();
    }
    
    /// <summary>
    /// Same as DeletePlayer3, for slot 2. Later slots shift down one place in both the prefs and
    /// the toggle references: with four players, slot 3's user moves to 2 and slot 4's to 3, and
    /// the last slot is emptied.
    /// </summary>
    public void DeletePlayer2()
    {
        Debug.Log("Delete Player 2");
        int playerCount = PlayerCountCheck();
        
        if((Player2))
        {
            Player2.SetToggleState(0);
            NonFullGame();
        }
        
        if(playerCount == 1)
        {
            return;
        }
        
        for(int i = 1; i < 5;i++)
        {	
            GameObject tempFindBall = GameObject.Find(i+"UP_DisplayBall");
            if((tempFindBall))
            {
                Destroy(tempFindBall);
            }
        }
        if(playerCount == 3)
        {
            PlayerPrefs.SetInt("Player2On",PlayerPrefs.GetInt("Player3On"));
            PlayerPrefs.SetInt("Player3On",0);
            Player2 = Player3;
            Player3 = null;
            RemoveBtn3.transform.position = RemoveBtn3.transform.position.SetAxis("z",-10000);
        }
        else if(playerCount == 4)
        {
            PlayerPrefs.SetInt("Player2On",PlayerPrefs.GetInt("Player3On"));
            PlayerPrefs.SetInt("Player3On",PlayerPrefs.GetInt("Player4On"));
            PlayerPrefs.SetInt("Player4On",0);
            Player2 = Player3;
            Player3 = Player4;
            Player4 = null;
            RemoveBtn4.transform.position = RemoveBtn4.transform.position.SetAxis("z",-10000);
        }
        else if(playerCount == 2)
        {
            PlayerPrefs.SetInt("Player2On",0);
            Player2 = null;
            RemoveBtn2.transform.position = RemoveBtn2.transform.position.SetAxis("z",-10000);
        }
        
        InitPlayerScreen();
    }
    
   
    /// <summary>
    /// Sets CurrentPlayer to the user in slot 1, switches Mode to "BallSelection" and opens the
    /// ball panel. Slot 1 is not checked for being empty.
    /// </summary>
    public void EditPlayer1()
    {
        int curr = PlayerPrefs.GetInt("Player1On");
        PlayerPrefs.SetInt("CurrentPlayer",curr);
        PlayerPrefs.SetString("Mode","BallSelection");
        PanelMgr.BringInImmediate("BallSelect_Panel");
        BallSelectionPanel.SetPanel();
    }
    
    /// <summary>
    /// An occupied slot opens ball selection for its user; an empty slot opens the player list so
    /// that a player can be added.
    /// </summary>
    public void EditPlayer2()
    {
        int curr = PlayerPrefs.GetInt("Player2On");
        if(curr != 0)
        {
            PlayerPrefs.SetInt("CurrentPlayer",curr);
            PlayerPrefs.SetString("Mode","BallSelection");
            PanelMgr.BringInImmediate("BallSelect_Panel");
            BallSelectionPanel.SetPanel();
        }
        else
        {
            PlayerPrefs.SetString("Mode","PlayerSelection");
            PanelMgr.BringInImmediate("Players_Panel");
            InitPlayerSelectScreen();
        }
    }
    
    /// <summary>
    /// Same as EditPlayer2, for slot 3.
    /// </summary>
    public void EditPlayer3()
    {
        int curr = PlayerPrefs.GetInt("Player3On");
        if(curr != 0)
        {
            PlayerPrefs.SetInt("CurrentPlayer",curr);
            PlayerPrefs.SetString("Mode","BallSelection");
            PanelMgr.BringInImmediate("BallSelect_Panel");
            BallSelectionPanel.SetPanel();
        }
        else
        {
            PlayerPrefs.SetString("Mode","PlayerSelection");
            PanelMgr.BringInImmediate("Players_Panel");
            InitPlayerSelectScreen();
        }
    }
    
    /// <summary>
    /// Same as EditPlayer2, for slot 4.
    /// </summary>
    public void EditPlayer4()
    {
        Debug.Log("Edit Player 4");
        int curr = PlayerPrefs.GetInt("Player4On");
        if(curr != 0)
        {
            PlayerPrefs.SetInt("CurrentPlayer",curr);
            PlayerPrefs.SetString("Mode","BallSelection");
            PanelMgr.BringInImmediate("BallSelect_Panel");
            BallSelectionPanel.SetPanel();
        }
        else
        {
            PlayerPrefs.SetString("Mode","PlayerSelection");
            PanelMgr.BringInImmediate("Players_Panel");
            InitPlayerSelectScreen();
        }
    }
    
    
    
    public void InitPlayers()
    {
        if(PlayerPrefs.GetInt("NumberPlayers") > 4)
            PlayerPrefs.SetInt("NumberPlayers",4);
    }
    
    /// <summary>
    /// Confirms the ball choice and then rebuilds the player screen.
    /// </summary>
    public void PlayerSelect()
    {
        BallSelectionPanel.SelectBall();
        InitPlayerScreen();
    }
    
    /// <summary>
    /// Counts by the highest occupied slot, not by how many slots are set: 4 if slot 4 holds a
    /// user, else 3, else 2, otherwise 1 even when slot 1 is empty. The result is also stored as
    /// NumberPlayers. The Delete and Remove methods keep the slots packed from 1 upward, so this
    /// matches the real count.
    /// </summary>
    public int PlayerCountCheck()
    {
        int count = 1;
        if(PlayerPrefs.GetInt("Player4On") != 0)
            count = 4;
        else if(PlayerPrefs.GetInt("Player3On") != 0)
            count = 3;
        else if(PlayerPrefs.GetInt("Player2On") != 0)
            count = 2;
        
        PlayerPrefs.SetInt("NumberPlayers",count);
        Debug.Log("Number of Players: " + count);
        return count;
    }
    
    public void InitPlayerSelectScreen()
    {
		GameNameSel.PositionItems();
    }
    
    /// <summary>
    /// Rebuilds the level-selection player screen from the slot prefs and sets Mode to
    /// "LevelSelection". The slot after the last player shows "Add Player"; e.g. with two players
    /// NameText3 reads "Add Player".
    /// </summary>
    public void InitPlayerScreen()
    {
        int numPlayer = PlayerCountCheck();
		Debug.Log("InitPlayerScreen"+numPlayer);
        PlayerPrefs.SetString("Mode","LevelSelection");
        if(numPlayer == 1)
        {
            NameText1.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player1On")+"stName");
            NameText2.Text = "Add Player";
            NameText3.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player3On")+"stName");
            NameText4.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player4On")+"stName");
        }
        else if(numPlayer == 2)
        {
            NameText1.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player1On")+"stName");
            NameText2.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player2On")+"stName");
            NameText3.Text = "Add Player";
            NameText4.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player3On")+"stName");
        }
        else if(numPlayer == 3)
        {
            NameText1.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player1On")+"stName");
            NameText2.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player2On")+"stName");
            NameText3.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player3On")+"stName");
            NameText4.Text = "Add Player";
        }
        else
        {
            NameText1.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player1On")+"stName");
            NameText2.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player2On")+"stName");
            NameText3.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player3On")+"stName");
            NameText4.Text = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player4On")+"stName");
        }
        // Edit, remove and back buttons are first reset to their hidden layout. They are re-shown
        // further down according to the player count.
        EditBtn2.transform.position = EditBtn2.transform.position.SetAxis("z",-80);
        EditBtn3.transform.position = EditBtn3.transform.position.SetAxis("z",10000);
        EditBtn4.transform.position = EditBtn4.transform.position.SetAxis("z",10000);
        RemoveBtn2.transform.localPosition = RemoveBtn2.transform.localPosition.SetAxis("z",-10000);
        RemoveBtn3.transform.localPosition = RemoveBtn3.transform.localPosition.SetAxis("z",-10000);
        RemoveBtn4.transform.localPosition = RemoveBtn4.transform.localPosition.SetAxis("z",-10000);
        
        EditBackBtn2.SetActiveRecursively(false);
        EditBackBtn3.SetActiveRecursively(false);
        EditBackBtn4.SetActiveRecursively(false);
        
        GoldPinTotalText.Text = Regex.Replace(""+
                                (PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent")),"(\\d)(?=(\\d{3})+$)","$1,")+"";
        LevelCostText.gameObject.SetActiveRecursively(false);
        
        //Delete old models
        for(int i = 0; i < 4;i++)
        {	
            // Old balls are found by the names "1UP_DisplayBall" to "4UP_DisplayBall", which are
            // the names given when they are created below.
            GameObject tempFindBall = GameObject.Find(i+1+"UP_DisplayBall");
            if((tempFindBall))
            {
                Destroy(tempFindBall);
            }
        }
        // Each player gets a display copy of their last used ball, or "BowlingBall_1" when none is
        // stored. The copy has gravity off, no collider or shadow, 1.8 times scale on both mesh
        // and particles, and sits on the UI layer under OptionsPanel. It is placed 43 left, 36 up
        // and 150 deeper than the matching "<n>UP_Ball" marker.
        for(int i = 0; i < numPlayer;i++)
        {
            string ballName = "BowlingBall_1";
            if(PlayerPrefs.HasKey("User_"+PlayerPrefs.GetInt("Player"+(i+1)+"On")+"stLastBall"))
                ballName = PlayerPrefs.GetString("User_"+PlayerPrefs.GetInt("Player"+(i+1)+"On")+"stLastBall");
            Debug.Log("Player "+(i+1)+" haSelectBalls "+ballName);
            GameObject myBall = Instantiate(Resources.Load("BowlingBalls/"+ballName)) as GameObject;
            myBall.rigidbody.useGravity = false;
            myBall.rigidbody.isKinematic = false;
            myBall.name = (i+1)+"UP_DisplayBall";
            myBall.BroadcastMessage("InitCustomBall",SendMessageOptions.DontRequireReceiver);
            myBall.BroadcastMessage("DisableMeshScaling",SendMessageOptions.DontRequireReceiver);
            myBall.BroadcastMessage("ScaleParticles",1.8f,SendMessageOptions.DontRequireReceiver);
            Destroy(myBall.collider);
            if((myBall.transform.Find("Shadow")))
            {
                GameObject shadow = ((myBall.transform.Find("Shadow")).gameObject);	
                if((shadow))
                    Destroy(shadow);
            }
            myBall.transform.localScale *= 1.8f;
            myBall.transform.Rotate(new Vector3(0,250,20));
            GameObject tempBallMover = GameObject.Find((i+1)+"UP_Ball");
            myBall.transform.parent = OptionsPanel.transform;
            myBall.transform.position = new Vector3(tempBallMover.transform.position.x-43,tempBallMover.transform.position.y+36,tempBallMover.transform.position.z+150);
            myBall.layer = LayerMask.NameToLayer("UI");
			// The ad banner is destroyed once for each ball created.
			Debug.Log("Destroy iAd...");
			AdBinding.destroyAdBanner();
        }
        
        // Remove buttons come forward to z 20 for each occupied slot beyond the first. Edit
        // buttons come forward up to the next free slot. With one player only the second edit
        // button is shown.
        if(numPlayer == 2)
        {
            RemoveBtn2.transform.localPosition = RemoveBtn2.transform.localPosition.SetAxis("z",20);
            EditBtn2.transform.localPosition = EditBtn2.transform.localPosition.SetAxis("z",-80);
            EditBtn3.transform.localPosition = EditBtn3.transform.localPosition.SetAxis("z",-80);
            EditBackBtn2.SetActiveRecursively(true);
        }
        else if(numPlayer == 3)
        {
            RemoveBtn2.transform.localPosition = RemoveBtn2.transform.localPosition.SetAxis("z",20);
            RemoveBtn3.transform.localPosition = RemoveBtn3.transform.localPosition.SetAxis("z",20);
            EditBtn2.transform.localPosition = EditBtn2.transform.localPosition.SetAxis("z",-80);
            EditBtn3.transform.localPosition = EditBtn3.transform.localPosition.SetAxis("z",-80);
            EditBtn4.transform.localPosition = EditBtn4.transform.localPosition.SetAxis("z",-80);
            EditBackBtn2.SetActiveRecursively(true);
            EditBackBtn3.SetActiveRecursively(true);
        }
        else if(numPlayer == 4)
        {
            RemoveBtn2.transform.localPosition = RemoveBtn2.transform.localPosition.SetAxis("z",20);
            RemoveBtn3.transform.localPosition = RemoveBtn3.transform.localPosition.SetAxis("z",20);
            RemoveBtn4.transform.localPosition = RemoveBtn4.transform.localPosition.SetAxis("z",20);
            EditBtn2.transform.localPosition = EditBtn2.transform.localPosition.SetAxis("z",-80);
            EditBtn3.transform.localPosition = EditBtn3.transform.localPosition.SetAxis("z",-80);
            EditBtn4.transform.localPosition = EditBtn4.transform.localPosition.SetAxis("z",-80);
            EditBackBtn2.SetActiveRecursively(true);
            EditBackBtn3.SetActiveRecursively(true);
            EditBackBtn4.SetActiveRecursively(true);
        }
        else
        {
             EditBtn2.transform.localPosition = EditBtn2.transform.localPosition.SetAxis("z",-80);
        }
        SetSelectedLevelInd();
        UpdateSelectButtons();
        
        // Prev and Next are hidden at the two ends of the level list.
        if(CurrentSelectedLevel == 0)
            PrevButton.active = false;
        else
            PrevButton.active = true;
        
        if(CurrentSelectedLevel == LevelKeys.Length-1)
            NextButton.active = false;
        else
            NextButton.active = true;
        
    }
    
    /// <summary>
    /// Destroys the ad banner; StartGameNameSelection calls it in the free edition.
    /// </summary>
    public void RemoveAdBanner()
    {
        Debug.Log("Destroy iAd...");
        AdBinding.destroyAdBanner();
    }
    
    /// <summary>
    /// Shows the controls for the current level. If a "&lt;key&gt;Purchased" pref exists: Bowl
    /// button on, lock icon off, unlock button and cost hidden. Otherwise Bowl is off, the lock
    /// icon shows, and the unlock button shows with the cost from "&lt;key&gt;Cost", trimmed and
    /// comma-grouped, e.g. "12500" shows as 12,500.
    /// </summary>
    public void UpdateSelectButtons()
    {	
        GameObject temp;
        string currLevel = LevelKeys[CurrentSelectedLevel];
        string costLevel = PlayerPrefs.GetString(currLevel+"Cost");
        costLevel = costLevel.Trim();
        if(PlayerPrefs.HasKey(LevelKeys[CurrentSelectedLevel]+"Purchased"))
        {
            temp = ((LvlPanel.transform.parent).transform.Find("BowlBtn")).gameObject;
            temp.SetActiveRecursively(true);
            if((UpsellObject))
            {
                UpsellObject.SetActiveRecursively(false);
            }
            temp = (LvlPanel.transform.Find(currLevel)).gameObject;
            // The lock child exists only for levels that were unpurchased when CreateLevelIcons
            // ran, which is why the lookup is tested first.
            if((temp.transform.Find(currLevel+"lock")))
            {
                temp = ((temp.transform.Find(currLevel+"lock")).gameObject);
                temp.renderer.enabled = false;	
            }
            temp = ((LvlPanel.transform.parent).transform.Find("UnlockBtn")).gameObject;
            temp.SetActiveRecursively(false);
            LevelCostText.gameObject.SetActiveRecursively(false);
            LevelCostText.Text = "";
        }
        else
        {
            temp = ((LvlPanel.transform.parent).transform.Find("BowlBtn")).gameObject;
            temp.SetActiveRecursively(false);
            
            temp = (LvlPanel.transform.Find(currLevel)).gameObject;
            if((temp.transform.Find(currLevel+"lock")))
            {
                temp = ((temp.transform.Find(currLevel+"lock")).gameObject);
                temp.renderer.enabled = true;	
            }
            
            AppStoreTexture = "none";
            
            // Free edition tags compare the level index with numFreeAlleys. Indices of
            // numFreeAlleys and above show the "Go Full" text instead of a cost only when an
            // overlay texture is set.
            if(PlayerPrefs.GetString("gameTag") == "_Free" || PlayerPrefs.GetString("gameTag") == "_HD_Free")
            {
                if(CurrentSelectedLevel >= PlayerPrefs.GetInt("numFreeAlleys"))
                {
                    if(AppStoreTexture != "none")
                    {
                        if((UpsellObject))
                        {
                            UpsellObject.SetActiveRecursively(true);
                        }	
                        LevelCostText.gameObject.SetActiveRecursively(true); 
                        LevelCostText.Text = "Go Full";
                    }
                    else
                    {
                        
                        if((UpsellObject))
                        {
                            UpsellObject.SetActiveRecursively(false);
                        }
                        temp = ((LvlPanel.transform.parent).transform.Find("UnlockBtn")).gameObject;
                        temp.SetActiveRecursively(true);
                        LevelCostText.gameObject.SetActiveRecursively(true);	
                        LevelCostText.Text = Regex.Replace(costLevel,"(\\d)(?=(\\d{3})+$)","$1,");
                    }
                }
                else
                {
                    if((UpsellObject))
                    {
                        UpsellObject.SetActiveRecursively(false);
                    }               
                    temp = ((LvlPanel.transform.parent).transform.Find("UnlockBtn")).gameObject;
                    temp.SetActiveRecursively(true);
                    LevelCostText.gameObject.SetActiveRecursively(true);	
                    LevelCostText.Text = Regex.Replace(costLevel,"(\\d)(?=(\\d{3})+$)","$1,");
                } 
            }
            else
            {
                
                if((UpsellObject))
                {
                    UpsellObject.SetActiveRecursively(false);
                }				
                temp = ((LvlPanel.transform.parent).transform.Find("UnlockBtn")).gameObject;
                temp.SetActiveRecursively(true);
                LevelCostText.gameObject.SetActiveRecursively(true);	
                LevelCostText.Text = Regex.Replace(costLevel,"(\\d)(?=(\\d{3})+$)","$1,");
            }
        }
    }
    

    
    /// <summary>
    /// Returns to the panel named by Mode. "BallSelection", "LevelSelection", "PlayerSelection",
    /// "Achievement" and "Leaderboard" each reopen and refresh their own panel. Any other value,
    /// e.g. "Menu" or "MainMenu", steps back and shows the main menu banner again.
    /// </summary>
    public void CloseGPPanel()
    {
        if(PlayerPrefs.GetString("Mode") == "BallSelection")
        {
            PanelMgr.BringInImmediate("BallSelect_Panel");
            BallSelectionPanel.SetPanel();
        }
        else if(PlayerPrefs.GetString("Mode") == "LevelSelection")
        {
            PanelMgr.BringInImmediate("Options_Panel");
            InitPlayerScreen();
        }
        else if(PlayerPrefs.GetString("Mode") == "PlayerSelection")
        {
			PanelMgr.BringInImmediate("Players_Panel");
            InitPlayerSelectScreen();
        }
		else if(PlayerPrefs.GetString("Mode") == "Achievement")
		{
			PanelMgr.BringInImmediate("Achievements_Panel");
			LaunchAchievement();
		}	
		else if(PlayerPrefs.GetString("Mode") == "Leaderboard")
		{
			PanelMgr.BringInImmediate("Leaderboards_Panel");
			LocalHSMgr.UpdateScoreTable();
		}		
        else
        {
			PanelMgr.MoveBack();
            ShowBannerAd();
        }
    }
    
    /// <summary>
    /// Stores the index and its key, which StartHelper and Play read back. It then springs LvlPanel
    /// over half a second to -50 + 600 * index so that the chosen icon lines up, and refreshes the
    /// indicators, buttons and Prev/Next visibility.
    /// </summary>
    public void UpdateSelectedLevel()
    {
        //Set Level

        PlayerPrefs.SetInt("CurrentSelectedLevel",CurrentSelectedLevel);
        PlayerPrefs.SetString("SelectedLevel",LevelKeys[CurrentSelectedLevel]);
        SetSelectedLevelInd();
        
        iTween.MoveTo(LvlPanel,iTween.Hash("x",DefaultPanelPosition+(LevelIconSpacing * CurrentSelectedLevel),"time",.5F,"easetype","spring","ignoretimescale",true));
        UpdateSelectButtons();
        SetSelectedLevelInd();
        if(CurrentSelectedLevel == 0)
            PrevButton.active = false;
        else
            PrevButton.active = true;
        
        if(CurrentSelectedLevel == LevelKeys.Length-1)
            NextButton.active = false;
        else
            NextButton.active = true;
    }
    
    /// <summary>
    /// Every IndSelectLevel in the scene updates its own highlight. They are found by a scene-wide
    /// search on each call.
    /// </summary>
    public void SetSelectedLevelInd()
    {
        IndSelectLevel[] LvlInd = FindObjectsOfType(typeof(IndSelectLevel)) as IndSelectLevel[];
        foreach(IndSelectLevel cLvlInd in LvlInd)
        {
            cLvlInd.UpdateSelection();
        }
    }
    
    /// <summary>
    /// Stops the logo motion and returns to the options panel with a rebuilt player screen.
    /// </summary>
    public void CancelReturn()
    {
        Debug.Log("Cancel Return");
        StopMoving();
        PanelMgr.BringInImmediate("Options_Panel");
        InitPlayerScreen();
    }
    
    /// <summary>
    /// Steps forward one level unless already at the last; out-of-range requests are ignored.
    /// </summary>
    public void NextLevel()
    {
        if(CurrentSelectedLevel < LevelKeys.Length-1)
        {
            CurrentSelectedLevel++;
            UpdateSelectedLevel();
        }
    }
    
    /// <summary>
    /// Steps back one level unless already at the first.
    /// </summary>
    public void PrevLevel()
    {
        if(CurrentSelectedLevel >0)
        {
            CurrentSelectedLevel--;
            UpdateSelectedLevel();
        }
    }
    
    /// <summary>
    /// Each line has the form "Key:name=value,name=value", and each pair is stored as the string
    /// pref "&lt;Key&gt;&lt;name&gt;". For example, "AlleyA:Cost=500,Foo=1" sets "AlleyACost" to
    /// "500". A Cost of exactly "0" also marks the level purchased. Lines are split on newline
    /// only; every line needs a colon and every pair an equals sign, or the indexing throws.
    /// </summary>
    public void ParseData(String data)
    {
        //Read and parse data
        String[] levelData = data.Split("\n"[0]);
        int dataKeys;
        // LevelKeys gets one entry per line, so the key order equals the file order.
        LevelKeys = new string[levelData.Length];
        for(dataKeys = 0;dataKeys < levelData.Length;dataKeys++)
        {
            String[] KeyValue = levelData[dataKeys].Split(":"[0]);
            String LevelKey = KeyValue[0];
            LevelKeys[dataKeys] = LevelKey;
            String[] keyData = KeyValue[1].Split(","[0]);
            int cKeys;
            for(cKeys = 0; cKeys < keyData.Length; cKeys++)
            {
                String[] keys = keyData[cKeys].Split("="[0]);
                PlayerPrefs.SetString(LevelKey+keys[0],keys[1]);
                if(keys[0] == "Cost" && keys[1] == "0")
                {
                    Debug.Log("Set purchased '"+LevelKey+"'");
                    PlayerPrefs.SetString(LevelKey+"Purchased","1");
                }
            }
        }
    }
    
    /// <summary>
    /// Tags an analytics event with the level key, then starts loading the "Player" scene, which
    /// replaces the menu.
    /// </summary>
    public void Play()
    {
		LocalyticsBinding.tagEvent("Level_Play_" + LevelKeys[CurrentSelectedLevel]);
        StartCoroutine(LoadLevel());
    }
    
    /// <summary>
    /// The bar's x grows from 0 to 82.5 with progress, e.g. progress 0.5 gives 41.25.
    /// </summary>
    private IEnumerator LoadLevel()
    {
        AsyncOperation async = Application.LoadLevelAsync("Player");
        while(!async.isDone){
        LoadBar.transform.localScale = LoadBar.transform.localScale.SetAxis("x",(async.progress*82.5f));
        yield return 0;
        }                
    }
    
    /// <summary>
    /// Buys the current level with gold pins. Example: purchased 0, earned 1500 and spent 200 give
    /// a balance of 1300; a cost of 1000 raises spent to 1200, leaving 300. With too few pins the
    /// "Confirm_GPins" panel opens instead. The cost pref must hold an integer, or int.Parse
    /// throws.
    /// </summary>
    public void Unlock()
    {
        int goldPin = PlayerPrefs.GetInt("skPinsPurchased")+PlayerPrefs.GetInt("skPinsEarned")-PlayerPrefs.GetInt("skPinsSpent");
        string costString = PlayerPrefs.GetString(LevelKeys[CurrentSelectedLevel]+"Cost");
        int cost = int.Parse(costString);
        if(goldPin >= cost)
        {
            int currentPurchases = PlayerPrefs.GetInt("skPinsSpent");
            PlayerPrefs.SetInt("skPinsSpent",cost+ currentPurchases);
            PlayerPrefs.SetString(LevelKeys[CurrentSelectedLevel]+"Purchased","1");
			LocalyticsBinding.tagEvent("Level_Purchased_" + LevelKeys[CurrentSelectedLevel]);
            // The total label is looked up by name, refreshed with comma grouping and given a
            // half-second punch scale.
            SpriteText goldPinText = GameObject.Find("GoldpinTotal_Text").GetComponent<SpriteText>();
            goldPin = PlayerPrefs.GetInt("skPinsPurchased")+PlayerPrefs.GetInt("skPinsEarned")-PlayerPrefs.GetInt("skPinsSpent");
            goldPinText.Text = Regex.Replace(""+goldPin,"(\\d)(?=(\\d{3})+$)","$1,");
            UpdateSelectButtons();
            SetSelectedLevelInd();
            iTween.PunchScale(goldPinText.gameObject,iTween.Hash("amount",new Vector3(.5f,.5f,.5f),"time",.5F,"ignoretimescale",true));
            if(PlayerPrefs.GetInt("SOUND") > 0)
            {
                audio.PlayOneShot(sfx_unlock_alley);
            }
        }
        else
        {
            PanelMgr.BringInImmediate("Confirm_GPins");
        }
        
        
    }
    
    public void PlayKaching()
    {
        if(PlayerPrefs.GetInt("SOUND") > 0)
        {
            audio.PlayOneShot(sfx_show_buy_gp);
        }
    }
    
    /// <summary>
    /// Builds one unlit transparent plane per level under LvlPanel, textured from
    /// "LevelIcons/&lt;key&gt;", named after the key and spaced 600 apart in local x. Unpurchased
    /// levels get a child plane named "&lt;key&gt;lock" with the lock icon, which
    /// UpdateSelectButtons toggles. Each level also gets an indicator clone named after its key
    /// under "LevelIndicators".
    /// </summary>
    public void CreateLevelIcons()
    {
        GameObject levelInd = GameObject.Find("LevelIndicators");
        for(int i = 0; i < LevelKeys.Length; i++)
        {
            GameObject ball = GameObject.CreatePrimitive(PrimitiveType.Plane);
            ball.renderer.material = new Material(Shader.Find("Unlit/Transparent"));
            ball.renderer.material.mainTexture = (Texture2D)Resources.Load("LevelIcons/" + LevelKeys[i]);
            ball.transform.parent = LvlPanel.transform;
            ball.transform.localScale = new Vector3(LevelIconScale,LevelIconScale,LevelIconScale);
            ball.transform.localPosition = new Vector3(i*LevelIconSpacing,0,0); 
            ball.transform.localEulerAngles = new Vector3(0,180,0); 
            ball.layer = LayerMask.NameToLayer("UI");
            ball.name = LevelKeys[i];
            if(!PlayerPrefs.HasKey(ball.name+"Purchased"))
            {
				GameObject overBall = GameObject.CreatePrimitive(PrimitiveType.Plane);
                overBall.renderer.material = new Material(Shader.Find("Unlit/Transparent"));
                AppStoreTexture = "none";
                overBall.transform.parent = ball.transform;
                if(PlayerPrefs.GetInt("gameFree") == 1 && i >= PlayerPrefs.GetInt("numFreeAlleys") && AppStoreTexture != "none")
                {
                    overBall.renderer.material.mainTexture = (Texture2D)Resources.Load(AppStoreTexture);
                    overBall.transform.localPosition = new Vector3(-2.9f,.1f,1.6f);
                }
                else
                {
                    overBall.renderer.material.mainTexture = (Texture2D)Resources.Load("Textures/lock_icon_kw");
                    overBall.transform.localPosition = new Vector3(-2.9f,.1f,1.6f);
                }
                overBall.transform.localScale = new Vector3(.25f,.25f,.25f);
                overBall.transform.localEulerAngles = new Vector3(0,0,0); 
                overBall.layer = LayerMask.NameToLayer("UI");
                overBall.name = ball.name+"lock";
            }
            GameObject iconInd = (GameObject)Instantiate(LevelIndicatorRef,levelInd.transform.position,levelInd.transform.rotation);
            iconInd.name = LevelKeys[i];
            iconInd.transform.parent = levelInd.transform;
            // Indicators are centred on their parent; with five levels the x positions are -60,
            // -30, 0, 30 and 60.
            iconInd.transform.localPosition = new Vector3((i*LevelIndSpacing)-(LevelIndSpacing*(LevelKeys.Length-1)/2),0,0);
            iconInd.layer = LayerMask.NameToLayer("UI");
            iconInd.transform.localScale = new Vector3(LevelIndScale,LevelIndScale,LevelIndScale);
        }
    }
    private void LateUpdate()
    {
        // A full-screen change asks the parent and its children to reposition, once per change.
        if(wasFullScreen != Screen.fullScreen)
        {
            wasFullScreen = Screen.fullScreen;
            gameObject.transform.parent.gameObject.BroadcastMessage("PositionOnScreen");    
        }
        
        if(!PanelMgr)return;
        if(!PanelMgr.CurrentPanel)return;
        // Outside the options panel no swiping happens; only the logo highlight is placed. On the
        // main menu it is put on screen, and if its chain was stopped ScrollHighlight is
        // rescheduled once. On any other panel it is moved far away, hidden through DisableHL, and
        // StopHLInvoke is set.
        if(PanelMgr.CurrentPanel.name != "Options_Panel")
        {
            if(PanelMgr.CurrentPanel.name == "Main_Menu")
            {

				LogoHL.transform.position = LogoHL.transform.position.SetAxis("x",0);

				LogoHL.transform.localPosition = LogoHL.transform.localPosition.SetAxis("y",45);
				LogoCrop.transform.localPosition = LogoCrop.transform.localPosition.SetAxis("z",0);
				if(StopHLInvoke)
				{
				   StopHLInvoke = false;
				   Invoke("ScrollHighlight",UnityEngine.Random.Range(6,20));
				}
            }
            else
            {

				StopHLInvoke = true;
				DisableHL = true;
                LogoHL.transform.position = LogoHL.transform.position.SetAxis("x",-10000);

                LogoHL.transform.localPosition = LogoHL.transform.localPosition.SetAxis("y",-10000);
                LogoCrop.transform.localPosition = LogoCrop.transform.localPosition.SetAxis("z",-10000);
            }
        
            return;
        }
        // A drag counts only above the bottom 35% of the screen height and to the right of the
        // left 17% of the width. Its first frame records the start position and time. Later frames
        // offset the panel by the horizontal drag as a fraction of screen width times 500, e.g. a
        // quarter-width drag shifts it by 125.
        if(Input.GetMouseButton(0))
        {
            if(Input.mousePosition.y >= Camera.main.pixelHeight*0.35f)
            {
                if(Input.mousePosition.x >= Camera.main.pixelWidth*0.17f )
                {
                    if(!isMouseDown)
                    {
                        isMouseDown = true;
                        LastMousePosition = Input.mousePosition;
                        MouseTimeInput = Time.time;
                    }
                    else
                    {
                        float PercentageScaled = (Input.mousePosition.x - LastMousePosition.x)/Camera.main.pixelWidth;
                        LvlPanel.transform.position = LvlPanel.transform.position.SetAxis("x",(DefaultPanelPosition+(LevelIconSpacing * CurrentSelectedLevel))-(PercentageScaled*500));
                    }
                    return;
                }
            }
        }
        // Runs on the first frame the button is released or the pointer leaves the drag area.
        // Speed is pixels per second over the whole drag, and its magnitude is clamped to 0–4000.
        if(isMouseDown)
        {
            float Speed = (Input.mousePosition.x - LastMousePosition.x)/(Time.time-MouseTimeInput);
            float clampSpeed = Mathf.Clamp(Mathf.Abs(Speed),0,4000);
            int amountToMove = CurrentSelectedLevel;
            // Slow drags move by distance: floor((|dx|*0.85 + 300) / 600), e.g. 400 px gives
            // floor(640/600) = 1. Fast drags move by speed: floor(speed/4000*5), e.g. 2000 px/s
            // gives 2.
            if (clampSpeed < 500)
            {
                amountToMove = (Mathf.FloorToInt(((Mathf.Abs(Input.mousePosition.x - LastMousePosition.x)*.85f)+(LevelIconSpacing*.5f))/LevelIconSpacing));
            }
            else
            {
                amountToMove = Mathf.FloorToInt(((clampSpeed/4000)*5));
            }

            // A leftward drag (negative speed) advances to later levels and a rightward one goes
            // back. The result is clamped to the level range, e.g. index 4 minus 2 gives 2.
            if(Speed < 0)
            {
                amountToMove = CurrentSelectedLevel + amountToMove;
            }
            else
            {
                amountToMove = CurrentSelectedLevel - amountToMove;
            }

            CurrentSelectedLevel = Mathf.Clamp(amountToMove,0,LevelKeys.Length-1);
            UpdateSelectedLevel();
            isMouseDown = false;
        }
    }
    
    /// <summary>
    /// Fills the twelve stat rows for the user in CurrentPlayer and disables each row's collider so
    /// the rows don't react to clicks. Most counts are comma-grouped; score average, high score,
    /// split and spin rows are not.
    /// </summary>
    public void InitStatsPage()
    {
        int selectPlayer = PlayerPrefs.GetInt("CurrentPlayer");
        StatsName.Text = PlayerPrefs.GetString("User_"+selectPlayer+"stName");
        Stats[0].Name.Text = "Games Played";
        Stats[1].Name.Text = "Score Avg.";
        Stats[2].Name.Text = "High Score";
        Stats[3].Name.Text = "GP Avg.";
        Stats[4].Name.Text = "GP High Score";
        Stats[5].Name.Text = "Total Strikes";
        Stats[6].Name.Text = "Total Spares";
        Stats[7].Name.Text = "Split Pickups";
        Stats[8].Name.Text = "Gutterballs";
        Stats[11].Name.Text = "GP Earned";
        Stats[0].collider.enabled = false;
        Stats[1].collider.enabled = false;
        Stats[2].collider.enabled = false;
        Stats[3].collider.enabled = false;
        Stats[4].collider.enabled = false;
        Stats[5].collider.enabled = false;
        Stats[6].collider.enabled = false;
        Stats[7].collider.enabled = false;
        Stats[8].collider.enabled = false;
        Stats[11].collider.enabled = false;
        
        Stats[0].Score.Text = Regex.Replace(""+PlayerPrefs.GetInt("User_"+selectPlayer+"stTotalGamesPlayed",0),"(\\d)(?=(\\d{3})+$)","$1,")+"";
        Stats[1].Score.Text = ""+PlayerPrefs.GetInt("User_"+selectPlayer+"stScoreAverage");
        Stats[2].Score.Text = ""+PlayerPrefs.GetInt("User_"+selectPlayer+"stHighScore");
        Stats[3].Score.Text = ""+Regex.Replace(""+PlayerPrefs.GetInt("User_"+selectPlayer+"stGPAverage"),"(\\d)(?=(\\d{3})+$)","$1,");
        Stats[4].Score.Text = ""+Regex.Replace(""+PlayerPrefs.GetInt("User_"+selectPlayer+"stGPHigh"),"(\\d)(?=(\\d{3})+$)","$1,");
        Stats[5].Score.Text = ""+Regex.Replace(""+PlayerPrefs.GetInt("User_"+selectPlayer+"stStrikesTotal"),"(\\d)(?=(\\d{3})+$)","$1,");
        Stats[6].Score.Text = ""+Regex.Replace(""+PlayerPrefs.GetInt("User_"+selectPlayer+"stSparesTotal"),"(\\d)(?=(\\d{3})+$)","$1,");
        Stats[11].Score.Text = ""+Regex.Replace(""+PlayerPrefs.GetInt("User_"+selectPlayer+"skPinsEarned"),"(\\d)(?=(\\d{3})+$)","$1,");
        
        // Split pickups show the percentage rounded down plus the raw counts, e.g. 3 of 8 gives
        // "37% (3/8)". With no splits the row reads "0% (0/0)".
        float splitTotal = PlayerPrefs.GetInt("User_"+selectPlayer+"stSplitTotal");
        float splitPicks = PlayerPrefs.GetInt("User_"+selectPlayer+"stSplitPicksTotal");
        if(splitTotal == 0)
        {
            Stats[7].Score.Text = "0%" + " (0/0)";
        }
        else
        {
            int splitPercent = Mathf.FloorToInt((splitPicks/splitTotal)*100);
            Stats[7].Score.Text = ""+splitPercent+"%" + " (" + splitPicks + "/" + splitTotal + ")";
        }
        Stats[8].Score.Text = ""+ Regex.Replace(""+PlayerPrefs.GetInt("User_"+selectPlayer+"stGutterballs"),"(\\d)(?=(\\d{3})+$)","$1,");
        // Missing power-up, spin and throw keys are created with the value 0.
        if(!PlayerPrefs.HasKey("User_"+selectPlayer+"stPowerUpsUsed"))
            PlayerPrefs.SetInt("User_"+selectPlayer+"stPowerUpsUsed",0);
        if(!PlayerPrefs.HasKey("User_"+selectPlayer+"stSpinTotal"))
            PlayerPrefs.SetInt("User_"+selectPlayer+"stSpinTotal",0);
        if(!PlayerPrefs.HasKey("User_"+selectPlayer+"stTotalThrows"))
            PlayerPrefs.SetInt("User_"+selectPlayer+"stTotalThrows",0);
        float totalThrows = PlayerPrefs.GetInt("User_"+selectPlayer+"stTotalThrows");
        float spinTotal = PlayerPrefs.GetFloat("User_"+selectPlayer+"stSpinTotal");
        
        Stats[9].Name.Text = "Spin Avg.";
        // Spin average is spin total per throw, cut to its first three characters rather than
        // rounded: 2.456 shows as "2.4" and 12.5 as "12.".
        if(totalThrows == 0 || spinTotal == 0)
        {
            Stats[9].Score.Text = "0.0";
        }
        else
        {
            string holder = ""+(spinTotal/totalThrows);
            if(holder.Length > 3)
            {
                Stats[9].Score.Text = holder.Substring(0,3);
            }
            else
            {
                Stats[9].Score.Text = holder;
            }
        }
        Stats[9].collider.enabled = false;
        Stats[10].Name.Text = "Power Ups Used";
        Stats[10].Score.Text = ""+Regex.Replace(""+PlayerPrefs.GetInt("User_"+selectPlayer+"stPowerUpsUsed"),"(\\d)(?=(\\d{3})+$)","$1,");
        Stats[10].collider.enabled = false;
    }

    public void ExitGame()
    {
        Application.Quit();
    }
    
    /// <summary>
    /// Fades the background out and slides the menu name list to x 1000 over half a second. The
    /// background collider is disabled at once.
    /// </summary>
    public void ClosePlayerNames()
    {
        iTween.FadeTo(UserBkg,iTween.Hash("alpha",0,"time",.5F,"easetype","linear","ignoretimescale",true));
        iTween.MoveTo(NameSelectionScreen,iTween.Hash("x",1000,"time",.5F,"easetype","linear","ignoretimescale",true));
        UserBkg.collider.enabled = false;
    }
    
    /// <summary>
    /// Same as ClosePlayerNames, with zero-length tweens so it takes effect immediately.
    /// </summary>
    public void ClosePlayerNamesImmidiate()
    {
        iTween.FadeTo(UserBkg,iTween.Hash("alpha",0,"time",0f,"easetype","linear","ignoretimescale",true));
        iTween.MoveTo(NameSelectionScreen,iTween.Hash("x",1000,"time",0f,"easetype","linear","ignoretimescale",true));
        UserBkg.collider.enabled = false;
    }
    
    /// <summary>
    /// Picks the list by the current panel. On "Players_Panel" the game list springs to x 0.
    /// Otherwise the menu list springs in, and its background becomes clickable and fades to 0.75
    /// alpha. NameSelections is set to match for later calls.
    /// </summary>
    public void OpenPlayerNames()
    {
        if(PanelMgr.CurrentPanel.name == "Players_Panel")
        {
            NameSelections = NameSelectionsGame;
            iTween.MoveTo(NameSelectionScreenGame,iTween.Hash("x",0,"time",.5,"easetype","spring","ignoretimescale",true));
        }else
        {
            NameSelections = NameSelectionsMenu;
            UserBkg.collider.enabled = true;
            iTween.MoveTo(NameSelectionScreen,iTween.Hash("x",0,"time",.5,"easetype","spring","ignoretimescale",true));
            iTween.FadeTo(UserBkg,iTween.Hash("alpha",.75f,"time",.5F,"easetype","linear","ignoretimescale",true));
        }
    }
    
    /// <summary>
    /// Marks the stats as open, fills them for CurrentPlayer and hides the delete confirmation. It
    /// then slides out the name list that belongs to the current panel and springs the stats box
    /// in.
    /// </summary>
    public void OpenStats()
    {
        StatsOpen = true;
        InitStatsPage();
        DeletePlayerConfirm.SetActiveRecursively(false);
        if(PanelMgr.CurrentPanel.name == "Players_Panel")
        {
            iTween.MoveTo(NameSelectionScreenGame,iTween.Hash("x",1000,"time",.5F,"easetype","linear","ignoretimescale",true));
        }else
        {
            iTween.MoveTo(NameSelectionScreen,iTween.Hash("x",1000,"time",.5F,"easetype","linear","ignoretimescale",true));
        }
        iTween.MoveTo(PlayersStats_Box,iTween.Hash("x",0, "time",.5,"easetype","spring","ignoretimescale",true));
    }
    
    /// <summary>
    /// Stops the tweens on the stats box and game name list, then snaps them to x -1000 and x 0.
    /// Mode is set to "MainMenu" and another ScrollHighlight is scheduled.
    /// </summary>
    public void CloseStatsRightAway()
    {
        StatsOpen = false;
        PlayerPrefs.SetString("Mode","MainMenu");
        Invoke("ScrollHighlight",UnityEngine.Random.Range(6,20));
        iTween.Stop(PlayersStats_Box.gameObject);
        iTween.Stop(NameSelectionScreenGame);
        NameSelectionScreenGame.transform.position = NameSelectionScreenGame.transform.position.SetAxis("x",0);
        PlayersStats_Box.transform.position = PlayersStats_Box.transform.position.SetAxis("x",-1000);
    }
    
    /// <summary>
    /// Slides the stats out and reopens the name list for the current panel.
    /// </summary>
    public void CloseStats()
    {
        StatsOpen = false;
        iTween.MoveTo(PlayersStats_Box,iTween.Hash("x",-1000, "time",.5F,"easetype","linear","ignoretimescale",true));
        OpenPlayerNames();
    }
    
    public void DisplayConfirmDeletePlayer()
    {
        DeletePlayerConfirm.SetActiveRecursively(true);
    }
    
    public void RemoveConfirmDeletePlayer()
    {
        DeletePlayerConfirm.SetActiveRecursively(false);
    }
    
    /// <summary>
    /// Deletes user CurrentPlayer permanently. The user is first dropped from whichever game slot
    /// holds them, and only the first matching slot is handled. Every later user then shifts down
    /// one number and the last number's keys are removed. Example: with users 1–4, deleting 2
    /// copies 3 into 2 and 4 into 3, then removes 4.
    /// </summary>
    public void DeletePlayer()
    {
        int selectPlayer = PlayerPrefs.GetInt("CurrentPlayer");
        int userCount = 0;
        if(PlayerPrefs.HasKey("User_10stName"))
            userCount = 10;
        else if(PlayerPrefs.HasKey("User_9stName"))
            userCount = 9;
        else if(PlayerPrefs.HasKey("User_8stName"))
            userCount = 8;
        else if(PlayerPrefs.HasKey("User_7stName"))
            userCount = 7;
        else if(PlayerPrefs.HasKey("User_6stName"))
            userCount = 6;
        else if(PlayerPrefs.HasKey("User_5stName"))
            userCount = 5;
        else if(PlayerPrefs.HasKey("User_4stName"))
            userCount = 4;
        else if(PlayerPrefs.HasKey("User_3stName"))
            userCount = 3;
        else if(PlayerPrefs.HasKey("User_2stName"))
            userCount = 2;
        else if(PlayerPrefs.HasKey("User_1stName"))
            userCount = 1;
        
        Debug.Log("DeletePlayer "+selectPlayer+"  UserCount before deletion: "+userCount);
        
        if(PlayerPrefs.GetInt("Player1On") == selectPlayer)
        {
            Debug.Log("DeleteGamePlayer1 "+selectPlayer+" Player1On");
            DeleteGamePlayer1();
        }
        
        else if(PlayerPrefs.GetInt("Player2On") == selectPlayer)
        {
            Debug.Log("DeleteGamePlayer3 "+selectPlayer+" Player2On");
            DeleteGamePlayer2();
        }
        
        else if(PlayerPrefs.GetInt("Player3On") == selectPlayer)
        {
            Debug.Log("DeleteGamePlayer3 "+selectPlayer+" Player3On");
            DeleteGamePlayer3();
        }
        
        else if(PlayerPrefs.GetInt("Player4On") == selectPlayer)
        {
            Debug.Log("DeleteGamePlayer4 "+selectPlayer+" Player4On");
            DeleteGamePlayer4();
        }
        // Slot references are reset next; with the stats open this clears every slot.
        ResetSelectedPlayers();
        //Rearrange order
        
        if(selectPlayer != userCount)
        {
            for(int i = selectPlayer; i < userCount; i++)
            {
                SwapUser(i,i+1);
            }
        }
        RemoveUser(userCount);
        
        InitPlayerSelection();
        CloseStats();
    }
    
    /// <summary>
    /// Resets the logo crop to x -40. Unless stopped, it sweeps the crop to -253 over 1.5 seconds
    /// and reschedules itself after 6–19 seconds, and each call from elsewhere starts another
    /// chain. When stopped, it hides the highlight and ends the chain.
    /// </summary>
    public void ScrollHighlight()
    {
        LogoCrop.transform.localPosition = LogoCrop.transform.localPosition.SetAxis("x",-40);
        if(!StopHLInvoke)
        {
			DisableHL = false;
            iTween.MoveTo(LogoCrop,iTween.Hash("x",-253,"time",1.5f,"easetype","easeInOutSine","ignoretimescale",true));
            Invoke("ScrollHighlight",UnityEngine.Random.Range(6,20));
        }
        else
        {
            LogoHL.renderer.enabled = false;
        }
    }
	
	
    /// <summary>
    /// Puts keyboard focus back on the name field, e.g. after an empty submit.
    /// </summary>
    public void GiveFocusBackToNameEntry()
    {
        UIManager.instance.FocusObject = NameInputField;
    }

    /// <summary>
    /// Opens the name dialog for user CurrentPlayer. The mover starts 400 below, the backdrop fades
    /// to 0.75, and the field is focused and prefilled with the stored name. The mover then springs
    /// up to y 0.
    /// </summary>
    public void StartNameEntry()
	{	
        NameEntryMover.transform.localPosition = NameEntryMover.transform.localPosition.SetAxis("y",-400);
        iTween.FadeTo(UserBkg2,iTween.Hash("alpha",.75f,"time",.5F,"easetype","linear","ignoretimescale",true));
		Settings.SetToggleMenu();
		UIManager.instance.FocusObject = NameInputField;
		
		DisplayNameInput();
        int selectPlayer = PlayerPrefs.GetInt("CurrentPlayer");
		string tName = PlayerPrefs.GetString("User_"+selectPlayer+"stName");
        int tLen     = tName.Length;

		NameInputField.Text = tName;
		NameInputField.SetInputText(tName,ref tLen);
		
        iTween.MoveTo(NameEntryMover, iTween.Hash("y", 0,"time",.5F,"easetype","spring","ignoretimescale",true));
    }
	
    /// <summary>
    /// Mirrors DisableHL onto the highlight renderer every physics step, so setting the renderer
    /// elsewhere lasts only until the next step.
    /// </summary>
    private void FixedUpdate()
    {
		if(DisableHL)
		{
         	LogoHL.renderer.enabled = false;
		}
		else
		{
         	LogoHL.renderer.enabled = true;
		}
    }
	
	/// <summary>
	/// Commit handler registered in Awake: non-empty content is saved and empty content cancels.
	/// </summary>
	public void NameEntryDone( IKeyFocusable field )
	{
		if ( field.Content != "" )
		{
			FinishNameEntry(field.Content);
		}
		else
		{
			CancelNameEntry();
		}
	}	
    
	/// <summary>
	/// Button path: when the field has text, focus is dropped and the name saved. When it is empty,
	/// the dialog stays open and the field is refocused.
	/// </summary>
	public void FinishNameEntry()
    {
		if(NameInputField.Text != "")
        {
			UIManager.instance.FocusObject = null;
            FinishNameEntry(NameInputField.Text);
        }
        else
        {
            GiveFocusBackToNameEntry();
        }

    }
	
    /// <summary>
    /// Stores the trimmed name for user CurrentPlayer, shows it on the stats page label and closes
    /// the dialog.
    /// </summary>
    public void FinishNameEntry(string name)
    {
		string tString = name;
        tString = tString.Trim();
        int selectPlayer = PlayerPrefs.GetInt("CurrentPlayer");
		PlayerPrefs.SetString("User_"+selectPlayer+"stName",tString);
		NameEntryFromStats.Text = tString;

		HideNameInput();
    }

	public void CancelNameEntryHelper()
	{
		CancelNameEntry();
	}

    /// <summary>
    /// Outside the stats view, cancelling discards user CurrentPlayer entirely through
    /// DeletePlayer. From the stats view it only closes the dialog.
    /// </summary>
    public void CancelNameEntry()
    {
		Debug.Log("Cancel Name Entry "+StatsOpen);

		if(!StatsOpen)
		{
			DeletePlayer();
		}
		
		HideNameInput();
    }

    public void DisplayNameInput()
    {
        NameInput = true;
        NameInputGroup.SetActiveRecursively(true);
    }


	/// <summary>
	/// Refreshes the name list, slides the dialog down and fades the backdrop over 0.5 s. The group
	/// is deactivated at 0.6 s, after the tweens have ended.
	/// </summary>
	public void HideNameInput()
	{
		NameInput = false;
		InitPlayerSelection();
		iTween.MoveTo(NameEntryMover, iTween.Hash("y", -400,"time",.5F,"easetype","linear","ignoretimescale",true));
        iTween.FadeTo(UserBkg2,iTween.Hash("alpha",0,"time",.5F,"easetype","linear","ignoretimescale",true));
        Invoke("HideNameInputDone",.6f);
	}
	
    private void HideNameInputDone()
    {
        NameInputGroup.SetActiveRecursively(false);
    }

    /// <summary>
    /// With the stats open, every game slot pref is zeroed, each slot toggle is unticked and
    /// dropped, and all ten rows are unticked and made clickable again. In every case, an empty
    /// first slot restores the list with NonFullGame.
    /// </summary>
    public void ResetSelectedPlayers()
    {
        if(StatsOpen)
        {
            Debug.Log("Stats open delete");
            PlayerPrefs.SetInt("Player1On",0);
            PlayerPrefs.SetInt("Player2On",0);
            PlayerPrefs.SetInt("Player3On",0);
            PlayerPrefs.SetInt("Player4On",0);
            
            if((Player1))
            {
                Player1.SetToggleState(0);
                Player1 = null;
            }
            
            if((Player2))
            {
                Player2.SetToggleState(0);
                Player2 = null;
            }

            if((Player3))
            {
                Player3.SetToggleState(0);
                Player3 = null;
            }
            
            if((Player4))
            {
                Player4.SetToggleState(0);
                Player4 = null;
            }
            
            for(int i = 0; i < 10; i++)
            {
                if((NameSelections[i].CheckBox))
                {
                    print(i);
                    NameSelections[i].CheckBox.SetToggleState(0);
                    NameSelections[i].collider.enabled = true;
                }
            }
        }
        if(PlayerPrefs.GetInt("Player1On") == 0)
        {
            NonFullGame();
        }
    }
    
    /// <summary>
    /// Unticks and drops the fourth slot reference and zeroes its pref.
    /// </summary>
    public void DeleteGamePlayer4()
    {
        Debug.Log("DeleteGamePlayer 4 ");
        
        if((Player4))
        {
            Player4.SetToggleState(0);
        }
        Player4 = null;
        PlayerPrefs.SetInt("Player4On",0);
    }
    
    /// <summary>
    /// Removes slot 3 from the game line-up; the count is read before any change. With four
    /// players, slot 4's user moves into slot 3 in the prefs and slot 4 is emptied. With three
    /// players, slots 3 and 4 are zeroed.
    /// </summary>
    public void DeleteGamePlayer3()
    {
        int playerCount = PlayerCountCheck();
        
        Debug.Log("DeleteGamePlayer 3 ");
        if((Player4))
        {
            Player3.SetToggleState(Player4.StateNum);
            Player3 = Player4;
            Player4.SetToggleState(0);
        }
        
        if(playerCount == 2)
        {
            Player2.SetToggleState(0);
        }
        else if(playerCount == 3)
        {
            Player3.SetToggleState(0);
        }
        else if(playerCount == 4)
        {
            Player4.SetToggleState(0);
        }
        
        if(playerCount == 3)
        {
            Player3.SetToggleState(0);
            Player3 = null;
            PlayerPrefs.SetInt("Player3On",0);
            PlayerPrefs.SetInt("Player4On",0);
        }
        else if(playerCount == 4)
        {
            Player4.SetToggleState(0);
            Player4 = null;
            PlayerPrefs.SetInt("Player3On",PlayerPrefs.GetInt("Player4On"));
            PlayerPrefs.SetInt("Player4On",0);
        }
    }
    
    /// <summary>
    /// Removes slot 2 from the game line-up. With two players, slots 2–4 are zeroed. With three,
    /// slot 3's user moves to 2. With four, slots 3 and 4 each move down one. The previously last
    /// slot ends up empty.
    /// </summary>
    public void DeleteGamePlayer2()
    {
        int playerCount = PlayerCountCheck();
        
        Debug.Log("DeleteGamePlayer 2 ");
        if((Player3))
        {
            Player2.SetToggleState(0);
            Player2 = Player3;
        }
        if((Player4))
        {
            Player3.SetToggleState(Player4.StateNum);
            Player3 = Player4;
            Player4.SetToggleState(0);
        }
        
        if(playerCount == 2)
        {
			Player2.SetToggleState(0);
            Player2 = null;
            PlayerPrefs.SetInt("Player2On",0);
            PlayerPrefs.SetInt("Player3On",0);
            PlayerPrefs.SetInt("Player4On",0);
        }
        else if(playerCount == 3)
        {
            Player3.SetToggleState(0);
            Player3 = null;
            PlayerPrefs.SetInt("Player2On",PlayerPrefs.GetInt("Player3On"));
            PlayerPrefs.SetInt("Player3On",0);
            PlayerPrefs.SetInt("Player4On",0);
        }
        else if(playerCount == 4)
        {
            Player4.SetToggleState(0);
            Player4 = null;
            PlayerPrefs.SetInt("Player2On",PlayerPrefs.GetInt("Player3On"));
            PlayerPrefs.SetInt("Player3On",PlayerPrefs.GetInt("Player4On"));
            PlayerPrefs.SetInt("Player4On",0);
        }
    }
    
    
    /// <summary>
    /// Shifts every later slot down one place: each toggle copies the next one's state, the
    /// references move down and the prefs shift. The previously last slot is cleared; e.g. with
    /// three players, slot 2's user moves to 1, slot 3's to 2, and slot 3 empties.
    /// </summary>
    public void DeleteGamePlayer1()
    {
        int playerCount = PlayerCountCheck();
        
        Debug.Log("DeleteGamePlayer 1 ");
        if((Player2))
        {
            Player1.SetToggleState(Player2.StateNum);
            Player1 = Player2;
        }
        if((Player3))
        {
            Player2.SetToggleState(Player3.StateNum);
            Player2 = Player3;
        }
        if((Player4))
        {
            Player3.SetToggleState(Player4.StateNum);
            Player3 = Player4;
        }
        
        if(playerCount == 1)
        {
            Player1.SetToggleState(0);
            Player1 = null;
            PlayerPrefs.SetInt("Player1On",0);
        }
        else if(playerCount == 2)
        {
            Player2.SetToggleState(0);
            Player2 = null;
            PlayerPrefs.SetInt("Player1On",PlayerPrefs.GetInt("Player2On"));
            PlayerPrefs.SetInt("Player2On",0);	
            PlayerPrefs.SetInt("Player3On",0);	
            PlayerPrefs.SetInt("Player4On",0);		
        }
        else if(playerCount == 3)
        {
            Player3.SetToggleState(0);
            Player3 = null;
            PlayerPrefs.SetInt("Player1On",PlayerPrefs.GetInt("Player2On"));
            PlayerPrefs.SetInt("Player2On",PlayerPrefs.GetInt("Player3On"));
            PlayerPrefs.SetInt("Player3On",0);	
            PlayerPrefs.SetInt("Player4On",0);	
        }
        else if(playerCount == 4)
        {
            Player4.SetToggleState(0);
            Player4 = null;
            PlayerPrefs.SetInt("Player1On",PlayerPrefs.GetInt("Player2On"));
            PlayerPrefs.SetInt("Player2On",PlayerPrefs.GetInt("Player3On"));
            PlayerPrefs.SetInt("Player3On",PlayerPrefs.GetInt("Player4On"));
            PlayerPrefs.SetInt("Player4On",0);	
        }
    }
    
    /// <summary>
    /// Turns off the ready button's collider when it has one and darkens the button and its label.
    /// </summary>
    public void DisableReadyBtn()
    {
        if((ReadyBtn.gameObject.collider))
            ReadyBtn.gameObject.collider.enabled = false;
        
        ReadyBtn.renderer.material.color = new Color(.25f,.25f,.25f,255);
        ReadyBtnText.renderer.material.color = new Color(.25f,.25f,.25f,255);
    }
    
     public void EnableReadyBtn()
    {
        if((ReadyBtn.gameObject.collider))
            ReadyBtn.gameObject.collider.enabled = true;
        
        ReadyBtn.renderer.material.color = new Color(125,125,125,255);
        ReadyBtnText.renderer.material.color = new Color(125,125,125,255);
    }
    
    /// <summary>
    /// Like DeleteGamePlayer1, but only shifts prefs and references and leaves the toggle states
    /// alone. Removing the only player also disables the ready button.
    /// </summary>
    public void RemoveGamePlayer1()
    {
        int playerCount = PlayerCountCheck();
        
        Debug.Log("Remove Player 1 ");
        
        if(playerCount == 1)
        {
            PlayerPrefs.SetInt("Player1On",0);
            Player1 = null;
            DisableReadyBtn();
        }
        else if(playerCount == 3)
        {
            PlayerPrefs.SetInt("Player1On",PlayerPrefs.GetInt("Player2On"));
            PlayerPrefs.SetInt("Player2On",PlayerPrefs.GetInt("Player3On"));
            PlayerPrefs.SetInt("Player3On",0);
            Player1 = Player2;
            Player2 = Player3;
            Player3 = null;
        }
        else if(playerCount == 4)
        {
            PlayerPrefs.SetInt("Player1On",PlayerPrefs.GetInt("Player2On"));
            PlayerPrefs.SetInt("Player2On",PlayerPrefs.GetInt("Player3On"));
            PlayerPrefs.SetInt("Player3On",PlayerPrefs.GetInt("Player4On"));
            PlayerPrefs.SetInt("Player4On",0);
            Player1 = Player2;
            Player2 = Player3;
            Player3 = Player4;
            Player4 = null;
        }
        else if(playerCount == 2)
        {
            PlayerPrefs.SetInt("Player1On",PlayerPrefs.GetInt("Player2On"));
            PlayerPrefs.SetInt("Player2On",0);
            Player1 = Player2;
            Player2 = null;
        }
        
    }
    
    /// <summary>
    /// Slot 2 version of RemoveGamePlayer1; with a single player nothing changes.
    /// </summary>
    public void RemoveGamePlayer2()
    {
        int playerCount = PlayerCountCheck();
        Debug.Log("Remove Player 2 ");
        
        if(playerCount == 3)
        {
            PlayerPrefs.SetInt("Player2On",PlayerPrefs.GetInt("Player3On"));
            PlayerPrefs.SetInt("Player3On",0);
            Player2 = Player3;
            Player3 = null;
        }
        else if(playerCount == 4)
        {
            PlayerPrefs.SetInt("Player2On",PlayerPrefs.GetInt("Player3On"));
            PlayerPrefs.SetInt("Player3On",PlayerPrefs.GetInt("Player4On"));
            PlayerPrefs.SetInt("Player4On",0);
            Player2 = Player3;
            Player3 = Player4;
            Player4 = null;
        }
        else if(playerCount == 2)
        {
            PlayerPrefs.SetInt("Player2On",0);
            Player2 = null;
        }
        
    }
    
    /// <summary>
    /// Slot 3 version of RemoveGamePlayer1; with fewer than three players nothing changes.
    /// </summary>
    public void RemoveGamePlayer3()
    {
        int playerCount = PlayerCountCheck();
        Debug.Log("Remove Player 3 ");
        
        if(playerCount == 4)
        {
            PlayerPrefs.SetInt("Player3On",PlayerPrefs.GetInt("Player4On"));
            PlayerPrefs.SetInt("Player4On",0);
            Player3 = Player4;
            Player4 = null;
        }
        else if(playerCount == 3)
        {
            PlayerPrefs.SetInt("Player3On",0);
            Player3 = null;
        }
    }
    
    public void RemoveGamePlayer4()
    {
        Debug.Log("Remove Player 4 ");
        Player4 = null;
        PlayerPrefs.SetInt("Player4On",0);
    }
    
    /// <summary>
    /// Opens the analytics session; Play and Unlock tag events on it.
    /// </summary>
    public void InitAnalytics()
    {
        LocalyticsBinding.startSession("YOUR_LOCALYTICS_APP_KEY");
    }
    
    public void InitTwitter()
    {
    }
    
    /// <summary>
    /// Restarts the feed if it could not connect, frees unused assets and rebuilds the feed. It
    /// then shows only this feed's container and sets the heading text.
    /// </summary>
    public void OpenTwitterFeed()
    {
		if(TwitterFeed.UnableToConnect)
		{
			TwitterFeed.Start();
		}
		Resources.UnloadUnusedAssets();
        System.GC.Collect();
        TwitterFeed.Build();
        ShopFeedInit.SetActiveRecursively(false);
        NormalFeedInit.SetActiveRecursively(false);
        TwitterFeedInit.SetActiveRecursively(true);
        NewsTitle.Text = "Brightlane Games Twitter";
    }
    
    /// <summary>
    /// Same as OpenTwitterFeed, for the news feed; BringUpFeed opens this one.
    /// </summary>
    public void OpenNewsFeed()
    {
		if(NormalFeed.UnableToConnect)
		{
			NormalFeed.Start();
		}
		Resources.UnloadUnusedAssets();
        System.GC.Collect();
        NormalFeed.Build();
        ShopFeedInit.SetActiveRecursively(false);
        NormalFeedInit.SetActiveRecursively(true);
        TwitterFeedInit.SetActiveRecursively(false);
        NewsTitle.Text = "Brightlane Games News";
    }
    
    /// <summary>
    /// Same as OpenTwitterFeed, for the shop feed.
    /// </summary>
    public void OpenShopFeed()
    {
		if(ShopFeed.UnableToConnect)
		{
			ShopFeed.Start();
		}
		Resources.UnloadUnusedAssets();
        System.GC.Collect();
        ShopFeed.Build();
        ShopFeedInit.SetActiveRecursively(true);
        NormalFeedInit.SetActiveRecursively(false);
        TwitterFeedInit.SetActiveRecursively(false);
        NewsTitle.Text = "Brightlane Games Shop";
    }
    
    /// <summary>
    /// Clears all three feeds; CloseUpsell calls it when leaving.
    /// </summary>
    public void ClearFeeds()
    {
        TwitterFeed.Clear();
        NormalFeed.Clear();
        ShopFeed.Clear();
    }
    
   /// <summary>
   /// Empty body; StartHelper still calls it.
   /// </summary>
   public void CheckSocialLogIns()
    {
    }
    
    public void LogToTwitter()
    {
    }
    
    public void InitCritter()
    {
    }
    
    public void InitFacebook()
    {
    }
    
    public void LogToFacebook()
    {
	}
    
    public void StartSocialEntry()
    {
    }
    
    /// <summary>
    /// Clears both output texts and disables the background collider. The dialog then slides down
    /// to y -400 while the background fades out over half a second.
    /// </summary>
    public void HideSocialEntry()
    {
        OutputText.Text = "";
        OutputDetailText.Text = "";
        UserBkg.collider.enabled = false;
        iTween.MoveTo(SocialDialog, iTween.Hash("y", -400,"time",.5F,"easetype","linear","ignoretimescale",true));
        iTween.FadeTo(UserBkg,iTween.Hash("alpha",0,"time",.5F,"easetype","linear","ignoretimescale",true));
    }
}
