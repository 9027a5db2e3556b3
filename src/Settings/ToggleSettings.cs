/*
 * Keeps the settings menu's check boxes in step with values stored in PlayerPrefs, and flips those
 * values when a box is pressed. SetToggleMenu reads each stored key and sets the matching box.
 * Each Toggle method inverts one key, tags an analytics event and, for audio, applies the new
 * value to every live object carrying the matching tag. MUSIC, SOUND, COMM, VOICE and TUTORIAL are
 * shared by all players, while REPLAY_, FOLLOW_ and STEER_ keys end with the CurrentPlayer number.
 * In the free builds, steering stays off until UnlockSteering spends 5000 pins and sets
 * free_steering to 1.
 */
using UnityEngine;

public class ToggleSettings : MonoBehaviour
{
	public UIStateToggleBtn CheckBox_Commentary;
	public UIStateToggleBtn CheckBox_FollowMode;
	public UIStateToggleBtn CheckBox_Music;
	public UIStateToggleBtn CheckBox_Sound;
	public UIStateToggleBtn CheckBox_Tutorial;
	public UIStateToggleBtn CheckBox_Fullscreen;
	public UIStateToggleBtn CheckBox_Voice;
	public UIStateToggleBtn CheckBox_Replay;
	public UIStateToggleBtn CheckBox_Steering;
	public SpriteText NameEntrySteerText;
	public GameObject CheckBoxBackPlate;
	public GameObject SettingsGroup;
	public LevelController LevelControl;
	public GameObject UpgradeBtn;
	public UIPanelManager PanelMgr;
	public SpriteText GoldpinTotal;
	public Main_Menu MainMenu;
	
	public GameObject UnlockSteeringObject;
	
	public AudioClip sfx_unlock_ball;
	
	private void Awake()
	{
		//initialize steering text string
		if (NameEntrySteerText) {
			NameEntrySteerText.Text = "Mouse Steer";
		}
		
		// Applies the stored voice setting to every object tagged Voice at load, using the same
		// rule as ToggleVoice; any value above zero counts as on, so a missing key (read as 0)
		// mutes them.
		GameObject[] audioObjs = GameObject.FindGameObjectsWithTag("Voice");
		foreach (GameObject audioObj in audioObjs){
			if(PlayerPrefs.GetInt("VOICE") > 0){
				audioObj.audio.mute = false;
				audioObj.audio.volume = 1f;
			}else{
				audioObj.audio.mute = true;
				audioObj.audio.volume = 0f;
			}
		}	
	}
	
	/// <summary>
	/// Detaches both ad handlers from the static events; the handlers below only write to the log.
	/// </summary>
	void OnDisable(){
		GreystripeManager.failedToFetchAdEvent -= GreyStripeFailed;
		GreystripeManager.fetchedAdEvent -= GreyStripeAdLoaded;
	}
	
	public void GreyStripeFailed(string error){
		Debug.Log ("GreyStripe:Failed to fetch ad:" + error);
	}
	
	public void GreyStripeAdLoaded(){
		Debug.Log ("GreyStripe:Ad Loaded");
	}

