/*
 * Runs one bowling game in the chosen alley. It loads that level additively, builds one PlayerCard
 * per player from saved preferences, and drives a state machine keyed by strings: setState
 * broadcasts the state name to this object and its children, so states such as "Strike", "Spare",
 * "FrameOver", "Continue" and "GameOver" land on the methods of the same name here. FixedUpdate
 * waits for the pins to settle and records the count through PlayerCard.SetScore, whose returned
 * state is then entered. Those handlers update the score card, golden-pin rewards scaled by the
 * spin meter, saved statistics and achievements, then run replay and transition cameras whose
 * callbacks prepare the next throw. The nested Frame and PlayerCard classes hold each throw's pin
 * count and the running frame totals.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
public class LevelController : MonoBehaviour {
	
	//game objects
	public GameObject PlayerBall;
	public PlayerController Player;
	
	//setup objects
	public Vector3 StartCameraPosition;
	public PinController PinSetup;
		
	//levelsettings
	public Cubemap UserMap;
	public Texture2D SphereMap;
	/// <summary>
	/// Copied from LevelSettings in SetLevelSettings and sent along with the winning score in
	/// SubmitHighScore.
	/// </summary>
	private string GameCenterID;
    //buttons
	public UIBtnChangePanel[] PowerUpButtons;
	
	//Player Setting
	private Vector3 PlayerEyePosition;
	/// <summary>
	/// Set by determineScore and cleared once a throw is scored; while false, FixedUpdate skips the
	/// pin-settle test.
	/// </summary>
	private bool detectPinsOnUpdate;
	/// <summary>
	/// Time.time when determineScore ran. FixedUpdate scores once the pins are asleep and 2 seconds
	/// have passed, or after 15 seconds whatever the pins are doing.
	/// </summary>
	private float timeComplete;
	/// <summary>
	/// One card per player, in the same order as the "Player1On".."Player4On" preference slots;
	/// CurrentPlayer and PrevPlayer are indexes into this array.
	/// </summary>
	private PlayerCard[] PlayerData;
	private int CurrentPlayer;
	/// <summary>
	/// Set by SwitchPlayer to the player who just threw. Replay checks read it because by then the
	/// frame has already advanced and CurrentPlayer may point to the next bowler.
	/// </summary>
	private int PrevPlayer;
	private int PlayerCount;
	private bool IsGamePaused;
	public UIPanelManager PanelMgr;
	public UIPanelManager OptionsPanelMgr;
	public PowerBallMgr PowerUpMgr;
			
	/// <summary>
	/// Frame index every new PlayerCard starts on.
	/// </summary>
	public static int StartFrame = 0;
	/// <summary>
	/// Name of the active state. setState ignores a request for the state already active, so its
	/// handler is not broadcast twice.
	/// </summary>
	private string curState = string.Empty;
    private string prevState = string.Empty;	
	/// <summary>
	/// The game normally runs at twice real time. Pause, replay and setup change Time.timeScale,
	/// and the reset paths restore it from this value.
	/// </summary>
	private float DefaultTimeScale = 2f;
	/// <summary>
	/// State captured at pause. UnPauseGame uses it to decide whether the throw controls come back
	/// or the panels are dismissed.
	/// </summary>
	public string PausedState = string.Empty;
	
	//Frame tracking
	private float camTimeComplete = -1f;
	
	//Frame Variables
    public string SplitName = string.Empty;
	
	//SpriteText storage spots
	public SpriteText SplitType;
    public SpriteText EndGameScore;
	public SpriteText EndGameGPins;
	public SpriteText EndGameStrikes;
	public SpriteText EndGameSpares;
	public DynamicFontSizeSpriteText EndGameName;
	public GameObject DisplayBallParent;
	
	//Left panel information
	public LeftPanel PinDisplay;
	//ScoreCard information
	public GameObject ScorePanel;
	/// <summary>
	/// Player whose golden pins are being counted up on the score card. It is captured in
	/// ResetFrameHelper because FrameOver, Strike and Spare may already have switched
	/// CurrentPlayer.
	/// </summary>
	private int LastPlayer;
	
	private SpriteText[] ScoreFrames;
	private SpriteText[] Scores;
	
	//information about pins
	public Vector3 DefaultGravity;
	/// <summary>
	/// Pin count of the last throw; reset to 0 at each frame reset.
	/// </summary>
	public int LastPinKnockdownCount;
	public int LastSetPinKnockdownCount;
	/// <summary>
	/// Starts each throw as the plain pin count. ScoreGoldenPins turns it into that throw's
	/// golden-pin reward, and ScoreSpinGP multiplies it again before adding it to the player.
	/// </summary>
	public int LastGPinKnockdownCount;
	
	//Let's score the board
	private bool IsSplit;
	
	/// <summary>
	/// Last mark written by UpdateDisplayCard; it gets the pop-in scale animation and is reset to
	/// normal scale on the next frame reset.
	/// </summary>
	private SpriteText ScoreCardLastText;
	
	public SpriteText GPTotalText;
	/// <summary>
	/// Step counter for the golden-pin count-up animation.
	/// </summary>
	private int GPCount;
	
	public float GPSpinFactor = 0f;
	/// <summary>
	/// Spin accumulated during the current throw, clamped to 0..3000. Half full (1500) gives a 2x
	/// golden-pin multiplier and full (3000) gives 3x.
	/// </summary>
	private float GPSpinTotal = 0f;
	public GameObject GPSpinBar;
	
	
	//Save Highscore data
	public GameObject[] EndScoreCards;
	
	//Replay settings
	private bool IsGameOver;
	private CamController Replay1Mgr;
	private CamController Replay2Mgr;
	private CamController IntroMgr;
	private CamController EndgameMgr;
	private CamController TransitionMgr;
	
	//Ball CustomizationSetting
	public BallSelection BallSelectionMgr;
	//End Replay Settings
	public GameObject MenuBgk;
	
	public int StartReplayFrame = 0;
	/// <summary>
	/// Length value for the replay cameras, derived from the ball's recording position (one tenth
	/// of it) or 5 when there is no recorder.
	/// </summary>
	private int ReplayFrames = 0;
	
	//Total Text for goldenpins display
	public GameObject ScoreCardGPText;
	public SpriteText GoldpinTotal;
	public SpriteText EndTotalGoldPinsInfoText;
	public SpriteText EndPromptInfo;
	public GameObject SpinMeterParticle;
	public ParticleEmitter SpinMeterParticleBar;
	public ParticleEmitter SpinMeterParticleBar2;
	
	/// <summary>
	/// Ensure each multiplier pop (2x at half, 3x at full) fires only once per throw; both reset
	/// flags are cleared by the frame and player resets.
	/// </summary>
	public bool PlayerReachedBar1;
	public bool PlayerReachedBar2;
	
	//Display Score, GP, and Mutlipler
	public SpriteText PlayerFrameText;
	public SpriteText GPFrameText;
	public SpriteText GPMultiText;
	
	//Spin Meter setting
	public GameObject SpinBar;
	public GameObject SpinBase;
	public GameObject SpinPlate;
	public GameObject SpinMeter;
	public Color SpinMeterStartColor;
	public Color SpinMeterEndColor;
	public GameObject SpinPanel;
	
	//returnRank
	public Achievements AchievementMgr;
	public High_Scores HighScoresMgr;
	
	//Reward Code
	private GameObject CurrentReward;
	public GameObject[] StrikeRewards;
	public GameObject[] SpareRewards;
	public GameObject[] SplitRewards;
	public GameObject[] TurkeyRewards;
	public Material RewardMaterial;
	public Texture DefaultRewardTexture;
	
	
	//Options Menu Items
	public GameObject GameCenterBtn;
	public GameObject AchievementBtn;
	public GameObject HighScoreBtn;
	public GameObject InviteBtn;
	
	public LocalHighscore LocalHighScoreRef;
	public GameObject GPBtn;
	/// <summary>
	/// When set by Strike or Spare, ScoreCardTransition hides every pin instead of only the
	/// knocked-down ones.
	/// </summary>
	private bool HidePins;
	
	//HLBtn
	public playState Rolling_SND;
	public GameObject HighLightButton;
	public GameObject[] OptionsButtons;
	public GameObject[] Panels;
	
	//Firework
	public GameObject Firework1;
	public GameObject Firework2;
	/// <summary>
	/// Last seen fullscreen flag; FixedUpdate re-broadcasts PositionOnScreen whenever the real
	/// value differs.
	/// </summary>
	private bool wasFullScreen;
	
	//Rate me setting and Tell a friend
	public GameObject F_Checkbox;
	public GameObject T_Checkbox;
	
	//Social screen info
	public GameObject SocialDialog;
	public GameObject UserBkg;
	public Etcetera Email;
	public SpriteText OutputText;
	public SpriteText OutputDetailText;
		
	private string FacebookID;
	
	/// <summary>
	/// Share text built by UpdateOutput and reused by the post callbacks to show what was sent.
	/// </summary>
	private string Output;
	
	/// <summary>
	/// HLBtn1 to HLBtn4 move the highlight onto options button 0 to 3. The 10-unit z offset keeps
	/// it from sitting at the same depth as the button.
	/// </summary>
	public void HLBtn1() {
		HighLightButton.transform.position = OptionsButtons[0].transform.position;
		HighLightButton.transform.position += Vector3.forward * 10f;
	}
	
	public void HLBtn2() {
		HighLightButton.transform.position = OptionsButtons[1].transform.position;
		HighLightButton.transform.position += Vector3.forward * 10f;
	}
	
	public void HLBtn3() {
		HighLightButton.transform.position = OptionsButtons[2].transform.position;
		HighLightButton.transform.position += Vector3.forward * 10f;
	}
	
	public void HLBtn4() {
		// Only the help button also starts an analytics session.
		LocalyticsBinding.startSession("Help_Screen");
		HighLightButton.transform.position = OptionsButtons[3].transform.position;
		HighLightButton.transform.position += Vector3.forward * 10f;
	}

	//Unpause and reset target and other variables
	void OnDestroy() {
		setState("CleanUp");
		IsGamePaused = false;
		iTween.Stop();
		Time.timeScale = DefaultTimeScale;
		Physics.gravity = DefaultGravity;
	}
	//option menu hook
	public void PauseGame() {
		// Pausing is refused while a throw is being aimed, charged or rolling, so a pause cannot
		// interrupt scoring of a ball in motion. The banner ad is requested before that check.
		ShowBannerAd();
		if ((getState() == "Throw") || (getState() == "Rolling") || (getState() == "Aiming") || (getState() == "Charging")) {
			//Do nothing
			return;
		}
		
		Debug.Log("Pause Game");
		
		IsGamePaused = true;
		PausedState = getState();
		
		MenuBgk.SetActiveRecursively(true);
		MoveMeterOutImmediate();

		 
		// Spendable balance is purchased plus earned minus spent.
		int TTL_Gp = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
		// The regex puts a comma before every digit that is followed by whole groups of three
		// digits, so 1234567 becomes "1,234,567".
		GoldpinTotal.Text = Regex.Replace(TTL_Gp + string.Empty, "(\\d)(?=(\\d{3})+$)", "$1,");
		
		OptionsPanelMgr.BringInImmediate("BallSelect_Panel");
		BallSelectionMgr.SetPanel();
		
		Message("Pause");

	}

	public void BringUpUpsell() {
		OptionsPanelMgr.BringInImmediate("Confirm_Upgrade");
	}
	
	/// <summary>
	/// Same pause setup as PauseGame, but with no state guard, an animated meter exit and the
	/// power-up panel instead of ball selection.
	/// </summary>
	public void PowerUpPause() {
		Debug.Log("Pause Game");
		
		IsGamePaused = true;
		PausedState = getState();
		
		MenuBgk.SetActiveRecursively(true);
		MoveMeterOut();

		 
		int TTL_Gp = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
		GoldpinTotal.Text = Regex.Replace(TTL_Gp + string.Empty, "(\\d)(?=(\\d{3})+$)", "$1,");
		
		PanelMgr.BringInImmediate("Options_Panel");
		OptionsPanelMgr.BringInImmediate("PowerUp_Panel");
		PowerUpMgr.SetCounters();
		
		
		Message("Pause");

	}
	
	/// <summary>
	/// Applies the highlighted ball before resuming, so the choice is in place for the next throw.
	/// </summary>
	public void SelectUnPause() {
		BallSelectionMgr.SelectBall();
		UnPauseGame();
	}
	//option menu hook
	public void UnPauseGame() {
		Debug.Log("UnPause Game");
		IsGamePaused = false;
		Time.timeScale = DefaultTimeScale;
		Message("UnPause");
		MoveMeterIn();
		MenuBgk.SetActiveRecursively(false);
		
		// Only these states mean the player was still setting up a throw, so the left control
		// panel comes back; any other state dismisses the panels.
		if (PausedState == "Hold" || PausedState == "Moving" || PausedState == "Aiming" || PausedState == "Charging") {
			//Fade in Power, Aim, and Spin arrows
			PanelMgr.BringIn("Left_Panel");
			PinDisplay.CurrentName = PlayerData[CurrentPlayer].PlayerName;
		}else {
			PanelMgr.Dismiss();
		}
	}
	
	public bool GetIsGamePaused() {
		return IsGamePaused;
	}
	
	/// <summary>
	/// Debug dump of the current player's card. Strikes in frames 1-9 print one X, the tenth frame
	/// prints every ball, and bonus indices not yet thrown are skipped.
	/// </summary>
	public void PrintPlayerCard() {
		PlayerCard CurrentPlayerCard = PlayerData[CurrentPlayer];
		string output = "Player Card : " + CurrentPlayerCard.PlayerName + " ----------------------------- \n ";
		int j = 0;
		Frame f;
		for(int i = 0; i <= CurrentPlayerCard.CurrentFrame; i++) {
			f = CurrentPlayerCard.FrameData[i];
			output += "\n  Frame " + (i+1) + " ------ \n";
			if(f.ScoreIndex.Count > 0) {
				int sc = f.ScoreIndex[0];
				if(f.LastFrame)
				{
					output += "         ";
					for(j = 0; j < f.ScoreIndex.Count; j++) {
						sc = f.ScoreIndex[j];
						if(sc < CurrentPlayerCard.Sets.Count) {
							if(CurrentPlayerCard.Sets[sc] == 10) {
								output += "   X";
							} else {
								output += "   " + CurrentPlayerCard.Sets[sc];
							}
						}
					}
					output += " \n";
				} else {
					output += "         ";
					if(sc < CurrentPlayerCard.Sets.Count && CurrentPlayerCard.Sets[sc] == 10) {
						output += "X";
					} else {
						for(j = 0; j < f.ScoreIndex.Count; j++) {
							sc = f.ScoreIndex[j];
							if(sc < CurrentPlayerCard.Sets.Count) {
								output += "   " + CurrentPlayerCard.Sets[sc];
							}
						}
					}
					output += " \n";
				}
				output += " \n";
			}
			
			output += " " + f.Score + " \n";
		}
		
		print(output + "\n\n");
	}
	
	/// <summary>
	/// Rebuilds the current player's score card from the PlayerCard. Every slot is cleared, then
	/// each frame up to CurrentFrame is redrawn from Sets through its ScoreIndex. Slot 0 holds the
	/// running total and slots 1-3 hold ball marks: X for strike, / for spare, - for zero,
	/// otherwise the digit. With inbetweenframe true, totals are left blank; ResetPlayerHelper uses
	/// this between balls of one frame.
	/// </summary>
	public void UpdateDisplayCard(bool inbetweenframe) {
		Debug.Log("UpdateDisplayCard");
		PlayerCard CurrentPlayerCard = PlayerData[CurrentPlayer];
		int sc1 = 0;
		Frame f;
		int j = 0;
		
		SpriteText LeftPanelName = ScorePanel.transform.Find("ScoreCardName").GetComponent<SpriteText>();
		LeftPanelName.Text = CurrentPlayerCard.PlayerName;
		
		// Before game over the card shows the total from before this frame, so CountTotalGPCount
		// can animate it up to the new value.
		if(getState() == "GameOver") {
			GPTotalText.Text = PlayerData[CurrentPlayer].GoldenPins + string.Empty;
		} else {
			GPTotalText.Text = PlayerData[CurrentPlayer].PrevGoldenPins + string.Empty;
		}
		int i = 0;
		// Only the tenth frame has a fourth slot bound, which is why slot 3 is cleared just for
		// it.
		for(i = 0; i < 10; i++) {
			f = CurrentPlayerCard.FrameData[i];
			f.CardFrame[0].Text =string.Empty;
			f.CardFrame[1].Text = string.Empty;
			f.CardFrame[2].Text = string.Empty;
			if(i == 9) {
				f.CardFrame[3].Text =string.Empty;
			}
		}
		
		for(i = 0; i <= CurrentPlayerCard.CurrentFrame; i++) {
			f = CurrentPlayerCard.FrameData[i];
			sc1 = 0;
			if(f.ScoreIndex.Count > 0) {
				int sc = f.ScoreIndex[0];
				f.CardFrame[1].transform.localScale = Vector3.one;
				f.CardFrame[2].transform.localScale = Vector3.one;
				
				// In the tenth frame each ball gets its own slot, so up to three marks appear side
				// by side.
				if(f.LastFrame) {
					f.CardFrame[1].Text = string.Empty;
					f.CardFrame[2].Text = string.Empty;
					f.CardFrame[3].Text = string.Empty;
					f.CardFrame[3].transform.localScale = Vector3.one;
					for(j = 0; j < f.ScoreIndex.Count; j++) {
						sc = f.ScoreIndex[j];
						if(j == 0) {
							sc1 = CurrentPlayerCard.Sets[sc];
							if(CurrentPlayerCard.Sets[sc] == 10) {
								f.CardFrame[1].Text = "X";
							} else if(CurrentPlayerCard.Sets[sc] == 0) {
								f.CardFrame[1].Text = "-";
							} else {
								f.CardFrame[1].Text =  CurrentPlayerCard.Sets[sc] + string.Empty;
							}
							ScoreCardLastText = f.CardFrame[1];
						} else if(j == 1) {
							// A second ball that completes 10 after a non-strike first ball is a
							// spare, for example 7 then 3 gives "/". After a first-ball strike the
							// frame award is "Strike", so a second 10 is drawn as "X" instead.
							if(sc1 + CurrentPlayerCard.Sets[sc] == 10 && f.FrameAward != "Strike") {
								f.CardFrame[2].Text = "/";
							}else if(CurrentPlayerCard.Sets[sc] == 10) {
								f.CardFrame[2].Text = "X";
							} else if(CurrentPlayerCard.Sets[sc] == 0) {
								f.CardFrame[2].Text = "-";
							} else if(sc1 + CurrentPlayerCard.Sets[sc] == 10 && f.FrameAward != "Strike") {
								f.CardFrame[2].Text =  "/";
							}else if(CurrentPlayerCard.Sets[sc] == 10) {
								f.CardFrame[2].Text = "X";
							} else if(CurrentPlayerCard.Sets[sc] == 0) {
								f.CardFrame[2].Text = "-";
							} else {
								f.CardFrame[2].Text = CurrentPlayerCard.Sets[sc] + string.Empty;
							}
							ScoreCardLastText = f.CardFrame[2];
						} else if(j == 2) {
							if(CurrentPlayerCard.Sets[sc] == 10) {
								f.CardFrame[3].Text = "X";
								ScoreCardLastText = f.CardFrame[3];
							} else if(CurrentPlayerCard.Sets[sc] == 0) {
								f.CardFrame[3].Text =  "-";
								ScoreCardLastText = f.CardFrame[3];
							} else {
								f.CardFrame[3].Text = CurrentPlayerCard.Sets[sc] + string.Empty;
								ScoreCardLastText = f.CardFrame[3];
							}
						}
					}
					
					// The tenth frame total is written as soon as any ball is shown, because its
					// ScoreIndex never holds future throws.
					if(!inbetweenframe) {
						f.CardFrame[0].Text = f.Score + string.Empty;
					}
				} else {
					f.CardFrame[0].Text = string.Empty;
					f.CardFrame[1].Text = string.Empty;
					f.CardFrame[2].Text = string.Empty;
					// In frames 1-9 a strike shows only "X" in the second slot. Its ScoreIndex
					// also lists the next two throws as bonus, so those entries are not drawn
					// here.
					if(sc < CurrentPlayerCard.Sets.Count && CurrentPlayerCard.Sets[sc] == 10) {
						f.CardFrame[1].Text = string.Empty;
						f.CardFrame[2].Text = "X";
						ScoreCardLastText = f.CardFrame[2];
					} else {
						for(j = 0; j < f.ScoreIndex.Count; j++) {
							sc = f.ScoreIndex[j];
							// ScoreIndex can hold indexes of throws that have not happened yet
							// (spare and strike bonuses), so only indexes already in Sets are
							// drawn.
							if(sc < CurrentPlayerCard.Sets.Count) {
								if(j == 0) {
									sc1 = CurrentPlayerCard.Sets[sc];
									if(sc1 == 0) {
										f.CardFrame[1].Text = "-";
									} else {
										f.CardFrame[1].Text = sc1 + string.Empty;
									}
									ScoreCardLastText = f.CardFrame[1];
								} else if(j == 1) {
									// A spare rewrites the first mark too, so 0 then 10 shows "-"
									// and "/".
									if(CurrentPlayerCard.Sets[sc] + sc1 == 10) {
										if(sc1 == 0) {
											f.CardFrame[1].Text = "-";
										} else {
											f.CardFrame[1].Text = sc1 + string.Empty;
										}
										f.CardFrame[2].Text = "/";
										ScoreCardLastText = f.CardFrame[2];
									}else if(CurrentPlayerCard.Sets[sc] == 0) {
										f.CardFrame[2].Text = "-";
										ScoreCardLastText = f.CardFrame[2];
									} else {
										f.CardFrame[2].Text = CurrentPlayerCard.Sets[sc] + string.Empty;
										ScoreCardLastText = f.CardFrame[2];
									}
								}
							}
						}
					}
					
					if(!inbetweenframe) {
						if(f.FrameState == "Strike") {
							// A strike or spare total appears only once its last bonus throw
							// (ScoreIndex[2]) exists. For example, a strike followed by one more
							// ball stays blank until the second bonus ball is thrown. Open frames
							// show their total at once.
							if(f.ScoreIndex.Count >= 3 && f.ScoreIndex[2] < CurrentPlayerCard.Sets.Count) {
								f.CardFrame[0].Text = f.Score + string.Empty;
							}else {
								f.CardFrame[0].Text = string.Empty;
							}
						}else if(f.FrameState == "Spare") {
							if(f.ScoreIndex.Count >= 3 && f.ScoreIndex[2] < CurrentPlayerCard.Sets.Count) {
								f.CardFrame[0].Text = f.Score + string.Empty;
							}else {
								f.CardFrame[0].Text = string.Empty;
							}
						}else if(f.ScoreIndex.Count > 0) {
							f.CardFrame[0].Text = f.Score + string.Empty;
						}
					}
				}
			}
			
			// Stops any pop animation still running on an earlier mark and restores its size, so
			// only the newest mark is animated below.
			if(ScoreCardLastText) {
				iTween.Stop(ScoreCardLastText.gameObject);
				ScoreCardLastText.transform.localScale = new Vector3(1f, 1f, ScoreCardLastText.transform.localScale.z);
			}
		}
		
		
		// The newest mark starts at zero scale and grows after a delay: strikes to 3x after 6
		// seconds, spares and zeros to 2.5x and 2x, digits to 1.5x, each after 4 seconds.
		// OnPunchScaleComplete then springs it back to 1.
		if(ScoreCardLastText && (getState() != "GameOver") && !inbetweenframe) {
			if(ScoreCardLastText.Text == "X") {
				ScoreCardLastText.transform.localScale = Vector3.zero;
				iTween.ScaleTo(ScoreCardLastText.gameObject, iTween.Hash("scale", new Vector3(3f, 3f,3f), "delay", 6, "time", .25f, "easetype", "linear",  "oncomplete", "OnPunchScaleComplete", "oncompletetarget", gameObject));
			} else if(ScoreCardLastText.Text == "/") {
				ScoreCardLastText.transform.localScale = Vector3.zero;
				iTween.ScaleTo(ScoreCardLastText.gameObject, iTween.Hash("scale", new Vector3(2.5f, 2.5f,2.5f), "delay", 4, "time", .25f, "easetype", "linear",  "oncomplete", "OnPunchScaleComplete", "oncompletetarget", gameObject));
			} else if(ScoreCardLastText.Text == "-") { 
				ScoreCardLastText.transform.localScale = Vector3.zero;
				iTween.ScaleTo(ScoreCardLastText.gameObject, iTween.Hash("scale", new Vector3(2f, 2f,2f), "delay", 4, "time", .25f, "easetype", "linear",  "oncomplete", "OnPunchScaleComplete", "oncompletetarget", gameObject));
			} else {
				ScoreCardLastText.transform.localScale = Vector3.zero;
				iTween.ScaleTo(ScoreCardLastText.gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f,1.5f), "delay", 4, "time", .25f, "easetype", "linear",  "oncomplete", "OnPunchScaleComplete", "oncompletetarget", gameObject));
			}
		}
		
	}
	
	/// <summary>
	/// Skips the count-up when the last throw earned no golden pins, or once the game is over.
	/// Otherwise the count starts 1.5 seconds later.
	/// </summary>
	public void ShowScoreCardGoldenPins() {
		if(LastGPinKnockdownCount == 0 || getState() == "GameOver") {
			return;
		}
		
		Invoke ("StartTotalGPCount", 1.5f);
	}
	
	public void StartTotalGPCount() {
		GPCount = 0;
		CountTotalGPCount();
	}
	
	/// <summary>
	/// Adds one pin per call and schedules itself again until the throw's reward is reached. The
	/// interval shrinks as the count grows: 0.1 s up to 10, 0.08 s up to 40, 0.06 s up to 70, 0.04
	/// s up to 100, then 0.02 s. A reward of 25 takes 10 ticks of 0.1 s and 15 of 0.08 s. The last
	/// tick writes the real total and zeroes the frame counter.
	/// </summary>
	public void CountTotalGPCount() {
		GPCount++;
		if(GPCount >= LastGPinKnockdownCount) {
			GPTotalText.Text = PlayerData[LastPlayer].GoldenPins + string.Empty;
			GPFrameText.Text = "0";
			iTween.PunchScale(GPTotalText.gameObject, iTween.Hash("amount", new Vector3(1.5f, 1.5f, 1.5f), "time", .5f));
			iTween.PunchScale(GPFrameText.gameObject, iTween.Hash("amount", new Vector3(.8f, .8f, .8f), "time", .5f));
		}else {
			GPTotalText.Text = (PlayerData[LastPlayer].PrevGoldenPins + GPCount) + string.Empty;
			GPFrameText.Text = (LastGPinKnockdownCount - GPCount) + string.Empty;
			if(GPCount <= 10) {
				Invoke("CountTotalGPCount", .1f);
			}else if(GPCount <= 40) {
				Invoke("CountTotalGPCount", .08f);
			} else if(GPCount <= 70) {
				Invoke("CountTotalGPCount", .06f);
			} else if(GPCount <= 100) {
				Invoke("CountTotalGPCount", .04f);
			} else {
				Invoke("CountTotalGPCount", .02f);
			}
		}
	}
	
	private void OnPunchScaleComplete() {
		if(ScoreCardLastText) {
			iTween.ScaleTo(ScoreCardLastText.gameObject, iTween.Hash("scale", Vector3.one, "time", .5f, "easetype", "spring"));
		}
	}
	
	public void IncreaseTipCounter() {
		PlayerData[CurrentPlayer].TipNum++;
	}
	
	public int GetTipNumber() {
		return PlayerData[CurrentPlayer].TipNum;
	}
	
	/// <summary>
	/// Only the top-ranked player's score is sent to achievements and the leaderboard.
	/// </summary>
	public void SubmitHighScore() {
		int[] rankings = BringInRank();
		PlayerCard pc = PlayerData[rankings[0]];
		int score = pc.GetCurrentScore();
		Debug.Log("Submitting Score : " + score + " to ID " + GameCenterID);
		AchievementMgr.GameScoreAchievement(score);
		HighScoresMgr.SubmitScore(score, GameCenterID);
	}
	
	public int GetCurPlayerStrikeStreak() {
		PlayerCard pc = PlayerData[CurrentPlayer];
		Debug.Log("Strike Streak: " + pc.StrikeStreak);
		return pc.StrikeStreak;
	}
		
	/// <summary>
	/// Slot i reads the user id stored under "Player{i+1}On" and the name under "User_{id}stName".
	/// It then binds that card's frame slots to the shared on-screen score panel.
	/// </summary>
	public void InitPlayerHashData(int NumPlayers) {
		Debug.Log("Init Player Hash Data :" + NumPlayers);
		PlayerCount = NumPlayers;
		PlayerData = new PlayerCard[NumPlayers];
		for(int i = 0; i < NumPlayers; i++) {
			PlayerData[i] = new PlayerCard();
			PlayerData[i].PlayerPos = i;
			PlayerData[i].FinalScoreCard = GameObject.Find("Player"+ (i+1) +  "_Scorecard");
			PlayerData[i].ID = PlayerPrefs.GetInt("Player" + (i+1) + "On");
			PlayerData[i].PlayerName = PlayerPrefs.GetString("User_" + PlayerData[i].ID + "stName");
			//Init Player Card
			SetScoreCardSprites(PlayerData[i], ScorePanel, i + 1);
		}
		
	}
	
	/// <summary>
	/// Runs the end-of-game line for the winner and slides that player's end card in from x = -600
	/// to 0.
	/// </summary>
	public void BringInWinningCard() {
		int iPlayer;
		
		int[] rankings = BringInRank();	
		CallEndGameCom(rankings[0]);
		
		iPlayer = rankings[0];
		
		GameObject EndCard = EndScoreCards[iPlayer];
		EndCard.SetActiveRecursively(true);
		EndCard.transform.localPosition = new Vector3((-600f),160f, 0f);
		
		iTween.MoveTo(EndCard, iTween.Hash("x", 0, "islocal", true, "delay", .1f, "time", 1, "easetype", "spring"));
	}
	
	/// <summary>
	/// Slides every end card in by rank. Each lower place sits 60 units further down and 10 units
	/// further forward in z and starts 1 second later; third place (j = 2) starts at y = 40, z =
	/// -20 and moves after 2 seconds.
	/// </summary>
	public void BringInOtherCards() {
		int i = 0, j = 0;
		int[] rankings = BringInRank();	
		CallEndGameCom(rankings[0]);
		
		//Animate in each player
		for(j = 0; j < PlayerCount; j++) {
			i = rankings[j];
			GameObject EndCard = EndScoreCards[i];
			//Move Cards with duration
			EndCard.SetActiveRecursively(true);
			EndCard.transform.localPosition = new Vector3((-600f), 160f - (j*60), j*-10);
			iTween.MoveTo(EndCard, iTween.Hash("x", 0, "islocal", true, "delay", 1 * j, "time", 1, "easetype", "spring"));
		}
	}
	
	
	/// <summary>
	/// UpdateDisplayCard reads CurrentPlayer, so it is set to each player in turn while that
	/// player's frames are rebound to their end card. CurrentPlayer is left on the last player
	/// afterwards.
	/// </summary>
	public void GameOverScoreCards() {
		int i = 0, j = 0, ptotal = 0;
		//Assign close button functions to score cards
		for(i = 0; i < PlayerCount; i++) {
			CurrentPlayer = i;
			SetGameOverCard(PlayerData[i], i+1);
			UpdateDisplayCard(false);
		}
		
		int[] rankings = BringInRank();
		int iRank = 0;
		for(j = 0; j < PlayerCount; j++) {
			iRank = rankings[j];
			ptotal += PlayerData[iRank].GoldenPins;
		}
		int leftPins = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
		EndTotalGoldPinsInfoText.Text = Regex.Replace(ptotal + string.Empty, "(\\d)(?=(\\d{3})+$)", "$1,") + " Golden Pins Earned";
		EndPromptInfo.Text = "You have " + Regex.Replace(leftPins + string.Empty, "(\\d)(?=(\\d{3})+$)", "$1,") + " golden pins to spend!";
		
		// With four cards on screen the earned-pins line is moved far below view at y = -5000.
		if(PlayerCount == 4) {
			EndTotalGoldPinsInfoText.transform.position = EndTotalGoldPinsInfoText.transform.position.SetAxis("y", -5000);
		}
		
		AchievementMgr.GoldPinsAchievement(ptotal);
		
		SubmitHighScore();
	}
		
	/// <summary>
	/// Picks the end line from the final score: 300 plays the perfect sound, 225+ great, 150+ good,
	/// 100+ ok, otherwise bad.
	/// </summary>
	public void CallEndGameCom(int iPlayer) {
		int score = PlayerData[iPlayer].GetCurrentScore();
		
		if(score == 300) {
			playSound("Perfect_SND");
		} else if (score >= 225) {
			Message("ENDGREAT");
		} else if (score >= 150) {
			Message("ENDGOOD");
		} else if (score >= 100) {
			Message("ENDOK");
		} else {
			Message("ENDBAD");
		}
	}
	
	/// <summary>
	/// Returns player indexes ordered from best to worst: higher score first, and more golden pins
	/// first when scores tie. For each position i, later entries are compared with the one at i and
	/// swapped in when better, so position i ends with the best of the rest. Scores 120, 180, 150
	/// for players 0, 1, 2 give [1, 2, 0]. Scores are recomputed through GetCurrentScore on each
	/// comparison.
	/// </summary>
	private int[] BringInRank() {
		int[] rankings = new int[PlayerCount];
		
		//Populate array
		int i = 0;
		for(i = 0; i < PlayerCount; i++) {
			rankings[i] = i;
		}
		
		//No need to rank if one player
		if(PlayerCount == 1) {
			return rankings;
		}
		
		//Bubble Sort
		int temp = 0;
		int score1 = 0;
		int score2 = 0;
		for(i = 0; i < PlayerCount-1; i++) {
			for(int j = i; j < PlayerCount-1; j++) {
				score1 = PlayerData[rankings[j+1]].GetCurrentScore();
				score2 = PlayerData[rankings[i]].GetCurrentScore();
				if(( score1 > score2) || ((score1 == score2) && (PlayerData[rankings[j+1]].GoldenPins > PlayerData[rankings[i]].GoldenPins))) {
					temp = rankings[i];
					rankings[i] = rankings[j+1];
					rankings[j+1] = temp;
				}
			}
		}
		
		return rankings;
	}
	
	
	/// <summary>
	/// pIndex is 1-based, so player 1 uses EndScoreCards[0].
	/// </summary>
	public void SetGameOverCard(PlayerCard pc, int pIndex) {
		SetScoreCardSprites(pc, EndScoreCards[pIndex - 1], pIndex);
	}
	
	/// <summary>
	/// Binds a card's ten frames to the sprites under "ScoreFrame_1".."ScoreFrame_10" in the given
	/// object. Slot 0 is the frame sprite itself and slots 1-3 are its "Set_1".."Set_3" children;
	/// Set_3 is bound only where that child exists. Existing non-null entries are replaced and
	/// missing ones appended, so calling this again for the end cards redirects later
	/// UpdateDisplayCard writes.
	/// </summary>
	public void SetScoreCardSprites(PlayerCard pc, GameObject sc, int PlayerIndex) {
		for(int i = 0; i < 10; i++) {
			GameObject FrameObj = sc.transform.Find("ScoreFrame_" + (i+1)).gameObject;
			SpriteText TempSpriteText = FrameObj.GetComponent<SpriteText>();
			
			if(pc.FrameData[i].CardFrame.Count > 0 && pc.FrameData[i].CardFrame[0]) {
				pc.FrameData[i].CardFrame[0] = TempSpriteText;
			} else {
				pc.FrameData[i].CardFrame.Add(TempSpriteText);
			}
			TempSpriteText.Text = string.Empty;
				
			TempSpriteText = FrameObj.transform.Find("Set_1").GetComponent<SpriteText>();
			if(pc.FrameData[i].CardFrame.Count > 1 && pc.FrameData[i].CardFrame[1]) {
				pc.FrameData[i].CardFrame[1] = TempSpriteText;
			} else {
				pc.FrameData[i].CardFrame.Add(TempSpriteText);
			}
			TempSpriteText.Text = string.Empty;
			
			TempSpriteText = FrameObj.transform.Find("Set_2").GetComponent<SpriteText>();
			if(pc.FrameData[i].CardFrame.Count > 2 && pc.FrameData[i].CardFrame[2]) {
				pc.FrameData[i].CardFrame[2] = TempSpriteText;
			} else {
				pc.FrameData[i].CardFrame.Add(TempSpriteText);
			}
			
			TempSpriteText.Text = string.Empty;
			if(FrameObj.transform.Find("Set_3")) {
				TempSpriteText = FrameObj.transform.Find("Set_3").GetComponent<SpriteText>();
				if(pc.FrameData[i].CardFrame.Count > 3 && pc.FrameData[i].CardFrame[3]) {
					pc.FrameData[i].CardFrame[3] = TempSpriteText;
				} else {
					pc.FrameData[i].CardFrame.Add(TempSpriteText);
				}
				TempSpriteText.Text = string.Empty;
			}
			
			
			//Set Player Name
			TempSpriteText = sc.transform.Find("ScoreCardName").GetComponent<SpriteText>();
			// The name and golden-pin total written here come from PlayerData[CurrentPlayer], not
			// from pc, which is why GameOverScoreCards sets CurrentPlayer before each call.
			TempSpriteText.Text = PlayerData[CurrentPlayer].PlayerName;
		}
		
		SpriteText gpt = sc.transform.Find("GoldPinTotal").GetComponent<SpriteText>();
		gpt.Text =  PlayerData[CurrentPlayer].GoldenPins + string.Empty;
		// Each call adds the current player's golden pins to the saved "skPinsEarned" balance. At
		// start-up GoldenPins is still 0, so the first calls add nothing.
		int tempGP = PlayerData[CurrentPlayer].GoldenPins;
		if(PlayerPrefs.HasKey("skPinsEarned")) {
			tempGP += PlayerPrefs.GetInt("skPinsEarned");
		}
		
		PlayerPrefs.SetInt("skPinsEarned", tempGP);
	}
	
	public void initPlayerData(int pos, string playerName) {
		Debug.Log("Init " + playerName + " data");
		PlayerData[pos].PlayerName = playerName;
	}
	
	/// <summary>
	/// Needs the "LevelSettings" object from the loaded alley. The skybox is replaced only when the
	/// alley provides one, and the reward material falls back to DefaultRewardTexture.
	/// </summary>
	public void SetLevelSettings() {
		Debug.Log("Set Level Settings");
		
		LevelSettings ls = GameObject.Find("LevelSettings").GetComponent<LevelSettings>();
		UserMap = ls.UserMap;
		SphereMap = ls.SphereMap;
		GameCenterID = ls.GameCenterID;
		
		if(ls.Skybox) {
			RenderSettings.skybox = ls.Skybox;
		}
			
		if(ls.RewardTexture) {
			RewardMaterial.mainTexture = ls.RewardTexture;
		} else {
			RewardMaterial.mainTexture = DefaultRewardTexture;
		}
		
		RenderSettings.ambientLight = ls.AmbientLight;
	}
	
	//load the selected alley, then start the game
	IEnumerator Start() {
		yield return Application.LoadLevelAdditiveAsync(PlayerPrefs.GetString("SelectedLevel"));
		Init();
	}
	
	//Function to set targets and initialize the game
	public void Init() {
		Debug.Log("Init Level");
		
		// Time is frozen during setup. Gravity is captured so OnDestroy can restore it.
		Time.timeScale = 0;
		
		//game settings
		int NumPlayers = PlayerPrefs.GetInt("NumberPlayers");
		
		DefaultGravity = Physics.gravity;
		
		InitPlayerHashData(NumPlayers);
		
		// Without the invite button, the remaining buttons are spread to x = -74 and 74. The
		// game-center button is moved as well, but it is destroyed just below in every case.
		if(PlayerPrefs.GetInt("inviteBtnEnabled") != 1) {
			//Invite button will disapear.  move and resize gamecenter and highscore buttons
			Destroy(InviteBtn);
			AchievementBtn.transform.position = AchievementBtn.transform.position.SetAxis("x", -74f);
			HighScoreBtn.transform.position = HighScoreBtn.transform.position.SetAxis("x", 74f);
			GameCenterBtn.transform.position = GameCenterBtn.transform.position.SetAxis("x", 74f);
		}
		
		Destroy(GameCenterBtn);
		
		// Removing the collider leaves the golden-pin button visible but not tappable.
		if(PlayerPrefs.GetInt("pinPurchase") == 0) {
			Destroy(GPBtn.collider);
		}
		
		//setup game settings
		SetLevelSettings();
		
		HideRewardText();
		//features
		Player.transform.parent = transform;
		PanelMgr.transform.parent = transform;
		PinSetup = GameObject.Find("PinSetup").GetComponent<PinController>();
		PinSetup.transform.parent = transform;
		
		
		//camera stuffs
		Replay1Mgr = GameObject.Find("Replay1").GetComponent<CamController>();
		Transform t = Replay1Mgr.transform.parent;
		Replay2Mgr = t.Find("Replay2").GetComponent<CamController>();
		IntroMgr = t.Find("Intro").GetComponent<CamController>();
		EndgameMgr = t.Find("EndGame").GetComponent<CamController>();
		TransitionMgr = t.Find("Transition").GetComponent<CamController>();
		
		
		MenuBgk.SetActiveRecursively(false);
		
		//close unwanted Score Cards
		for(int i = 4; i > NumPlayers; i--) {
			GameObject sc = GameObject.Find("Player" + i + "_Scorecard");
			if(sc) {
				sc.SetActiveRecursively(false);
				sc.transform.position = sc.transform.position.SetAxis("x", -7000);
				sc.active = false;
			}
		}
		
		//Init Commentators
		CommentatorMgr cmgr = GameObject.Find("Commentators").GetComponent<CommentatorMgr>();
		if(cmgr) {
			cmgr.gameObject.transform.parent = transform;
			cmgr.Init();
		}
		
		setState("InitGame");
		
		//Spin meter init
		SpinPlate.transform.localScale = SpinPlate.transform.localScale.SetAxis("z", 0);
		
		BallSelectionMgr.gameObject.SetActiveRecursively(false);
		
		for(int i = 0; i < Panels.Length; i++) {
			Panels[i].SetActiveRecursively(false);
		}
		
		//current player and first player should always be the same
		PlayerPrefs.SetInt("CurrentPlayer", PlayerPrefs.GetInt("Player1On"));
		CurrentPlayer = 0;
        Time.timeScale = DefaultTimeScale;
		
		//Volume properties
		GameObject[] soundobjs = GameObject.FindGameObjectsWithTag("Sound");
		foreach(GameObject o in soundobjs) {
			// The stored integer is used directly as the volume, so 0 mutes these sources.
			o.audio.volume = PlayerPrefs.GetInt("SOUND");
		}
		
		soundobjs = GameObject.FindGameObjectsWithTag("Commentators");
		foreach(GameObject o in soundobjs) {
			o.audio.volume = PlayerPrefs.GetInt("COMM");
		}
		
		soundobjs = GameObject.FindGameObjectsWithTag("Music");
		foreach(GameObject o in soundobjs) {
			// Music plays at a fixed 0.4 volume when enabled, otherwise it is muted.
			if(PlayerPrefs.GetInt("MUSIC") > 0) {
				o.audio.volume = .4f;
			} else {
				o.audio.volume = 0f;
			}
		}
		
		//reparent levelsettings
		GameObject LSObj = GameObject.Find("LevelSettings");
		if(LSObj) {
			LSObj.transform.parent = transform;
		}
		
		changeCubemaps();
		
		LastPlayer = CurrentPlayer;
		
		InitRewards();
		PowerUpMgr.SetCounters();
		
		Color ubc = UserBkg.renderer.material.color;
		ubc.a = 0f;
		UserBkg.renderer.material.color = ubc;
		
		// CompleteInit runs a tenth of a second later, leaving time for the objects set up here.
		Invoke("CompleteInit", 0.1f);
	}
	
	/// <summary>
	/// With the tutorial flag set, time stays frozen under the tutorial prompt, and SkipTut or
	/// ShowTut start the intro. Otherwise the intro camera starts at once.
	/// </summary>
	public void CompleteInit() {
		if(PlayerPrefs.GetInt("TUTORIAL") > 0) {
			Time.timeScale = 0f;
			PanelMgr.BringInImmediate("Confirm_Tutorial");
		} else {
			IntroTransition();
			PlayMusic();
			setState("Intro");
		}
		
		PinDisplay.CurrentName = PlayerData[CurrentPlayer].PlayerName;
	}
	//sends state
	public void Rolling() {
		PanelMgr.Dismiss();
	}
	
	public int GetCurrentFrame() {
		return PlayerData[CurrentPlayer].CurrentFrame;
	}
	
	//Function for Resetting Next Frame for One Player
	public void ResetFrameHelper() {
		Debug.Log("ResetFrameHelper");
		
		LastPlayer = CurrentPlayer;
		
		PlayerPrefs.SetString("CurrentPowerUp", string.Empty);
		
		iTween.FadeTo(SpinMeter, iTween.Hash("alpha", 1, "time", 0f, "easetype", "linear"));
		GPFrameText.Text = "0";
		GPSpinBar.transform.localScale = GPSpinBar.transform.localScale.SetAxis("z", 0f);;
		GPMultiText.Text = "1x";
		GPFrameText.transform.localScale = new Vector3(.8f, .8f, .8f);
		GPMultiText.transform.localScale = new Vector3(.8f, .8f, .8f);
		ScoreCardGPText.transform.localScale = new Vector3(1f, 1f, 1f);
		GoldpinTotal.transform.localScale = new Vector3(1f, 1f, 1f);
		camTimeComplete = -1f;
		GPSpinFactor = 0f;
		
		GPSpinTotal = 0f;
		
		StopBallRollingSound();
		GPSpinBar.transform.localScale = GPSpinBar.transform.localScale.SetAxis("z", 0f);
		
		SpinMeterParticleBar.emit = false;
		SpinMeterParticleBar2.emit = false;
		PlayerReachedBar1 = false;
		PlayerReachedBar2 = false;
		
		LastGPinKnockdownCount = 0;
		LastPinKnockdownCount = 0;
		IsSplit = false;
		HideRewardText();
		HidePins = false;
		
		PlayerData[CurrentPlayer].PrevGoldenPins = PlayerData[CurrentPlayer].GoldenPins;
		
		//update variables
		PlayerFrameText.Text = "Score:" + PlayerData[CurrentPlayer].GetCurrentScore();
		UpdateDisplayCard(false);
		//check for split
		if(IsSplit) {
			Invoke("HideSplitText", 2f);
		}
		Time.timeScale = DefaultTimeScale;
		StopAllSounds();
		IntroMgr.StopAllCams();
		if(!CheckPlayerGameOver()) {
			// "PinsResetFrame" asks the pin setup for a fresh rack; when the game is over only the
			// recording is cleared.
			Message("PinsResetFrame");
		} else {
			Message("ClearRecording");
		}
		
		if(ScoreCardLastText) {
			ScoreCardLastText.transform.localScale = Vector3.one;
		}
		
		if(CheckPlayerGameOver()) {
			setState("GameOver");
			return;
		}
		
		//remove ability to people bypass throw ability
		SpinBase.transform.localPosition = SpinBase.transform.localPosition.SetAxis("y", 65f);
		setState("ResetFrame");
		
		EnableSmoothFollowLocked();
	}
	
	/// <summary>
	/// All reward animations start hidden; PlayReward shows one at a time.
	/// </summary>
	public void InitRewards() {
		int i = 0;
		for(i = 0; i < StrikeRewards.Length; i++) {
			StrikeRewards[i].SetActiveRecursively(false);
		}
		
		for(i = 0; i < SpareRewards.Length; i++) {
			SpareRewards[i].SetActiveRecursively(false);
		}
		
		for(i = 0; i < SplitRewards.Length; i++) {
			SplitRewards[i].SetActiveRecursively(false);
		}
		
		for(i = 0; i < TurkeyRewards.Length; i++) {
			TurkeyRewards[i].SetActiveRecursively(false);
		}
	}
	
    /// <summary>
    /// Picks a random animation from the matching set (Random.Range's upper bound is exclusive, so
    /// every element can be chosen). For a name not listed, the previous CurrentReward is played
    /// again.
    /// </summary>
    public void PlayReward(string reward) {
        Debug.Log("Play Reward " + reward);
        if(reward == "Strike") {
			CurrentReward = StrikeRewards[UnityEngine.Random.Range(0, StrikeRewards.Length)];
		} else if(reward == "Spare") {
			CurrentReward = SpareRewards[UnityEngine.Random.Range(0, SpareRewards.Length)];
		} else if(reward == "Split") {
			CurrentReward = SplitRewards[UnityEngine.Random.Range(0, SplitRewards.Length)];
		} else if(reward == "Turkey") {
			CurrentReward = TurkeyRewards[UnityEngine.Random.Range(0, TurkeyRewards.Length)];
		}
		
		CurrentReward.SetActiveRecursively(true);
		
		CurrentReward.animation.Play();
    }
	
	//Function for Resetting Next Frame for other Players
	public void ResetPlayerHelper() {
		Debug.Log("ResetPlayerHelper");
		PlayerPrefs.SetString("CurrentPowerUp", string.Empty);
		
		iTween.FadeTo(SpinMeter, iTween.Hash("alpha", 1, "time", 0f, "easetype", "linear"));
		GPFrameText.transform.localScale = new Vector3(.8f, .8f, .8f);
		GPMultiText.transform.localScale = new Vector3(.8f, .8f, .8f);
		GPSpinBar.transform.localScale = GPSpinBar.transform.localScale.SetAxis("z", 0f);;
		GPMultiText.Text = "1x";
		GPSpinFactor = 0f;
		
		GPSpinTotal = 0f;
		IntroMgr.StopAllCams();
		
		StopBallRollingSound();
		
		SpinMeterParticleBar.emit = false;
		SpinMeterParticleBar2.emit = false;
		PlayerReachedBar1 = false;
		PlayerReachedBar2 = false;
		HidePins = false;
		camTimeComplete = -1f;
		ScoreCardGPText.transform.localScale = new Vector3(1f, 1f, 1f);
		StopSpecSound("Gutter_SND");
		// A split keeps its reward on screen for 3 more seconds before it is hidden.
		if(IsSplit) {
			Invoke("HideSplitText", 3f);
		} else {
			HideRewardText();
		}
		GPSpinFactor = 0f;

		Time.timeScale = DefaultTimeScale;
		
		if(ScoreCardLastText) {
			ScoreCardLastText.transform.localScale = Vector3.one;
		}
		
		if(CheckPlayerGameOver()) {
			setState("GameOver");	
			return;
		}
		
		UpdateDisplayCard(true);
		
		//remove ability to people bypass throw ability
		SpinBase.transform.localPosition = SpinBase.transform.localPosition.SetAxis("y", 65f);
		Message("ClearRecording");
		Message("PinsResetPlayer");
		setState("ResetPlayer");
		
		EnableSmoothFollowLocked();
	}
	
	/// <summary>
	/// Moves to the next player in turn order, wrapping from the last back to index 0; with 3
	/// players, index 2 goes to 0. The "CurrentPlayer" preference is updated to that slot's user
	/// id. A single-player game returns early and leaves PrevPlayer unchanged.
	/// </summary>
	public void SwitchPlayer() {
		if(PlayerData.Length == 1) {
			return;
		}
		
		PrevPlayer = CurrentPlayer;
		if(CurrentPlayer < (PlayerData.Length-1)) {
			CurrentPlayer++;
			int cpid = PlayerPrefs.GetInt("Player"+ (CurrentPlayer + 1) + "On");
			PlayerPrefs.SetInt("CurrentPlayer", cpid);
			
			PinDisplay.CurrentName = PlayerData[CurrentPlayer].PlayerName;
		} else {
			CurrentPlayer = 0;
			int cpid = PlayerPrefs.GetInt("Player" + (CurrentPlayer + 1) + "On");
			PlayerPrefs.SetInt("CurrentPlayer", cpid);
			
			PinDisplay.CurrentName = PlayerData[CurrentPlayer].PlayerName;
		}
			
			
		Debug.Log("Switching to player " + (CurrentPlayer + 1));
	}
	
	//send a message to target and all its children
	public void Message(string func) {
		// BroadcastMessage also reaches components on this object, so a message can call methods
		// of this class.
		gameObject.BroadcastMessage(func, SendMessageOptions.DontRequireReceiver);
	}
	
	public void ballSelect() {
		setState("BallSelect");
	}
	
	//statemachine usability hooks
	public void setState(string s) {
		if(curState == s)
			return;
		
		Debug.Log ("Go to state: " + s + " from " + curState);
		
		prevState = curState;
		curState = s;
		
		BroadcastMessage(curState,SendMessageOptions.DontRequireReceiver);
	}
	
	public string getState() {
		return curState;
	}
	
	public string getPrevState() {
		return prevState;
	}
	
	/// <summary>
	/// Music is started whatever the MUSIC setting is; Init has already set music volume to 0 when
	/// it is off.
	/// </summary>
	public void PlayMusic() {
		GameObject[] soundobjs = GameObject.FindGameObjectsWithTag("Music");
		foreach(GameObject o in soundobjs) {
			o.BroadcastMessage("PlaySound", "Music", SendMessageOptions.DontRequireReceiver);
		}
		gameObject.BroadcastMessage("PlaySound", "Music", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Sound effects are broadcast only when the SOUND setting is above 0.
	/// </summary>
	public void playSound(string snd) {
		if(PlayerPrefs.GetInt("SOUND") > 0) {
			gameObject.BroadcastMessage("PlaySound", snd, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void playRandomSound(string snd) {
		if(PlayerPrefs.GetInt("SOUND") > 0) {
			gameObject.BroadcastMessage("PlayRandomSound", snd, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void StopAllSounds() {
		gameObject.BroadcastMessage("StopSound", string.Empty, SendMessageOptions.DontRequireReceiver);
	}
	
	public void StopSpecSound(string snd) {
		gameObject.BroadcastMessage("StopSound", snd, SendMessageOptions.DontRequireReceiver);
	}
	
	public void StopBallRollingSound() {
		Rolling_SND.StopSound("Rolling_SND");
	}
	
	public void StopCrowdRollingSound() {
		gameObject.BroadcastMessage("StopSound", "Crowd_Rolling", SendMessageOptions.DontRequireReceiver);
	}
	
	public void playStrike() {
		PlayReward("Strike");
	}
				
	public void playTurkey() {
		PlayReward("Turkey");
	}
		
	public void playSpare() {
		PlayReward("Spare");
	}
	
	public void HideRewardText() {
		if(CurrentReward) {
			CurrentReward.SetActiveRecursively(false);
		}
	}
	
	public void HideSplitText() {
		if(CurrentReward) {
			CurrentReward.SetActiveRecursively(false);
		}
	}
	
	public void playGutterball() {
		gameObject.BroadcastMessage("Play", "Gutterball", SendMessageOptions.DontRequireReceiver);
	}
	
	public void changeCubemaps() {
		if(SphereMap) {
			gameObject.BroadcastMessage("changeTexture", SphereMap, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void playCrowdSound() {
		gameObject.BroadcastMessage("PlayRandomSound", "CrowdTrigger_SND", SendMessageOptions.DontRequireReceiver);
	}
	
	public void playCheerSound() {
		gameObject.BroadcastMessage("PlayRandomSound", "Cheer_SND", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Starts the settle check in FixedUpdate for the ball just thrown.
	/// </summary>
	public void determineScore() {
		detectPinsOnUpdate = true;
		timeComplete = Time.time;
	}
	
	/// <summary>
	/// Records when the camera landed on the pins, for the 15-second fallback scoring in
	/// FixedUpdate.
	/// </summary>
	public void CamReachedEnd() {
		//We are going to start the determineScore function early if the camera has just landed on the goal
		camTimeComplete = Time.time;
	}
	
	public void Throw() {
		OpenMeter();
	}
	
	//function to check if the game is over
	public bool CheckPlayerGameOver() {
		Debug.Log("Check Player GameOver");
		if(IsGameOver) return true;
		
		for(int i = 0; i < PlayerData.Length; i++) {
			if(PlayerData[i].IsPlayerGameOver() == false) {
				IsGameOver = false;
				return false;
			}
		}
		
		IsGameOver = true;
		return IsGameOver;
	}
	
	/// <summary>
	/// Entry handler for the "FrameOver" state, an open frame in frames 1-9. The commentary message
	/// depends on the pin count: 0 Miss, 1 One, 2-5 Few, 6 or more Most. Golden pins are credited
	/// and the card is redrawn before IncFrame advances the frame. It returns true only when the
	/// frame moved, and only then is the next player selected.
	/// </summary>
	public void FrameOver() {
		Debug.Log("Frame over");
		
		detectPinsOnUpdate = false;
		
		//play sounds
		if(LastPinKnockdownCount == 0) {
			Message("Miss");
		} else if(LastPinKnockdownCount == 1) {
			Message("One");
		} else if(LastPinKnockdownCount >= 6) {
			Message("Most");
		} else if(LastPinKnockdownCount > 1 && LastPinKnockdownCount < 6) {
			Message("Few");
		}
		PlayerBall.BroadcastMessage("TurnOffParticles", SendMessageOptions.DontRequireReceiver);
		ScoreSpinGP("FrameOver");
		UpdateDisplayCard(false);
		
		if(PlayerData[CurrentPlayer].IncFrame()) {
			SwitchPlayer();
		}
		
		BallController bc = PlayerController.BallCtrl;
		TransformRecord tr = bc.GetComponent<TransformRecord>();
		bc.IgnoreCollider = true;
		ReplayFrames = 5;
		if(tr) {
			// Replay length is one tenth of the recording position, so 240 recorded steps give 24;
			// without a recorder it stays 5.
			ReplayFrames = Mathf.FloorToInt(tr.GetCurrentRecordingPosition() * .1f);
		}
		
		Debug.Log("Replay Frames = " + ReplayFrames);
		
		DisableSmoothFollowLocked();
		Message("ResetCameraSettings");
		
		setState("Replay");
		
		Time.timeScale = 1f;
		// Replays run at normal speed and only when the thrower has replays turned on. The score
		// card follows after ReplayFrames × 0.25 seconds, so 24 gives 6 seconds.
		if(PlayerPrefs.GetInt("REPLAY_" + PlayerData[PrevPlayer].ID) > 0 && !PlayerController.EvilRobot) {
			Replay1();
			Invoke("ScoreCardTransition", ReplayFrames * .25f);
		} else {
			ScoreCardTransition();
		}
	}
	
	/// <summary>
	/// The one-second delay lets the last strike animation play before the replay starts.
	/// </summary>
	public void StrikeReplay() {
		//Provides time to have the last STRIKE arrow go up
		Invoke("StrikeReplayHelper", 1f);
	}
	
	private void StrikeReplayHelper() {
		BallController bc = PlayerController.BallCtrl;
		TransformRecord tr = bc.GetComponent<TransformRecord>();
		bc.IgnoreCollider = true;
		
		ReplayFrames = 5;
		if(tr) {
			ReplayFrames = Mathf.FloorToInt(tr.GetCurrentRecordingPosition() * .1f);
		}
		
		Debug.Log("Replay Frames = " + ReplayFrames);
		

		DisableSmoothFollowLocked();
		Message("ResetCameraSettings");
		
		//start strike replay
		setState("Replay");
		
		if(PlayerPrefs.GetInt("REPLAY_" + PlayerData[PrevPlayer].ID) > 0 && !PlayerController.EvilRobot) {
			Time.timeScale = 1f;
			Replay1();
			// Strikes get a second camera angle: with ReplayFrames 24, the second replay starts at
			// 6 s and the score card at 12 s.
			Invoke("Replay2", ReplayFrames * .25f);
			Invoke("ScoreCardTransition", ReplayFrames * .5f);
		} else {
			ScoreCardTransition();
		}
	}
	
	/// <summary>
	/// Marks where in the ball's recording the replays for this throw begin.
	/// </summary>
	public void SetCurrentRecordingPos() {
		TransformRecord tr = Player.BowlingBall.GetComponent<TransformRecord>();
		if(tr) {
			StartReplayFrame = tr.GetCurrentRecordingPosition();
		}
	}
	
	public void SpareReplay() {
		Invoke("SpareReplayHelper", 1f);
	}
	
	public void SpareReplayHelper() {
		BallController bc = PlayerController.BallCtrl;
		TransformRecord tr = bc.GetComponent<TransformRecord>();
		bc.IgnoreCollider = true;
		
		ReplayFrames = 5;
		if(tr) {
			ReplayFrames = Mathf.FloorToInt(tr.GetCurrentRecordingPosition() * .1f);
		}
		
		Debug.Log("Replay Frames = " + ReplayFrames);
		
		DisableSmoothFollowLocked();
		Message("ResetCameraSettings");
		
		setState("Replay");
		
		if(PlayerPrefs.GetInt("REPLAY_" + PlayerData[PrevPlayer].ID) > 0 && !PlayerController.EvilRobot) {
			Time.timeScale = 1f;
			Replay1();
			Invoke("ScoreCardTransition", ReplayFrames * .25f);
		} else {
			ScoreCardTransition();
		}
	}
	
	/// <summary>
	/// Entry handler for "Strike". SetScore has already raised StrikeStreak, so 2 plays the double
	/// line and 3 the turkey; 1 and anything above 3 use the plain strike line. The strike is also
	/// added to the user's saved strike total, and a strike with an active power-up earns that
	/// power-up's achievement.
	/// </summary>
	public void Strike() {
		Debug.Log("Strike");
		
		detectPinsOnUpdate = false;
		
		HidePins = true;
		
		AchievementMgr.StrikeAchievement(PlayerData[CurrentPlayer].StrikeStreak);
		
		int CurPlay = PlayerPrefs.GetInt("CurrentPlayer");
		int CurStrikeTotal = PlayerPrefs.GetInt("User_" + CurPlay + "stStrikesTotal");
		PlayerPrefs.SetInt("User_" + CurPlay + "stStrikesTotal", CurStrikeTotal + 1);
		
		PlayerBall.BroadcastMessage("TurnOffParticles", SendMessageOptions.DontRequireReceiver);
		
		PlayerPrefs.SetInt("StrikeTotal", 0);
		
		PlayerData[CurrentPlayer].NumStrikes++;
		
		if(PlayerData[CurrentPlayer].StrikeStreak == 2) {
			Message("Double");
			playStrike();
		} else if(PlayerData[CurrentPlayer].StrikeStreak == 3) {
			Message("Turkey");
			playTurkey();
		} else {
			Message("StrikeAudio");
			playStrike();
		}
		
		playCheerSound();
		
		string cpu = PlayerPrefs.GetString("CurrentPowerUp");
		if(cpu == "PowerUpBomb") {
			AchievementMgr.AwardAchievement("pow_bomb1", 100f);
		} else if(cpu == "PowerUpSplit") {
			AchievementMgr.AwardAchievement("pow_splits1", 100f);
		} else if(cpu == "PowerUpSteer") {
			AchievementMgr.AwardAchievement("pow_steer1", 100f);
		}
		
		ScoreSpinGP("Strike");
		UpdateDisplayCard(false);
		
		
		if(PlayerData[CurrentPlayer].IncFrame()) {
			SwitchPlayer();
		}
		
		StrikeReplay();
		
	}
	
	/// <summary>
	/// SPLIT and SPLIT710 do the same work: they show a split reward and raise the global and
	/// per-user split counts.
	/// </summary>
	public void SPLIT() {
		IsSplit = true;
		PlayReward("Split");
		
		int stSplitT = PlayerPrefs.GetInt("stSplitTotal") + 1;
		PlayerPrefs.SetInt("stSplitTotal", stSplitT);
		
		int CurPlay = PlayerPrefs.GetInt("CurrentPlayer");
		int CurSplitTotal = PlayerPrefs.GetInt("User_" + CurPlay + "stSplitTotal");
		PlayerPrefs.SetInt("User_" + CurPlay + "stSplitTotal", CurSplitTotal + 1);
	}
	
	public void SPLIT710() {
		IsSplit = true;
		PlayReward("Split");
		
		int stSplitT = PlayerPrefs.GetInt("stSplitTotal") + 1;
		PlayerPrefs.SetInt("stSplitTotal", stSplitT);
		
		int CurPlay = PlayerPrefs.GetInt("CurrentPlayer");
		int CurSplitTotal = PlayerPrefs.GetInt("User_" + CurPlay + "stSplitTotal");
		PlayerPrefs.SetInt("User_" + CurPlay + "stSplitTotal", CurSplitTotal + 1);
	}
	
	/// <summary>
	/// Entry handler for "Spare". If the first ball left a split, the spare counts as a split
	/// pickup and awards the split achievement for SplitName; otherwise the normal spare line
	/// plays.
	/// </summary>
	public void Spare() {
		Debug.Log("Spare");
		
		detectPinsOnUpdate = false;
		
		HidePins = true;
		
		AchievementMgr.SpareAchievement();

		PlayerData[CurrentPlayer].NumSpares++;
		
		int CurPlay = PlayerPrefs.GetInt("CurrentPlayer");
		int CurSpareTotal = PlayerPrefs.GetInt("User_" + CurPlay + "stSparesTotal");
		PlayerPrefs.SetInt("User_" + CurPlay + "stSparesTotal", CurSpareTotal + 1);

		playSpare();
		PlayerBall.BroadcastMessage("TurnOffParticles", SendMessageOptions.DontRequireReceiver);
		
		if(IsSplit) {
			Message("SPLITPICKUP");
			AchievementMgr.SplitAchievement(SplitName);
			int stSplitP = PlayerPrefs.GetInt("stSplitPicksTotal") + 1;
			PlayerPrefs.SetInt("stSplitPicksTotal", stSplitP);
			int stUserSplitP = PlayerPrefs.GetInt("User_" + CurPlay + "stSplitPicksTotal");
			PlayerPrefs.SetInt("User_" + CurPlay + "stSplitPicksTotal", stUserSplitP + 1);
		} else {
			Message("SpareAudio");
		}
		
		playCheerSound();
		
		ScoreSpinGP("Spare");
		UpdateDisplayCard(false);

		if(PlayerData[CurrentPlayer].IncFrame()) {
			SwitchPlayer();
		}
			
		SpareReplay();
	}
	
	/// <summary>
	/// Shows the split name, then fades it out after 3 seconds and disables its renderer when the
	/// fade ends.
	/// </summary>
	public void FadeInSplitText() {
		SplitType.renderer.enabled = true;
		iTween.FadeTo(SplitType.gameObject, iTween.Hash("alpha", 1, "time", .5f, "easetype", "linear"));
		Invoke("FadeOutText", 3f);
	}
	
	public void FadeOutText() {
		iTween.FadeTo(SplitType.gameObject, iTween.Hash("alpha", 0, "time", 1f, "easetype", "linear", "oncomplete", "DisableText", "oncompletetarget", gameObject));
	}
	
	public void DisableText() {
		SplitType.renderer.enabled = false;
	}
	
	/// <summary>
	/// Entry handler for "Continue", used whenever a ball does not end a frame under the frame
	/// rules. Splits are checked only on the first ball of a frame; SetScore has already raised
	/// BaseCurrentSet to 1 by then. A plain "Split" result still plays the reward but does not fade
	/// in the name text.
	/// </summary>
	public void Continue() {
		Debug.Log("Continue");
		
		string s = string.Empty;
		if(PlayerData[CurrentPlayer].BaseCurrentSet == 1) {
			s = PinSetup.CheckForSplits();
		}
		if(s != string.Empty) {
			if(s == "7-10 Split") {
				Message("SPLIT710");
				SplitType.Text = "7-10 Split";
			} else {
				Message("SPLIT");
				SplitType.Text = s;
			}
			
			if(s != "Split") {
				FadeInSplitText();	
			}
		} else if(LastPinKnockdownCount == 0) {
			Message("Miss");
		} else if(LastPinKnockdownCount == 1) {
			Message("One");
		} else if(LastPinKnockdownCount >= 6) {
			Message("Most");
		} else if(LastPinKnockdownCount > 1 && LastPinKnockdownCount < 6) {
			Message("Few");
		}
		
		// In the tenth frame every ball that is not a strike or spare returns "Continue", even the
		// last one, so the end of a player's game is detected here. With 5 then 3 in the tenth,
		// the second ball ends that player's game and goes straight to the score card.
		if(PlayerData[CurrentPlayer].IsPlayerGameOver()) {
			ScoreSpinGP("FrameOver");
			UpdateDisplayCard(false);
			SwitchPlayer();
			ScoreCardTransition();
		} else {
			ScoreSpinGP("Continue");
			Invoke("ResetPlayerHelper", 1f);
		}
	}
	
	/// <summary>
	/// Turns the tutorial prompt off for later games before starting the intro.
	/// </summary>
	public void SkipTut() {
		PlayerPrefs.SetInt("TUTORIAL", 0);
		Time.timeScale = DefaultTimeScale;
		IntroTransition();
		PlayMusic();
		setState("Intro");
	}
	
	public void ShowTut() {
		Time.timeScale = DefaultTimeScale;
		IntroTransition();
		PlayMusic();
		setState("Intro");
	}
	
	public void TutDialog() {
		PanelMgr.BringInImmediate("Confirm_Tutorial");
	}
	
	/// <summary>
	/// The intro camera calls ResetPlayerHelper when it ends, so the first throw is prepared
	/// through the player-reset path.
	/// </summary>
	public void IntroTransition() {
		IntroMgr.SetCurrentCamera(-1f, gameObject, "ResetPlayerHelper");
		PanelMgr.Dismiss();
	}
	
	public void EndGame() {
		Invoke("EndGameHelper", 1f);
	}
	
	//Start end game
	private void EndGameHelper() {
		EndgameMgr.SetCurrentCamera(-1f, null, null);
	}
	
	public void DisableSmoothFollowLocked() {
		SmoothFollowLocked sfl = Camera.main.GetComponent<SmoothFollowLocked>();
		if(sfl) {
			sfl.enabled = false;
		}
	}
	
	public void EnableSmoothFollowLocked() {
		SmoothFollowLocked sfl = Camera.main.GetComponent<SmoothFollowLocked>();
		if(sfl) {
			sfl.enabled = true;
		}
	}
	
	//Start Replay from camera 1
	public void Replay1() {
		Message("Replay");
		PanelMgr.BringInImmediate("Replay_Panel");
		PlayerBall.BroadcastMessage("ResetParticles", SendMessageOptions.DontRequireReceiver);
		gameObject.BroadcastMessage("ReplayRecordingFromIndex", StartReplayFrame, SendMessageOptions.DontRequireReceiver);
		
		Replay1Mgr.SetCurrentCamera(ReplayFrames, null, null);
	}
	
	//Start Replay from camera 2
	public void Replay2() {
		Message("Replay");
		PlayerBall.BroadcastMessage("ResetParticles", SendMessageOptions.DontRequireReceiver);
		gameObject.BroadcastMessage("ReplayRecordingFromIndex", StartReplayFrame, SendMessageOptions.DontRequireReceiver);
		
		Replay2Mgr.SetCurrentCamera(ReplayFrames, null, null);
	}
		
	/// <summary>
	/// Common end of every throw's replay. It hides the pins that should not show on the score
	/// card, cancels camera following and shows the score panel. It then hands control to the
	/// transition camera, whose completion calls ResetFrameHelper.
	/// </summary>
	public void ScoreCardTransition() {
		Debug.Log("Transition, Display ScoreCard");
		
		if(HidePins) {
			PinSetup.hideAllPins();
		} else {
			PinSetup.hideOffPins();
		}
		
		Message("ClearRecording");
		Message("ResetCameraSettings");
		
		DisableSmoothFollowLocked();
		TransitionMgr.StopAllCams();
		setState("ScoreCard");
		detectPinsOnUpdate = false;
		Time.timeScale = DefaultTimeScale;
		
		TransitionMgr.SetCurrentCamera(-1f, gameObject, "ResetFrameHelper");
		
		//Show score card
		PanelMgr.BringIn("Score_Panel");
		
		//Display GoldPin Score Card
		ShowScoreCardGoldenPins();
	}
	
	/// <summary>
	/// Enters "ScoreCardShow"; a tap in FixedUpdate brings the left panel and meter back.
	/// </summary>
	public void BringInScoreCard() {
		Debug.Log("BringInScoreCard");
		
		setState("ScoreCardShow");
		
		MoveMeterOut();
		
		PanelMgr.BringIn("Score_Panel");
	}
	
	/// <summary>
	/// Runs right after SetScore, before the state handler: three open frames in a row, ten or more
	/// strike/spare frames in a row, or a first ball that knocks no pins from one of the named
	/// splits (unless the ball was a gutterball).
	/// </summary>
	public void CheckForAchievements() {
		if(PlayerData[CurrentPlayer].OpenFrameStreak == 3) {
			AchievementMgr.AwardAchievement("miss_3", 100f);
		}
		
		if(PlayerData[CurrentPlayer].NonOpenFrameStreak >= 10) {
			AchievementMgr.AwardAchievement("game_clean", 100f);
		}
		
		if(LastGPinKnockdownCount == 0 && IsSplit) {
			if(SplitName == "2-10 Split" || SplitName == "3-10 Split" || SplitName == "7-10 Split" || SplitName == "4-10 Split" || SplitName == "6-7 Split") {
				if(getState() != "Gutterball") {
					AchievementMgr.AwardAchievement("miss_1", 100f);
				}
			}
		}
	}
	
	public void LowerSpinBar() {
		SpinMeterParticleBar.emit = false;
		SpinMeterParticleBar2.emit = false;
	}
	
	/// <summary>
	/// Lets the meter spin once more by the current factor and eases it to a stop.
	/// </summary>
	public void StopSpinFactor() {
		SpinMeterParticleBar.emit = false;
		SpinMeter.transform.Rotate(0,0, 500 * GPSpinFactor * Time.deltaTime * SpinMeter.transform.localScale.x);
		iTween.RotateTo(SpinMeter, iTween.Hash("z", 1000 * GPSpinFactor * Time.deltaTime * SpinMeter.transform.localScale.x, "time", 1, "easetype", "spring"));
	}
	
	public void ScaleLeft() {
		SpinMeter.transform.localScale = SpinMeter.transform.localScale.SetAxis("x", -1);
	}
	
	public void ScaleRight() {
		SpinMeter.transform.localScale = SpinMeter.transform.localScale.SetAxis("x", 1);
	}
	
	/// <summary>
	/// Adds spin for this step, scaled by GPSpinFactor and clamped to 0..3000, then redraws the
	/// meter. The first spark bar fires whenever the whole-number total changes above 1, and the
	/// second while the total is between 1 and 3000. For example, 1400 plus 50 at factor 2 reaches
	/// 1500 (50%), which triggers the one-time 2x pop; reaching 3000 triggers 3x.
	/// </summary>
	public void UpdateSpinFactor(float SpinAdd) {
		
		int oldGPSpin = Mathf.FloorToInt(GPSpinTotal);
		GPSpinTotal += SpinAdd * GPSpinFactor;
		GPSpinTotal = Mathf.Clamp(GPSpinTotal, 0f, 3000f);
		
		float percent = GPSpinTotal / 3000f;
		int GPSpin = Mathf.FloorToInt(GPSpinTotal);
		
		//Force Empty when Strikethru
		if(GPSpinTotal == 0f) {
			GPSpinBar.transform.localScale = GPSpinBar.transform.localScale.SetAxis("z", 0f);
			return;
		}
		
		SpinMeter.transform.Rotate(0, 0, 500 * GPSpinFactor * Time.deltaTime * SpinMeter.transform.localScale.x);
		if(oldGPSpin != GPSpin && GPSpin > 1 ) {
			SpinMeterParticleBar.emit = true;
		} else {
			SpinMeterParticleBar.emit = false;
		}
		
		if(GPSpinTotal > 1f && GPSpinTotal < 3000f) {
			SpinMeterParticleBar2.emit = true;
		} else {
			SpinMeterParticleBar2.emit = false;
		}
		
		if(PlayerReachedBar1 == false && percent >= .5f) {
			PlayerReachedBar1 = true;
			Invoke("PopMeterx2", .25f);
			Instantiate(SpinMeterParticle, GPMultiText.transform.position + new Vector3(-5f, 5f,0), transform.rotation);
		}
		
		if(PlayerReachedBar2 == false && percent >= 1f) {
			PlayerReachedBar2 = true;
			Invoke("PopMeterx3", .25f);
			Instantiate(SpinMeterParticle, GPMultiText.transform.position, transform.rotation);
		}
		
		//Change Color
		GPSpinBar.renderer.material.color = Color.Lerp(SpinMeterStartColor, SpinMeterEndColor, percent);
		// The bar grows along negative z, so a full meter has z = -1, and its colour blends from
		// start to end colour with the same percentage.
		GPSpinBar.transform.localScale = GPSpinBar.transform.localScale.SetAxis("z", percent * -1);
	}
	
	public void PopMeterx2() {
		GPMultiText.Text = "2x";
		gameObject.BroadcastMessage("PlaySound", "SpinMeter1_SND", SendMessageOptions.DontRequireReceiver);
		iTween.PunchScale(GPMultiText.gameObject, iTween.Hash("amount", new Vector3(2f, 2f, 2f), "time", 1.25f));
	}
	
	public void PopMeterx3() {
		GPMultiText.Text = "3x";
		gameObject.BroadcastMessage("PlaySound", "SpinMeter2_SND", SendMessageOptions.DontRequireReceiver);
		iTween.PunchScale(GPMultiText.gameObject, iTween.Hash("amount", new Vector3(2f, 2f, 2f), "time", 1.25f));
	}
	
	/// <summary>
	/// Entry handler for "GameOver". It fills the end screen with the top-ranked player's stats and
	/// shows that player's last ball as a spinning display model on the UI layer. The ball's
	/// gameplay controller is removed and gravity is turned off, so the model stays put. Fireworks,
	/// the end camera, the pre-game-over panel and the end cards follow.
	/// </summary>
	public void GameOver() {
		Debug.Log("GameOver");
		
		//find winner
		int[] rankings = BringInRank();
		int win = rankings[0];
		
		PlayerCard pc = PlayerData[win];
		int score = pc.GetCurrentScore();
		
		//Update Gamestats for end game screen
		EndGameScore.Text = "Score: " + score;
		EndGameGPins.Text = "GP: " + pc.GoldenPins;
		EndGameStrikes.Text= "Strikes: " + pc.NumStrikes;
		EndGameSpares.Text = "Spares: " + pc.NumSpares;
		EndGameName.Text = pc.PlayerName + string.Empty;
		
		string BallType =  PlayerPrefs.GetString("User_" + pc.ID + "stLastBall");
		// The model is loaded from "BowlingBalls/" plus the ball name saved for that user.
		GameObject TempBall = Instantiate(Resources.Load("BowlingBalls/" + BallType)) as GameObject;
		TempBall.transform.parent = DisplayBallParent.transform;
		TempBall.transform.localPosition = new Vector3();
		TempBall.transform.localScale = new Vector3(200f, 200f, 200f);
		TempBall.rigidbody.useGravity = false;
		TempBall.rigidbody.isKinematic = false;
		Destroy(TempBall.GetComponent<BallController>());
		TempBall.name = BallType;
		
		TempBall.layer = LayerMask.NameToLayer("UI");
		
		TempBall.BroadcastMessage("InitCustomBall", SendMessageOptions.DontRequireReceiver);
		TempBall.BroadcastMessage("MatchLayer", SendMessageOptions.DontRequireReceiver);
		TempBall.BroadcastMessage("DisableMeshScaling", SendMessageOptions.DontRequireReceiver);
		TempBall.BroadcastMessage("ScaleParticles", 6.5f, SendMessageOptions.DontRequireReceiver);
		TempBall.BroadcastMessage("Play","idle",SendMessageOptions.DontRequireReceiver);
			
		ChangeCubemap cc = TempBall.GetComponent<ChangeCubemap>();
		if(cc) {
			GameObject lso = GameObject.Find("LevelSettings");
			if(lso) {
				LevelSettings ls = lso.GetComponent<LevelSettings>();
				cc.changeTexture(ls.SphereMap);
			} else if(SphereMap) {
				cc.changeTexture(SphereMap);
			}
		}			
		
		
		StartFireworks();
				
		MoveMeterOut();
		
		EndGame();
		
		PanelMgr.BringIn("PreGameOver_Panel");
		GameOverScoreCards();
		ShowBannerAd();
	}
	
	/// <summary>
	/// Two fireworks are spawned below the view, the second after a random 0.1-1 second delay;
	/// StopFireworks deactivates both.
	/// </summary>
	public void StartFireworks() {
		Firework1 = Instantiate(Resources.Load("Prefabs/Firework_01"), new Vector3(100, -200, 670), new Quaternion(-1,0,0,0)) as GameObject;
				
		Firework1.transform.Rotate(Vector3.right, 90f);
		
		Invoke("StartFireworks2", UnityEngine.Random.Range(0.1f, 1f));
	}
	
	public void StartFireworks2() {
		Firework2 = Instantiate(Resources.Load("Prefabs/Firework_03"), new Vector3(-100, -200, 670), new Quaternion(-1,0,0,0)) as GameObject;
				
		Firework2.transform.Rotate(Vector3.right, 90f);
	}
	
	public void StopFireworks() {
		if(Firework1) {
			Firework1.active = false;
		}

		if(Firework2) {
			Firework2.active = false;
		}
	}
	
	/// <summary>
	/// A banner ad is shown only when the "gameFree" flag is 1.
	/// </summary>
	public void ShowBannerAd() {
		//only show ad when app is free
		if(PlayerPrefs.GetInt("gameFree") == 1) {
			Debug.Log("Creating iAd now... ");
			AdBinding.createAdBanner(true);
		} else {
			Debug.Log("Full Game, no iAds");
		}
	}
	
	//GameOver
	public void FinalGameOver() {
		Debug.Log("FinalGameOver");
		
		AchievementMgr.CheckAchievementsEarned();
		
		//find winner
		int[] rankings = BringInRank();
		
		int id = 0, stGamesP = 0, stHS = 0, score = 0;
		//game stats
		string LevelSelect = PlayerPrefs.GetString("SelectedLevel");
		PlayerPrefs.SetString("ScoreHighlightsLevel", LevelSelect);
		LocalHighScoreRef.SetCurrentTable(LevelSelect);
		string highlightsA = string.Empty;
		string highlightsD = string.Empty;
		
		//Submit to all user high scores
		for(int i = 0; i < PlayerCount; i++) {
			int rank = rankings[i];
			id = PlayerData[rank].ID;
			
			//Add Tally of Games Played for each User
			stGamesP = PlayerPrefs.GetInt("User_" + id + "stTotalGamesPlayed") + 1;
			PlayerPrefs.SetInt("User_" + id + "stTotalGamesPlayed", stGamesP);
			
			//Update HighScore
			stHS = PlayerPrefs.GetInt("User_" + id + "stHighScore");
			score = PlayerData[rank].GetCurrentScore();
			if(score > stHS) {
				PlayerPrefs.SetInt("User_" + id + "stHighScore", score);
			}
			
			//Update gold pin high for each user
			stHS = PlayerPrefs.GetInt("User_" + id + "stGPHigh");
			if(PlayerData[rank].GoldenPins > stHS) {
				PlayerPrefs.SetInt("User_" + id + "stGPHigh", PlayerData[rank].GoldenPins);
			}
			
			//Update ScoreTotal: Grabs Total score then adds latest score
			stHS = PlayerPrefs.GetInt("User_" + id + "stScoreTotal");
			PlayerPrefs.SetInt("User_" + id + "stScoreTotal", stHS + score);
			
			//submit gold pins earned for each user
			stHS = PlayerPrefs.GetInt("User_" + id + "skPinsEarned");
			PlayerPrefs.SetInt("User_" + id + "skPinsEarned", stHS + PlayerData[rank].GoldenPins);
			
			//Set the shared Name and ScoreAverage Variables
			PlayerPrefs.SetInt("User_" + id + "stScoreAverage", PlayerPrefs.GetInt("User_" + id + "stScoreTotal") / stGamesP);
			PlayerPrefs.SetInt("User_" + id + "stGPAverage", PlayerPrefs.GetInt("User_" + id + "skPinsEarned") / stGamesP);
			
			
			int aPlace = LocalHighScoreRef.SubmitScore(PlayerData[rank].PlayerName, score, LevelSelect + "A");
			int dPlace = LocalHighScoreRef.SubmitScore(PlayerData[rank].PlayerName, score, LevelSelect + "D");
			
			highlightsA = highlightsA + aPlace + ",";
			highlightsD = highlightsD + dPlace + ",";
			PlayerPrefs.SetString("ScoreHighlightsA", highlightsA);
			PlayerPrefs.SetString("ScoreHighlightsD", highlightsD);
		}
		
		StopFireworks();

		BringInOtherCards();
		
		
		PanelMgr.BringIn("GameOver_Panel");
		Debug.Log("Destroy iAd...");
		AdBinding.destroyAdBanner();
	}
	
	public IEnumerator AskForReview() {
		yield return 0;
	}
	
	/// <summary>
	/// Snaps every end card back to x = 0 after the achievements view.
	/// </summary>
	public void GoBackToEndGameScreen() {
		AchievementMgr.StopPanelMovement();
		for(int i = 0; i < PlayerCount; i++) {
			GameObject EndCard = EndScoreCards[i];
			EndCard.transform.localPosition = EndCard.transform.localPosition.SetAxis("x", 0);
		}
	}
	
	/// <summary>
	/// For frame-ending states the throw's golden pins are multiplied by floor(spin / 1500 + 1): 1x
	/// below 1500, 2x from 1500, 3x at 3000. The result is added to the current player's total.
	/// Multiplied strikes and spares earn spin achievements. Every call, including "Continue", adds
	/// the unrounded factor to the user's saved spin total and closes the meter.
	/// </summary>
	public void ScoreSpinGP(string framestate) {
		Debug.Log ("ScoreSpinGP " + framestate + " " + LastPinKnockdownCount);
		if(framestate == "Strike" || framestate == "Spare" || framestate == "FrameOver") {
			//Update spinemeter
			int factor = Mathf.FloorToInt(GPSpinTotal / 1500f + 1f);
			LastGPinKnockdownCount = LastGPinKnockdownCount * factor;
			PlayerData[CurrentPlayer].GoldenPins += LastGPinKnockdownCount;
			GPFrameText.Text = LastGPinKnockdownCount + string.Empty;
			iTween.PunchScale(GPFrameText.gameObject, iTween.Hash("amount", new Vector3(factor, factor, factor), "time", 1.25f));
			
			//Award Spin Achievements
			if(factor == 3 && framestate == "Strike") {
				AchievementMgr.AwardAchievement("spin_x_3", 100f);
			} else if(factor == 2 && framestate == "Strike") {
				AchievementMgr.AwardAchievement("spin_x_2", 100f);
			} else if(factor == 3 && framestate == "Spare") {
				AchievementMgr.AwardAchievement("spin_spare_3X", 100f);
			} else if(factor == 2 && framestate == "Spare") {
				AchievementMgr.AwardAchievement("spin_spare_2X", 100f);
			}
		}
		
		float spinTotal = GPSpinTotal / 1500f + 1f;
		int curPlayer = PlayerPrefs.GetInt("CurrentPlayer");
		float usrSpinTotal = PlayerPrefs.GetFloat("User_" + curPlayer + "stSpinTotal");
		PlayerPrefs.SetFloat("User_" + curPlayer + "stSpinTotal", usrSpinTotal + spinTotal);
		
		
		CloseMeter();
	}
	
	/// <summary>
	/// Raises the displayed frame count when a quick check finds more golden pins; it never lowers
	/// it. The current text must parse as an integer.
	/// </summary>
	public void DoFastScoreGP() {
		int FrameTotal = int.Parse(GPFrameText.Text);
		int GPTotal = PinSetup.QuickGPCheck();
		
		if(GPTotal > FrameTotal) {
			GPFrameText.Text = GPTotal + string.Empty;
			iTween.PunchScale(GPFrameText.gameObject, iTween.Hash("amount", new Vector3(1.1f, 1.1f,1.1f), "time", 1.25f));
		}
	}
	
	/// <summary>
	/// Turns the knocked-down golden pins into this throw's reward: ×10 for a strike, ×5 for a
	/// spare, ×1 otherwise. Three golden pins on a strike give 30, which ScoreSpinGP may double to
	/// 60. The frame counter pops only when the value changes.
	/// </summary>
	public void ScoreGoldenPins(string framestate) {
		Debug.Log ("ScoreGoldenPins " + framestate  + " " + LastPinKnockdownCount);
		int multiplier = 1;
		
		if(framestate == "Strike") {
			multiplier *= 10;
		} else if(framestate == "Spare") {
			multiplier *= 5;
		}
		Debug.Log("Frame Multiplier " +multiplier);
		LastGPinKnockdownCount = PinSetup.GoldPinsKnockedDown() * multiplier;
		if(GPFrameText.Text != LastGPinKnockdownCount + string.Empty) {
			GPFrameText.Text = LastGPinKnockdownCount + string.Empty;
			iTween.PunchScale(GPFrameText.gameObject, iTween.Hash("amount", new Vector3(2f, 2f,2f), "time", 1.25f));
		}
		Debug.Log("ScoreGoldenPins " + PinSetup.GoldPinsKnockedDown() + " Bonus " + LastGPinKnockdownCount + " NewTotal: " + PlayerData[CurrentPlayer].GoldenPins);
	}

	
	//Main Gameplay Loop
	void FixedUpdate() {
		if(wasFullScreen != Screen.fullScreen) {
			wasFullScreen = Screen.fullScreen;
			gameObject.BroadcastMessage("PositionOnScreen");
		}
		
		if((getState() == "GameOver") || (getState() == "Menu")) {
			DisplayBallParent.transform.Rotate(0f, Time.deltaTime * 7f, 0f);
			return;
		}
		
		if(getState() == "Replay" || getState() == "ScoreCard") {
			if(Input.GetMouseButton(0) || PlayerController.EvilRobot) {
				Debug.Log("Quick Reset");
				
				// CancelInvoke drops every pending delayed call on this component, such as a
				// scheduled Replay2 or ScoreCardTransition, so skipping cannot run them later.
				CancelInvoke();
				
				Message("ResetCameraSettings");
				if(CheckPlayerGameOver() == false && getState() == "Replay") {
					Message("PinsResetFrame");
				}
				ResetFrameHelper();
			}
		}
		
		if(getState() == "ScoreCardShow") {
			if(Input.GetMouseButton(0) || PlayerController.EvilRobot) {
				Debug.Log("Remove Scorecard");
				CancelInvoke();
				PanelMgr.BringIn("Left_Panel");
				MoveMeterIn();
			}
		}
		
		if(getState() == "Intro") {
			if(Input.GetMouseButton(0) || PlayerController.EvilRobot) {
				Debug.Log("Quick Reset");
				
				CancelInvoke();
				
				Message("ResetCameraSettings");
				ResetPlayerHelper();
			}
		}
		
		
		if(IsGameOver) {
			return;
		}
		
		// Between throws there is nothing to score.
		if(getState() == "ResetFrame" || getState() == "ResetPlayer" || getState() == "Ready" || getState() == "Continue") return;
		
		//Score early once the camera has waited long enough on the pins
		if(camTimeComplete < (Time.time - 15) && camTimeComplete != -1f && !detectPinsOnUpdate) {
			LastGPinKnockdownCount = PinSetup.pinsKnockedDown();
			LastPinKnockdownCount = LastGPinKnockdownCount;
			string pscore = PlayerData[CurrentPlayer].SetScore(LastGPinKnockdownCount);
			CheckForAchievements();
			ScoreGoldenPins(pscore);
			setState(pscore);
			camTimeComplete = -1f;
			StopBallRollingSound();
		}
		
		if(!detectPinsOnUpdate) {
			return;
		}
		
	
		// Scores when every pin is asleep at least 2 seconds after determineScore, or after 15
		// seconds even if pins still move. The -1 checks stop an unset time from qualifying.
		if((PinSetup.AllPinsAsleep() && (timeComplete < (Time.time - 2)) && timeComplete != -1f) || (timeComplete < (Time.time - 15) && timeComplete != -1f)) {
			
			LastGPinKnockdownCount = PinSetup.pinsKnockedDown();
			// Nine pins on the first ball of a frame earns the "miss_2" achievement.
			if(LastGPinKnockdownCount == 9 && PlayerData[CurrentPlayer].BaseCurrentSet == 0) {
				AchievementMgr.AwardAchievement("miss_2", 100f);
			}
			LastPinKnockdownCount = LastGPinKnockdownCount;
			camTimeComplete = -1f;
			
			string pscore = PlayerData[CurrentPlayer].SetScore(LastGPinKnockdownCount);
			CheckForAchievements();
			ScoreGoldenPins(pscore);
			// Entering the returned state runs Strike, Spare, FrameOver or Continue through the
			// broadcast.
			setState(pscore);
			StopBallRollingSound();
			
			detectPinsOnUpdate = false;
		} 
    }
	
	/// <summary>
	/// The plate's z scale follows how far the meter base is below its closed height of 65. At the
	/// open position of -265 the scale is -(65 + 265) = -330, and when closed it is 0.
	/// </summary>
	private void LateUpdate() {
		if(!SpinBase) {
			return;
		}
		
		if(SpinBase.transform.localPosition.y == 65f) {
			SpinPlate.transform.localScale = SpinPlate.transform.localScale.SetAxis("z", 0);
		} else {
			SpinPlate.transform.localScale = SpinPlate.transform.localScale.SetAxis("z", (65f - SpinBase.transform.localPosition.y)*-1);
		}
	}
	
	/// <summary>
	/// Instantly hides and closes the meter and parks its panel at y = -185; MoveMeterOut does the
	/// same with animation.
	/// </summary>
	public void MoveMeterOutImmediate() {
		Color t = SpinMeter.renderer.material.color;
		t.a = 0f;
		SpinMeter.renderer.material.color = t;
		SpinBase.transform.localPosition = SpinBase.transform.localPosition.SetAxis("y", 65f);
		SpinPanel.transform.localPosition = SpinPanel.transform.localPosition.SetAxis("y",-185f);
	}
	
	public void MoveMeterOut() {
		CloseMeter();
		iTween.MoveTo(SpinPanel, iTween.Hash("islocal", true, "y", -185, "time", .5f, "easetype", "spring"));
	}
	
	public void MoveMeterIn() {
		iTween.MoveTo(SpinPanel, iTween.Hash("islocal", true, "y", -285, "time", 1, "easetype", "spring"));
	}
	
	/// <summary>
	/// Closing fades the meter, moves its base to y = 65 and stops the spark bars half a second
	/// later. OpenMeter moves the base to y = -265.
	/// </summary>
	public void CloseMeter() {
		Invoke("LowerSpinBar", .5f);
		iTween.FadeTo(SpinMeter, iTween.Hash("alpha", 0, "time", .25f, "easetype", "linear"));
		iTween.MoveTo(SpinBase, iTween.Hash("islocal", true, "y", 65, "time", .5f, "easetype", "spring"));
	}
	
	public void OpenMeter() {
		iTween.FadeTo(SpinMeter, iTween.Hash("alpha", 1, "time", .25f, "easetype", "linear"));
		iTween.MoveTo(SpinBase, iTween.Hash("islocal", true, "y", -265, "time", 1, "easetype", "spring"));
	}
	
	/// <summary>
	/// The dialog and dimmer tweens ignore time scale, so they still animate when a menu has frozen
	/// time.
	/// </summary>
	public void StartSocialEntry() {
		CheckSocialLogIns();
		
		Time.timeScale = DefaultTimeScale;
		SocialDialog.transform.localPosition = new Vector3(0f, -400f, SocialDialog.transform.localPosition.z);
		SocialTextColor();
		SocialDetailTextColor();
		UserBkg.collider.enabled = true;
		OutputText.Text = string.Empty;
		OutputDetailText.Text = string.Empty;
		
		//bring in social box
		iTween.MoveTo(SocialDialog, iTween.Hash("y", 0, "time", .5f, "easetype", "spring", "ignoretimescale", true));
		iTween.FadeTo(UserBkg, iTween.Hash("alpha", .75f, "time", .5f, "easetype", "linear", "ignoretimescale", true));
	}
	
	public void HideSocialEntry() {
		UserBkg.collider.enabled = false;
		OutputText.Text = string.Empty;
		OutputDetailText.Text = string.Empty;
		
		iTween.MoveTo(SocialDialog, iTween.Hash("y", -400, "time", .5f, "easetype", "linear", "ignoretimescale", true));
		iTween.FadeTo(UserBkg, iTween.Hash("alpha", 0f, "time", .5f, "easetype", "linear", "ignoretimescale", true));
	}
	
	public void SubmitScoreToTwitter() {
		Debug.Log("Submit to twitter ");
		SocialFadeDetailTextOut();
		SocialTextColor();
		OutputText.Text = "Submitting to Twitter...";
		Invoke("TwitterHelper", .1f);
	}
	
	/// <summary>
	/// Builds the share text and posts it; T_Post or T_Postfailed report the outcome.
	/// </summary>
	public void TwitterHelper() {
		UpdateOutput();
		Twitter.instance.postMessage(Output, T_Post, T_Postfailed);
	}
	
	/// <summary>
	/// Share text always describes the top-ranked player, uses the theme name stored under
	/// "&lt;level&gt;Name" and words one golden pin in the singular.
	/// </summary>
	public void UpdateOutput() {
		int[] rankings = BringInRank();
		int score = PlayerData[rankings[0]].GetCurrentScore();
		int goldenPins = PlayerData[rankings[0]].GoldenPins;
		
		string SelectedLevel = PlayerPrefs.GetString("SelectedLevel");
		string ThemeName = PlayerPrefs.GetString(SelectedLevel + "Name");
		if(score == 300) {
			Output = "Scored a perfect game (300) in " + ThemeName + " on Gutterball - Golden Pin Bowling! Collecting ";
		} else {
			Output = "Scored " + score + " in " + ThemeName + " on Gutterball - Golden Pin Bowling! Collecting ";
		}
		
		
		if(goldenPins == 1) {
			Output += "1 gold pin.";
		} else {
			Output += goldenPins + " gold pins.";
		}
	}
	
	/// <summary>
	/// Hides the dialog first; SocialEmail runs a second later, after the dialog has moved away.
	/// </summary>
	public void SubmitScoreToEmail() {
		
		Debug.Log("Submit to email ");
		OutputText.Text = string.Empty;
		OutputDetailText.Text = string.Empty;
		HideSocialEntry();
		Invoke("SocialEmail", 1);
	}
	
	public void SubmitScoreToFacebook() {
		Debug.Log("Submit to facebook ");
		SocialFadeDetailTextOut();
		SocialTextColor();
		OutputText.Text = "Submitting to Facebook...";
		Invoke("FacebookHelper", .1f);
	}
	
	/// <summary>
	/// A null error sends FB_PostUserID straight on to building and posting the message.
	/// </summary>
	public void FacebookHelper() {
		FB_PostUserID(null, null);
	}
	
	public void T_Post() {
		OutputText.Text = "Message Sent";
		SocialDetailTextColor();
		OutputDetailText.Text = Output;
		
		LocalyticsBinding.tagEvent ("Social_TwitterSent");
		Invoke("SocialFadeDetailTextOut", 5f);
		Invoke("SocialFadeTextOut", 5f);
	}
	
	public void FB_PostUserID(string error, System.Object _object) {
		Debug.Log("FB_PostMUserID");
		if( error != null ) return;
		
		UpdateOutput();
		Facebook.instance.postMessage(Output, FB_PostMessage);
	}
	
	public void FB_PostMessage(string error, System.Object _object) {
		Debug.Log("FB_PostMessage: " + error);
		if(error != null) {
			F_Postfailed(error);
		} else {
			OutputText.Text = "Message Sent";
			LocalyticsBinding.tagEvent ("Social_FacebookSent");
			SocialDetailTextColor();
			OutputDetailText.Text = Output;
		}
		 
		Invoke("SocialFadeDetailTextOut", 5f);
		Invoke("SocialFadeTextOut", 5f);
	}
	
	public void FB_PostScore(bool error) {
		Debug.Log("FB_PostScore: " + error);
		if(!error) {
			F_Postfailed("Unable to post score");
		} else {
			OutputText.Text = "Message Sent";
			OutputDetailText.Text = Output;
			LocalyticsBinding.tagEvent ("Social_FacebookSent");
		}
		SocialDetailTextColor();
		Invoke("SocialFadeDetailTextOut", 5f);
		Invoke("SocialFadeTextOut", 5f);
	}
	
	public void T_Postfailed(string error) {
		OutputText.Text = "Error";
		OutputDetailText.Text = error;
		SocialDetailTextColor();
		Invoke("SocialFadeDetailTextOut", 5f);
		Invoke("SocialFadeTextOut", 5f);
	}
	
	public void F_Postfailed(string error) {
		
		OutputText.Text = "Error";
		OutputDetailText.Text = error;
		SocialDetailTextColor();
		Invoke("SocialFadeDetailTextOut", 5f);
		Invoke("SocialFadeTextOut", 5f);
	}
	
	public void T_Login() {
		OutputText.Text = "Logged in to Twitter";
		LocalyticsBinding.tagEvent ("Social_TwitterLogin");
		Invoke("SocialFadeDetailTextOut", 5f);
		Invoke("SocialFadeTextOut", 5f);
	}
	
	public void F_Login() {
		OutputText.Text = "Logged in to  Facebook";
		LocalyticsBinding.tagEvent ("Social_FacebookLogin");
		Invoke("SocialFadeDetailTextOut", 5f);
		Invoke("SocialFadeTextOut", 5f);
	}
	
	public void T_LoginFailed(string error) {
		OutputText.Text = "Error";
		OutputDetailText.Text = error;
		SocialDetailTextColor();
		Invoke("SocialFadeDetailTextOut", 5f);
		Invoke("SocialFadeTextOut", 5f);
	}
	
	public void F_LoginFailed(string error) {
		OutputText.Text = "Error";
		OutputDetailText.Text = error;
		SocialDetailTextColor();
		Invoke("SocialFadeDetailTextOut", 5f);
		Invoke("SocialFadeTextOut", 5f);
	}
	
	public void CheckSocialLogIns() {
	}
	
	public void SocialDetailTextColor() {
		iTween.Stop(OutputDetailText.gameObject);
		OutputDetailText.gameObject.renderer.material.color = Color.gray;
	}
	
	public void SocialTextColor() {
		iTween.Stop(OutputText.gameObject);
		OutputText.gameObject.renderer.material.color = Color.gray;
	}
	
	public void SocialFadeDetailTextOut() {
		iTween.FadeTo(OutputDetailText.gameObject, 0, 1f);
	}
	
	public void SocialFadeTextOut() {
		iTween.FadeTo(OutputText.gameObject, 0, 1f);
	}
	
	public void SocialEmail() {
		
		UpdateOutput();
		string subject = "Gutterball - Golden Pin Bowling";
		string body = "<br><br>" + Output;
		
		string url = "http://www.bowlingstudio.example/";
		body = body + "<br><br>Here's the link to get it for your iPad, iPhone, or iPod touch!<br>" + url;
		LocalyticsBinding.tagEvent ("Social_EmailSent");
		Debug.Log("Tell A Friend Screenshot: " + subject);
	}
	
    /// <summary>
    /// A frame stores indexes into its card's Sets list rather than pin counts. Strikes and spares
    /// append the indexes of their bonus throws, so the frame total picks up the bonus as soon as
    /// those throws are added.
    /// </summary>
    public class Frame {
        public int PrevScore = 0;
        public int Score = 0;
        public string FrameState = string.Empty;
        public string FrameAward = string.Empty;
        public List<int> ScoreIndex;
        public List<SpriteText> CardFrame;
        public List<SpriteText> PersonalCardFrame;
        public PlayerCard PlayerCardObj;
        public bool LastFrame = false;
        
        public Frame(PlayerCard pc) {
			PlayerCardObj = pc;
			ScoreIndex = new List<int>();
			CardFrame = new List<SpriteText>();
		}
		
		/// <summary>
		/// Records the throw index and returns the frame's state after it.
		/// </summary>
		public string AddScoreSet(int iset) {
			ScoreIndex.Add(iset);
			return returnFrameState(iset);
		}
		
		public int GetScoreSet(int i) {
			return PlayerCardObj.Sets[ScoreIndex[i]];
		}
		
		/// <summary>
		/// Score is the previous frame's total plus every listed throw already in Sets. With
		/// PrevScore 30 and strike indexes [4, 5, 6] where Sets holds 10 and 3 at 4 and 5, Score is
		/// 43 until throw 6 exists.
		/// </summary>
		public void UpdateFrame() {
            Score = PrevScore;
			int i = 0;
            int j = 0;
            int sc = 0;
			for(i = 0; i < ScoreIndex.Count; i++) {
	            j = ScoreIndex[i];
				if(j < PlayerCardObj.Sets.Count) {
                    sc = PlayerCardObj.Sets[j];
					Score += sc;
				}
            }
		}
		
		/// <summary>
		/// Works out the frame's state after throw cset: "Continue", "Strike", "Spare" or
		/// "FrameOver". The tenth frame never returns "FrameOver".
		/// </summary>
		public string returnFrameState(int cset) {
            UpdateFrame();
			int sc0 = ScoreIndex[0];
			int sc1 = 0;

			FrameState = "Continue";
			if(LastFrame) {
				if(ScoreIndex.Count == 1) {
					if(PlayerCardObj.Sets[cset] == 10) {
						FrameState = "Strike";
						FrameAward = FrameState;
					}
				} else if(ScoreIndex.Count == 2) {
					sc1 = ScoreIndex[1];
					// A tenth-frame spare needs a first ball that was not a strike, so 10 then 0
					// is not a spare; a 10 on a later ball counts as a strike.
					if(PlayerCardObj.Sets[sc0] + PlayerCardObj.Sets[sc1] == 10 && GetScoreSet(0) != 10) {
						FrameState = "Spare";
						FrameAward = "Spare";
					} else if(PlayerCardObj.Sets[cset] == 10) {
						FrameState = "Strike";
					}
				} else if(ScoreIndex.Count == 3 && (PlayerCardObj.Sets[cset] == 10)) {
					FrameState = "Strike";
				}
			} else {
				if(ScoreIndex.Count == 2) {
					if(PlayerCardObj.Sets[ScoreIndex[1]] > 0) {
						sc1 = PlayerCardObj.Sets[ScoreIndex[1]];
					}
					// In frames 1-9 a second ball that completes 10 is a spare and gains the next
					// throw as bonus; anything less ends the frame open.
					if(PlayerCardObj.Sets[sc0] + sc1 == 10) {
						FrameState = "Spare";
						ScoreIndex.Add(cset + 1);
					} else {
						FrameState = "FrameOver";
					}
				} else if(ScoreIndex.Count == 1 && PlayerCardObj.Sets[sc0] == 10) {
					FrameState = "Strike";
					ScoreIndex.Add(cset + 1);
					ScoreIndex.Add(cset + 2);
				}
			}
			
			// FrameAward keeps the first strike or spare of frames 1-9; in the tenth frame it is
			// set only by the checks above. IsPlayerGameOver reads it to allow the third
			// tenth-frame ball.
			if(!LastFrame && FrameAward == string.Empty) {
				if(FrameState == "Strike" || FrameState == "Spare") {
					FrameAward = FrameState;
				}
			}
			
			return FrameState;
		}
	}
	
	/// <summary>
	/// Holds one player's game: ten frames, every throw in order, streaks and golden-pin totals.
	/// </summary>
	public class PlayerCard {
		public Frame[] FrameData;
		public int PlayerPos = 0;
		public string PlayerName = string.Empty;
		public int CurrentFrame = StartFrame;
		public int CurrentSet = 0;
		public int BaseCurrentSet = 0;
		public int StrikeStreak = 0;
		public int MissStreak = 0;
		public int OpenFrameStreak = 0;
		public int NonOpenFrameStreak = 0;
		public GameObject FinalScoreCard;
		public bool PlayerGameOver = false;
		public int GoldenPins = 0;
		public int PrevGoldenPins = 0;
		public int TipNum = 0;
		public int NumStrikes = 0;
		public int NumSpares = 0;
		public int ID;
		
		/// <summary>
		/// CurrentSet is the index of the next throw across the whole game, while BaseCurrentSet
		/// counts throws in the current frame and is reset by IncFrame.
		/// </summary>
		public List<int> Sets;
		
		public PlayerCard() {
			FrameData = new Frame[10];
			Sets = new List<int>();
			for(int i = 0; i < 10; i++) {
				FrameData[i] = new Frame(this);
				if(i == 9) {
					FrameData[i].LastFrame = true;
				}
			}
		}
		
		/// <summary>
		/// Chains each frame's PrevScore from the frame before and recomputes it in order, so
		/// totals are cumulative. Frames not yet bowled have no indexes and carry the last total
		/// forward.
		/// </summary>
		public void UpdateAllFrames() {
			UpdateCurrentFrameScore();
			for(int i = 0; i < 10; i++) {
				if(i > 0) {
					FrameData[i].PrevScore = FrameData[i - 1].Score;
				}
				FrameData[i].UpdateFrame();
            }
		}
		
		/// <summary>
		/// Because totals are cumulative, the current frame's score is the whole game score so far.
		/// </summary>
		public int GetCurrentScore() {
			UpdateAllFrames();
			return FrameData[CurrentFrame].Score;
		}
		
		//updates current score
		public void UpdateCurrentFrameScore() {
			if(CurrentFrame == 0)
				return;
				
			FrameData[CurrentFrame].PrevScore = FrameData[CurrentFrame-1].Score;
		}
		
		/// <summary>
		/// Appends the pin count, asks the current frame for its new state and updates the streaks.
		/// Open and non-open streaks change only on frame-ending states, and the strike streak
		/// resets on any frame-ending state other than a strike.
		/// </summary>
		public string SetScore(int iscore) {
			Sets.Add(iscore);
			
			string state = FrameData[CurrentFrame].AddScoreSet(CurrentSet);
			CurrentSet++;
			BaseCurrentSet++;

			if(state != "Continue") {
				if(state == "FrameOver") {
					OpenFrameStreak++;
				} else {
					OpenFrameStreak = 0;
				}
				
				if(state == "Strike" || state == "Spare") {
					NonOpenFrameStreak++;
				} else {
					NonOpenFrameStreak = 0;
				}
			}
			
			if(state == "Strike") {
				StrikeStreak++;
			} else if(state != "Continue") {
				StrikeStreak = 0;
			}
			
			// MissStreak counts consecutive zero-pin throws whatever the frame state.
			if(iscore == 0) {
				MissStreak++;
			} else {
				MissStreak = 0;
			}
            
            UpdateAllFrames();
			
			return state;
		}
		
		/// <summary>
		/// Frames 1-9 advance and return true; FrameOver, Strike and Spare use that true to switch
		/// player. On the tenth frame the index stays put and the result reports whether this
		/// player's game has ended.
		/// </summary>
		public bool IncFrame() {
			if(CurrentFrame < 9) {
				CurrentFrame++;
				BaseCurrentSet = 0;
				return true;
			} else if(FrameData[CurrentFrame].LastFrame) {
				return IsPlayerGameOver();
			}
			
			return false;
		}
		
		public bool LastFrame() {
			return FrameData[CurrentFrame].LastFrame;
		}
		
		//determines if the player has reached the end of his game
		public bool IsPlayerGameOver() {
			if(FrameData[CurrentFrame].LastFrame) {
				if(FrameData[CurrentFrame].FrameAward == "Strike" || FrameData[CurrentFrame].FrameAward == "Spare") {
					if(BaseCurrentSet == 3) {
						PlayerGameOver = true;
					}
				} else {
					if(BaseCurrentSet == 2) {
						PlayerGameOver = true;
					}
				}
				if(PlayerGameOver) {
					Debug.Log("Player " + PlayerName + " game over.");
				}
			}
			return PlayerGameOver;
		}
    }
}