	/// <summary>
	/// Refreshes the boxes from storage; the only key it writes is free_steering, created as 0 when
	/// absent. Only a stored 1 shows as checked, while 0, a missing key or any other number shows
	/// unchecked.
	/// </summary>
	public void SetToggleMenu(){
		if (LevelControl){
			LevelControl.HLBtn3();
		}
		
		if (PlayerPrefs.GetInt("MUSIC") == 1){
			CheckBox_Music.SetToggleState(1);
		}else{
			CheckBox_Music.SetToggleState(0);
		}

		if (PlayerPrefs.GetInt("SOUND") == 1){
			CheckBox_Sound.SetToggleState(1);
		}else{
			CheckBox_Sound.SetToggleState(0);
		}
		
		if (PlayerPrefs.GetInt("COMM") == 1){
			CheckBox_Commentary.SetToggleState(1);
		}else{
			CheckBox_Commentary.SetToggleState(0);
		}
		
		if (PlayerPrefs.GetInt("VOICE") == 1){
			CheckBox_Voice.SetToggleState(1);
		}else{
			CheckBox_Voice.SetToggleState(0);
		}

		if (PlayerPrefs.GetInt("TUTORIAL") == 1){
			CheckBox_Tutorial.SetToggleState(1);
		}else{
			CheckBox_Tutorial.SetToggleState(0);
		}
		
		// Fullscreen reflects the live screen flag rather than a stored key; the optional boxes
		// are null-checked before use.
		if (CheckBox_Fullscreen){
			if (Screen.fullScreen){
				CheckBox_Fullscreen.SetToggleState(1);
			}else{
				CheckBox_Fullscreen.SetToggleState(0);
			}
		}
		
		// Per-player boxes are refreshed only when CurrentPlayer is above zero; at 0 or with no
		// key they keep their previous state.
		int CP = PlayerPrefs.GetInt("CurrentPlayer");
		
		if (CP > 0){
			if (CheckBox_Replay){
				if (PlayerPrefs.GetInt("REPLAY_" + CP) == 1){
					CheckBox_Replay.SetToggleState(1);
				}else{
					CheckBox_Replay.SetToggleState(0);
				}
			}
			
			if (CheckBox_FollowMode){
				if (PlayerPrefs.GetInt("FOLLOW_" + CP) == 1){
					CheckBox_FollowMode.SetToggleState(1);
				}else{
					CheckBox_FollowMode.SetToggleState(0);
				}
			}
			
			if (CheckBox_Steering){
				// Free builds show STEER_<CP> only once free_steering equals 1, and hide the
				// unlock button at that point.
				if(PlayerPrefs.GetString("gameTag") == "_Free" || PlayerPrefs.GetString("gameTag") == "_HD_Free"){
				
					// Writes 0 the first time, so the key exists; reading it would give 0 either
					// way.
					if(!PlayerPrefs.HasKey("free_steering")){
						PlayerPrefs.SetFloat("free_steering", 0);
					}
					//unlocked steering
					if(UnlockSteeringObject && PlayerPrefs.GetFloat("free_steering") == 1){
						UnlockSteeringObject.SetActiveRecursively(false);
						
						if (PlayerPrefs.GetInt("STEER_" + CP) == 1){
							CheckBox_Steering.SetToggleState(1);
						}else{
							CheckBox_Steering.SetToggleState(0);
						}					
						
					}else{//locked steering, always swithc as off, default to string = 0, coorespoding to setting steering turned off.
						CheckBox_Steering.SetToggleState(0);
					}

				}else{
					
					//show toggle if unlock button not there (root object is disable), eg. for registered version.
					if(UnlockSteeringObject){
						UnlockSteeringObject.SetActiveRecursively(false);
					}
					if (PlayerPrefs.GetInt("STEER_" + CP) == 1){
						CheckBox_Steering.SetToggleState(1);
					}else{
						CheckBox_Steering.SetToggleState(0);
					}
				}
			}//end checkBoxSteering
		}//end player setting not default
		
		AdBinding.destroyAdBanner();//if Ad banner is shown, destory it, which will trigger failed to find Ad.
		Debug.Log("Destroy Ad Banner...");
		
	}

	/// <summary>
	/// The flip turns 1 into 0 and anything else into 1, so a missing key turns music on; music
	/// objects then play at 0.4 volume, or 0 when off.
	/// </summary>
	public void ToggleMusic(){
		if(PlayerPrefs.GetInt("MUSIC") == 1){
			LocalyticsBinding.tagEvent("Settings_MusicOff");
			PlayerPrefs.SetInt("MUSIC", 0);
		}else{
			LocalyticsBinding.tagEvent("Settings_MusicOn");
			PlayerPrefs.SetInt("MUSIC", 1);
		}
	
		GameObject[] audioObjs = GameObject.FindGameObjectsWithTag("Music");
		foreach (GameObject audioObj in audioObjs){
			if(PlayerPrefs.GetInt("MUSIC") > 0){
				audioObj.audio.volume = 0.4f;
			}else{
				audioObj.audio.volume = 0;
			}
		}
	}
	
	/// <summary>
	/// Sets mute and volume together, with the same rule Awake uses.
	/// </summary>
	public void ToggleVoice(){
		if(PlayerPrefs.GetInt("VOICE") == 1){
			LocalyticsBinding.tagEvent("Settings_VoiceOff");
			PlayerPrefs.SetInt("VOICE", 0);
		}else{
			LocalyticsBinding.tagEvent("Settings_VoiceOn");
			PlayerPrefs.SetInt("VOICE", 1);
		}
		
		GameObject[] audioObjs = GameObject.FindGameObjectsWithTag("Voice");
		foreach (GameObject audioObj in audioObjs){
			if(PlayerPrefs.GetInt("VOICE") > 0){
				audioObj.audio.mute = false;
				audioObj.audio.volume = 1f;
			}else{
				audioObj.audio.mute = true;
				audioObj.audio.volume = 0f;
			}
		}
	}

	public void ToggleTut(){
		if(PlayerPrefs.GetInt("TUTORIAL") == 1){
			LocalyticsBinding.tagEvent("Settings_TutorialOff");
			PlayerPrefs.SetInt("TUTORIAL", 0);
		}else{
			LocalyticsBinding.tagEvent("Settings_TutorialOn");
			PlayerPrefs.SetInt("TUTORIAL", 1);
		}
	}
	
	/// <summary>
	/// Not stored; SetToggleMenu reads the screen flag back the next time it runs.
	/// </summary>
	public void ToggleFullscreen(){
		Screen.fullScreen = !Screen.fullScreen;
	}

	/// <summary>
	/// Volume takes the stored int directly, so after the flip every Sound object ends up at 0 or
	/// at full volume 1.
	/// </summary>
	public void ToggleSound(){
		if(PlayerPrefs.GetInt("SOUND") == 1){
			LocalyticsBinding.tagEvent("Settings_SoundOff");
			PlayerPrefs.SetInt("SOUND", 0);
		}else{
			LocalyticsBinding.tagEvent("Settings_SoundOn");
			PlayerPrefs.SetInt("SOUND", 1);
		}
	
		GameObject[] audioObjs = GameObject.FindGameObjectsWithTag("Sound");
		foreach (GameObject audioObj in audioObjs){
			audioObj.audio.volume = PlayerPrefs.GetInt("SOUND");
		}
	}

	/// <summary>
	/// Same as ToggleSound, applied to objects tagged Commentators.
	/// </summary>
	public void ToggleCommentary(){
		if(PlayerPrefs.GetInt("COMM") == 1){
			LocalyticsBinding.tagEvent("Settings_CommentatorsOff");
			PlayerPrefs.SetInt("COMM", 0);
		}else{
			LocalyticsBinding.tagEvent("Settings_CommentatorsOn");
			PlayerPrefs.SetInt("COMM", 1);
		}
	
		GameObject[] audioObjs = GameObject.FindGameObjectsWithTag("Commentators");
		foreach (GameObject audioObj in audioObjs){
			audioObj.audio.volume = PlayerPrefs.GetInt("COMM");
		}
	}
	
	/// <summary>
	/// Per-player key, e.g. player 2 uses FOLLOW_2; unlike the other toggles, no analytics event is
	/// tagged.
	/// </summary>
	public void ToggleFollowMode(){
		Debug.Log("ToggleFollowMode");
		int CP = PlayerPrefs.GetInt("CurrentPlayer");
		
		if(PlayerPrefs.GetInt("FOLLOW_" + CP) == 1){
			PlayerPrefs.SetInt("FOLLOW_" + CP, 0);
		}else{
			PlayerPrefs.SetInt("FOLLOW_" + CP, 1);
		}
		
	}

	public void ToggleReplay(){
		Debug.Log("ToggleReplay");
		int CP = PlayerPrefs.GetInt("CurrentPlayer");
		
		if(PlayerPrefs.GetInt("REPLAY_" + CP) == 1){
			LocalyticsBinding.tagEvent("Settings_ReplayOff");
			PlayerPrefs.SetInt("REPLAY_" + CP, 0);
		}else{
			LocalyticsBinding.tagEvent("Settings_ReplayOn");
			PlayerPrefs.SetInt("REPLAY_" + CP, 1);
		}
	}

	/// <summary>
	/// In free builds with free_steering at 0, the box is forced back to unchecked and STEER_ is
	/// left untouched. Otherwise STEER_&lt;CP&gt; is flipped and, if MainMenu is set, focus goes
	/// back to name entry.
	/// </summary>
	public void ToggleSteering(){
		Debug.Log("ToggleSteering");
		if(PlayerPrefs.GetString("gameTag") == "_Free"|| PlayerPrefs.GetString("gameTag") == "_HD_Free"){
			
			//toggle check the steering must be unlocked first
			if(PlayerPrefs.GetFloat("free_steering") == 0){
				CheckBox_Steering.SetToggleState(0);
				return;
			}
		}
	
		int CP = PlayerPrefs.GetInt("CurrentPlayer");
		
		if(PlayerPrefs.GetInt("STEER_" + CP) == 1){
			LocalyticsBinding.tagEvent("Settings_TurnOffSteer");
			PlayerPrefs.SetInt("STEER_" + CP, 0);
		}else{
			LocalyticsBinding.tagEvent("Settings_TurnOnSteer");
			PlayerPrefs.SetInt("STEER_" + CP, 1);
		}
		
		if(MainMenu){
			MainMenu.GiveFocusBackToNameEntry();
		}
		Debug.Log("ToggleSteer " + PlayerPrefs.GetInt("STEER_" + CP));
	}
	
	/// <summary>
	/// Uses buy_URL_Mac when it is stored and non-empty, otherwise the default. A missing key reads
	/// as empty, so the default applies; the current panel is then closed with MoveBack.
	/// </summary>
	public void Upsell(){
		string url = "http://www.game-studio.example";//set default url
		string tempurl = string.Empty;
		
		tempurl = PlayerPrefs.GetString("buy_URL_Mac");//set actual URL if exist
		if(tempurl!=string.Empty){//exist
			url = tempurl;
		}
		
		Application.OpenURL(url);
		PanelMgr.MoveBack();
		Debug.Log("Opening URL: "+url);
		
	}
	
	/// <summary>
	/// Opens a fixed store page and tags an event; the panel is left as it is.
	/// </summary>
	public void UpsellQB(){
		string url = "http://itunes.apple.com/us/app/qbeez/idYOUR_APP_ID?mt=8";//set default url
		LocalyticsBinding.tagEvent("Settings_UpsellQB");
		Application.OpenURL(url);
	}
	
	public void UpsellWordUp(){
		string url = "http://itunes.apple.com/us/app/word-up/idYOUR_APP_ID?mt=8";
		LocalyticsBinding.tagEvent("Settings_UpsellWordUp");
		Application.OpenURL(url);
	}
	
	/// <summary>
	/// Shows the upgrade confirmation panel at once, without a transition.
	/// </summary>
	public void BringUpUpsellFromLevel(){
		PanelMgr.BringInImmediate("Confirm_Upgrade");
	}
	
	//return to steering setting
	public void CloseUpsell()
	{
		PanelMgr.MoveBack();
	
	}
	
	public void UnlockSteering(){
		// The balance is purchased plus earned minus spent, e.g. 3000 + 2500 − 400 = 5100, which
		// covers the 5000 price.
		int totalPins = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
		int unlockSteeringPrice = 5000;//set next unlock price
		
		if(totalPins >= unlockSteeringPrice){//if enough gp
			// The unlock is recorded as free_steering = 1, which SetToggleMenu and ToggleSteering
			// check. The payment is added to skPinsSpent, e.g. 400 → 5400, which leaves 100.
			PlayerPrefs.SetFloat("free_steering", 1);
			UnlockSteeringObject.SetActiveRecursively(false);			
			int thisSpent = PlayerPrefs.GetInt("skPinsSpent");
			PlayerPrefs.SetInt("skPinsSpent", unlockSteeringPrice+thisSpent);
			
			LocalyticsBinding.tagEvent("Settings_UnlockSteering");
			
			int newtotalPins = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
			// Inserts a comma before each group of three digits counted from the right: 12345 →
			// "12,345", 100 → "100".
			GoldpinTotal.Text = System.Text.RegularExpressions.Regex.Replace("" + newtotalPins, @"(\d)(?=(\d{3})+$)", "$1,");
		
			iTween.PunchScale(GoldpinTotal.gameObject, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0.5f), 
				                                   "time", 0.5f, "ignoretimescale", true));
			// The unlock sound plays only when the sound setting is on.
			if(PlayerPrefs.GetInt("SOUND") > 0){
				audio.PlayOneShot(sfx_unlock_ball);
			}
		}else{
			// Too few pins: shows the Confirm_NoGP panel and changes nothing stored.
			PanelMgr.BringInImmediate("Confirm_NoGP");
		}
	}
	
}
