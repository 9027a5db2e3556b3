/*
 * Runs a bowling-ball selection screen. At start it loads a text resource of ball records and
 * writes each record's fields into PlayerPrefs under the ball key plus the field name. It then
 * builds swipeable pages of icon grids, one page indicator per page, and one rotating display ball
 * loaded from Resources. The display ball's key is stored under "DisplayBall", and the select,
 * unlock and label methods read it back from there. The goldpin balance is computed as
 * skPinsPurchased plus skPinsEarned minus skPinsSpent, and unlocking adds the price to
 * skPinsSpent. SetPanel and ForcePanel depend on the pages, indicators and icon models that Init
 * creates first.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class BallSelection : MonoBehaviour 
{
	public LevelController LevelControl;
	public GameObject PageIndicatorRef;
	public GameObject BallIconRef;
	public Texture2D SphereMap;
	public GameObject FirstTimeCustom;
	public UIPanelManager PanelMgr;
	public GameObject BallPages;
	public GameObject ParentPanel;
	/// <summary>
	/// True while a drag that began in the page area is in progress; Update sets it on the first
	/// held frame and clears it once it snaps to a page.
	/// </summary>
	private bool isMouseDown;
	/// <summary>
	/// Time.time when the drag began; together with LastMousePosition it gives the swipe speed in
	/// pixels per second.
	/// </summary>
	private float MouseTimeInput;
	public GameObject BallLock;
	/// <summary>
	/// Used both as the name of the text data asset and as the folder prefix for ball prefabs, as
	/// in BallDataLocation + "/" + key.
	/// </summary>
	private string BallDataLocation="BowlingBalls";
    /// <summary>
    /// Raw text after the colon of each data line, at the same index as its key in BallKeys.
    /// </summary>
    private string[] BallData;
    /// <summary>
    /// Ball keys in file order; the index decides which page and grid cell the icon lands in.
    /// </summary>
    public string[] BallKeys;
	/// <summary>
	/// Number of pages, BallKeys.Length divided by 6 and rounded up in CreateBallPages.
	/// </summary>
	private int PageCount;
	
	public GameObject DisplayBallParent;
	public GameObject DisplayBall;
	public SpriteText BallCostText;
	public DynamicFontSizeSpriteText PlayerNameText;
	public SpriteText BallNameText;
	public SpriteText BallTypeText;
	/// <summary>
	/// Page index; BallPages is moved to x = -150 + PageSpacing * CurrentSelectedPage.
	/// </summary>
	public int CurrentSelectedPage;
	private float BallIconSpacing=90f;
	private float BallIconScale=100f;
	/// <summary>
	/// The same 800 separates page objects in CreateBallPages and sets the target x of BallPages
	/// for each page.
	/// </summary>
	private float PageSpacing=800f;
	private float LevelIndScale=0.5f;
	/// <summary>
	/// Gap between page indicators; CreateBallPages centres the row around zero.
	/// </summary>
	private float LevelIndSpacing=30f;
	private Vector2 LastMousePosition=new Vector2();
	public GameObject PrevButton;
	public GameObject NextButton;
	/// <summary>
	/// SetDisplayBall, SetPanel and ForcePanel index entries 0 to 4 of both star arrays, so each
	/// needs at least five entries.
	/// </summary>
	public UIStateToggleBtn[] SpeedStars;
	public UIStateToggleBtn[] SpinStars;
	/// <summary>
	/// Icon button passed into SetDisplayBall; UpdateSelectButtons toggles its child named key +
	/// "lock".
	/// </summary>
	private GameObject CurrentSelButton;
	public SpriteText GoldpinTotal;
	/// <summary>
	/// When false, Update returns at once, which stops both the display rotation and the swipe
	/// handling.
	/// </summary>
	public bool Rotate=true;
	public AudioClip sfx_unlock_ball;
	public AudioClip sfx_show_buy_gp;
	public GameObject CustomBtn;
	/// <summary>
	/// Filled in CreateBallIcons with every icon model that carries a CustomBall component;
	/// SetPanel and ForcePanel re-send the setup messages to these models.
	/// </summary>
	public System.Collections.Generic.List<GameObject> CustomBalls;
	
	public GameObject SelectBtn;
	public GameObject UnlockBtn;
	public GameObject ProShopHelpBtn;
	public LevelSettings settingGO;
	
	/// <summary>
	/// Icon model for each BallKeys index, or null where the key is empty; UpdateBallVisuals walks
	/// this array.
	/// </summary>
	private GameObject[] BallReferences;
	/// <summary>
	/// While true, newly created display balls start with their collider off and Update ignores
	/// swipes.
	/// </summary>
	public bool DialogIn=false;
	/// <summary>
	/// Set by the first ResetRotation1 call and cleared 0.5 s later; a second call inside that
	/// window resets the rotation.
	/// </summary>
	public bool FirstResetClick=false;
	
	void Start()
	{
		Init();
	}
	
	/// <summary>
	/// Replaces the display ball with the prefab named ballname, unless that ball is already shown
	/// and force is false; an empty name does nothing. The copy loses its BallController, gains
	/// RotateDrag and moves to the UI layer. It is parented at the origin of DisplayBallParent and
	/// scaled by 4.5. The stars are then filled from the key + "Speed" and key + "Spin" prefs,
	/// which must hold integer text or int.Parse throws.
	/// </summary>
	public void SetDisplayBall(string ballname,GameObject btn,bool force)
    {
    	if(ballname==string.Empty)
    		return;
    	if(DisplayBall)
    	{
    		if(DisplayBall.name!=ballname||force)
    		{
    			Destroy(DisplayBall);
    			DisplayBall=null;
    			// Freeing unused assets right after Destroy lets the previous ball's assets be
    			// released once nothing else refers to them.
    			Resources.UnloadUnusedAssets();
    		}
    		else
    			return;
    	}
    	
    	CurrentSelButton=btn;
    	// Stored before instantiation so that SelectBall and UpdateBallSelectionName read this
    	// same key.
    	PlayerPrefs.SetString("DisplayBall", ballname);
    	DisplayBall=Instantiate(Resources.Load(BallDataLocation+"/"+ballname)) as GameObject;
    	DisplayBall.rigidbody.useGravity=false;
    	DisplayBall.rigidbody.isKinematic=false;
    	DisplayBall.transform.Rotate(new Vector3(0,250,20));
    	DisplayBall.AddComponent<RotateDrag>();
    	Destroy(DisplayBall.GetComponent<BallController>());
    	// Instantiate names the copy with a "(Clone)" suffix. Renaming it to the key is what lets
    	// the name comparison above and the key + "Purchased" and key + "Cost" lookups elsewhere
    	// work.
    	DisplayBall.name=ballname;
    	
    	// CloseFirstTimeCustomDialog turns the collider back on when the dialog closes.
    	if(DialogIn)
    		DisplayBall.collider.enabled=false;
    	
    	DisplayBall.layer=LayerMask.NameToLayer("UI");
    	// The messages reach components on the ball and its children; DontRequireReceiver lets
    	// balls without these handlers pass silently.
    	DisplayBall.BroadcastMessage("InitCustomBall",SendMessageOptions.DontRequireReceiver);
    	DisplayBall.BroadcastMessage("DisableMeshScaling",SendMessageOptions.DontRequireReceiver);
    	DisplayBall.BroadcastMessage("ScaleParticles",4.5f,SendMessageOptions.DontRequireReceiver);
    	DisplayBall.BroadcastMessage("MatchLayer",SendMessageOptions.DontRequireReceiver);
    	DisplayBall.BroadcastMessage("Play","idle",SendMessageOptions.DontRequireReceiver);
    	
    	DisplayBall.transform.parent=DisplayBallParent.transform;
    	DisplayBall.transform.localPosition=new Vector3();
    	// Multiplies the prefab's own scale, so a prefab at scale 1 ends at 4.5, the same factor
    	// given to ScaleParticles above.
    	DisplayBall.transform.localScale=DisplayBall.transform.localScale * 4.5f;
    	
    	int speed=int.Parse(PlayerPrefs.GetString(ballname+"Speed"));
    	int spin=int.Parse(PlayerPrefs.GetString(ballname+"Spin"));
    	
    	// Star i gets state 0 when i is below the value and state 1 otherwise; a spin of 3 gives
    	// 0,0,0,1,1. Values of 5 or more set all five to 0, and values of 0 or less set all five
    	// to 1.
    	int i=0;
    	for(i=0;i<5;i++)
    	{
    		if(i<spin)
    			SpinStars[i].SetToggleState(0);
    		else
    			SpinStars[i].SetToggleState(1);
    	}
    	
    	for(i=0;i<5;i++)
    	{
    		if(i<speed)
    			SpeedStars[i].SetToggleState(0);
    		else
    			SpeedStars[i].SetToggleState(1);
    	}
    	
    	ChangeCubemap cubemap=DisplayBall.GetComponent<ChangeCubemap>();
    	if(cubemap)
    	{
    		// The LevelSettings object is looked up by name once and cached in settingGO for later
    		// calls.
    		if(settingGO==null)
			{
				GameObject settingsholder = GameObject.Find("LevelSettings");
				if(settingsholder)
					settingGO = settingsholder.GetComponent<LevelSettings>();
			}
			if(settingGO)
			{
				cubemap.changeTexture(settingGO.SphereMap);
			}
    	}
    	
    	UpdateBallVisuals();
    	UpdateSelectButtons();
    	UpdateBallSelection(ballname);
    }
    
    /// <summary>
    /// Releases unused assets and then forces a garbage collection.
    /// </summary>
    public void CleanUp()
    {
    	Resources.UnloadUnusedAssets();
    	System.GC.Collect();
    }
    
    /// <summary>
    /// Saves the shown ball as the current player's last ball under "User_" + player +
    /// "stLastBall"; SetPanel and ForcePanel read that key to choose which ball to display.
    /// </summary>
    public void SelectBall()
    {
    	string ballname=PlayerPrefs.GetString("DisplayBall");
    	var pl=PlayerPrefs.GetInt("CurrentPlayer");
    	Debug.Log("Select ball "+ballname);
    	PlayerPrefs.SetString("User_"+pl+"stLastBall",ballname);
		
		LocalyticsBinding.tagEvent("Ball_Select_"+ballname);
    }
    
    /// <summary>
    /// Refreshes the goldpin total. Depending on whether the key + "Purchased" pref exists, it then
    /// shows either the select button or the unlock button with its cost and lock overlays.
    /// DisplayBall must not be null.
    /// </summary>
    public void UpdateSelectButtons()
    {
    	string ballname=DisplayBall.name;
    	int GoldpinCount=PlayerPrefs.GetInt("skPinsPurchased")+PlayerPrefs.GetInt("skPinsEarned")-PlayerPrefs.GetInt("skPinsSpent");
    	SpriteText pinCount=GameObject.Find("GoldpinTotal_Text").GetComponent<SpriteText>();
		// The pattern inserts a comma after every digit that is followed by whole groups of three
		// digits up to the end, so 1234567 becomes "1,234,567".
		pinCount.Text=Regex.Replace(GoldpinCount+string.Empty,@"(\d)(?=(\d{3})+$)","$1,");
		
		// Hidden first; only the not-purchased branch shows it again.
		BallLock.active=false;
		
    	if(PlayerPrefs.HasKey(ballname+"Purchased"))
    	{
    		SelectBtn.SetActiveRecursively(true);
    		UnlockBtn.SetActiveRecursively(false);
    		BallCostText.gameObject.SetActiveRecursively(false);
    		BallCostText.Text=string.Empty;
    		
    		// SetDisplayBall calls that pass a null button leave CurrentSelButton null, so in that
    		// case the icon's lock overlay is not touched.
    		if(CurrentSelButton && CurrentSelButton.transform.Find(ballname+"lock"))
			{
				GameObject ballLock=CurrentSelButton.transform.Find(DisplayBall.name+"lock").gameObject;
				ballLock.renderer.enabled=false;
			}
    	}
    	else
    	{
    		SelectBtn.SetActiveRecursively(false);
    		UnlockBtn.SetActiveRecursively(true);
    		BallCostText.gameObject.SetActiveRecursively(true);
    		
    		if(CurrentSelButton && CurrentSelButton.transform.Find(ballname+"lock"))
			{
				GameObject ballLock=CurrentSelButton.transform.Find(DisplayBall.name+"lock").gameObject;
				ballLock.renderer.enabled=true;
			}
			
			BallLock.active=true;
    	}
    }
    
    /// <summary>
    /// Reads the price from the key + "Cost" pref, which must parse as an int. If the balance
    /// covers it, the price is added to skPinsSpent, the ball is marked purchased and the total is
    /// redrawn with a punch animation. Otherwise the "Confirm_NoGP" panel is brought in. For
    /// example, purchased 500, earned 300 and spent 100 give a balance of 700; a cost of 600
    /// unlocks the ball and spent becomes 700, leaving 100.
    /// </summary>
    public void Unlock()
    {
		int GoldpinCount=PlayerPrefs.GetInt("skPinsPurchased")+PlayerPrefs.GetInt("skPinsEarned")-PlayerPrefs.GetInt("skPinsSpent");
		
		string ballname=DisplayBall.name;
		string cost=PlayerPrefs.GetString(ballname+"Cost");
		int price=int.Parse(cost);
		
		if(GoldpinCount>= price )
		{
			Debug.Log("Unlock "+ballname+" "+cost);

			int ps=PlayerPrefs.GetInt("skPinsSpent");
			PlayerPrefs.SetInt("skPinsSpent",price+ps);
			
			// Ownership is tested with HasKey elsewhere, so the stored value itself is not read.
			PlayerPrefs.SetString(ballname+"Purchased","1");
			
			LocalyticsBinding.tagEvent("Ball_Purchased_"+ballname);

			// Runs after the Purchased key is written so the buttons switch to the select state.
			UpdateSelectButtons();
			SpriteText pinCount=GameObject.Find("GoldpinTotal_Text").GetComponent<SpriteText>();
			
			int newGoldpinCount=PlayerPrefs.GetInt("skPinsPurchased")+PlayerPrefs.GetInt("skPinsEarned")-PlayerPrefs.GetInt("skPinsSpent");
			pinCount.Text=Regex.Replace(newGoldpinCount+string.Empty,@"(\d)(?=(\d{3})+$)","$1,");
			iTween.PunchScale(pinCount.gameObject,iTween.Hash("amount",new Vector3(0.5f,0.5f,0.5f),"time",0.5f,"ignoretimescale",true));
			
			// Sounds play only when the SOUND pref is above zero; PlayKaching uses the same check.
			if(PlayerPrefs.GetInt("SOUND")>0)
				audio.PlayOneShot(sfx_unlock_ball);
			
			string type=PlayerPrefs.GetString(ballname+"Type");
			// A Custom-type ball that was just bought shows its customize button at once.
			if(CustomBtn && type=="Custom")
            {
           		 CustomBtn.SetActiveRecursively(true);
            }
		}
		else
		{
			UpdateSelectButtons();
			PanelMgr.BringInImmediate("Confirm_NoGP");
		}
    }
    
    public void PlayKaching()
    {
    	if(PlayerPrefs.GetInt("SOUND")>0)
			audio.PlayOneShot(sfx_show_buy_gp);
    }
    
    /// <summary>
    /// The order matters. ParseData fills BallKeys, which CreateBallPages uses to size and name the
    /// "Page_n" objects. CreateBallIcons finds those pages by name. CreateIndicators looks up the
    /// indicators CreateBallPages made. SetPanel then picks the display ball.
    /// </summary>
    public void Init()
	{
		// Replaces any PanelMgr assigned in the inspector with the manager on the parent object.
		PanelMgr=transform.parent.GetComponent<UIPanelManager>();
		BallLock.active=false;
		Debug.Log("Init Ball Selection");
		Debug.Log(BallDataLocation+" file loaded, parsing data now");
		
		// The text asset must exist at this path; otherwise the .text read below throws.
		TextAsset textAsset = Resources.Load(BallDataLocation) as TextAsset;
		
		ParseData(textAsset.text);
		CreateBallPages();
		CreateBallIcons();
		CreateIndicators();
		SetPanel();
		UpdateSelectedPageImmediate();
		UpdateCustomBallCost();
	}
	
	public void UpdateCustomBallCost()
	{
	}
	
	void OnApplicationQuit()
	{
		// Calls the static texture cleanup on CustomBall when the application quits.
		CustomBall.CleanUpTextures();
	}
	
	/// <summary>
	/// Undoes the dialog state set by BringInProShopInfo or ForcePanel: it clears DialogIn, resumes
	/// rotation and swipes, re-enables the display ball's collider and moves FirstTimeCustom back
	/// to x = -100000.
	/// </summary>
	public void CloseFirstTimeCustomDialog()
    {
    	DialogIn=false;
    	Rotate=true;
    	if(DisplayBall)
    	{
    		DisplayBall.collider.enabled=true;
    	}
    	if(FirstTimeCustom)
		{
			FirstTimeCustom.transform.localPosition=VectorExt.SetAxis(FirstTimeCustom.transform.localPosition,"x",-100000f);
		}
    }
    
    /// <summary>
    /// Stops rotation and swipe handling, disables the display ball's collider and moves
    /// FirstTimeCustom to x = 0. It does not set DialogIn, and FirstTimeCustom must be assigned.
    /// </summary>
    public void BringInProShopInfo()
	{
		Rotate=false;
		if(DisplayBall && DisplayBall.collider)
		{
			DisplayBall.collider.enabled=false;
		}
    	FirstTimeCustom.transform.localPosition=VectorExt.SetAxis(FirstTimeCustom.transform.localPosition,"x",0);
	}
    
	/// <summary>
	/// When the last breadcrumb is a panel other than "BallSelect_Panel", it only refreshes the
	/// buttons. Otherwise, if a current player exists, it loads that player's last ball and syncs
	/// the page, stars and cubemap. On the first visit, when the "wtfcustom1" key is absent, it
	/// shows FirstTimeCustom and jumps to page 6.
	/// </summary>
	public void SetPanel()
	{
		
		if(PanelMgr.breadcrumbs.Count>0)
		{
			// The last breadcrumb entry is taken as the panel now on screen.
			var curPan=PanelMgr.breadcrumbs[PanelMgr.breadcrumbs.Count-1] as UIPanel;
			Debug.Log(curPan.name);
			if(curPan.name!="BallSelect_Panel")
			{
				UpdateSelectButtons();
				return;
			}
		}
		
		// With no current player there is no last ball to show, so the method stops here.
		if(!PlayerPrefs.HasKey("CurrentPlayer"))
    		return;
    	
    	if(LevelControl)
    	{
    		LevelControl.HLBtn1();
    	}
    	
    	DialogIn=false;
		
		int currPlayer=PlayerPrefs.GetInt("CurrentPlayer");
    	string ballname=PlayerPrefs.GetString("User_"+currPlayer+"stLastBall");
			
		if(PlayerNameText)
    	{
    		PlayerNameText.Text=PlayerPrefs.GetString("User_"+currPlayer+"stName");
    	}
    	
    	// Written before InitSelection because UpdateBallSelectionName, which it calls, reads this
    	// pref and passes it to SetDisplayBall.
    	PlayerPrefs.SetString("DisplayBall", ballname);
    	
    	// On the first call after Init, DisplayBall is still null, so InitSelection returns early
    	// and the SetDisplayBall call below creates the first display ball.
    	InitSelection();
    	int i=0;
		UpdateSelectedPage();

		// With force false, a ball that InitSelection already loaded is kept rather than rebuilt.
		SetDisplayBall(ballname,null,false);
		UpdateBallSelection(ballname);
		
		// Unlike SetDisplayBall, this falls back to the SphereMap field when no "LevelSettings"
		// object exists.
		if(DisplayBall && DisplayBall.GetComponent<ChangeCubemap>())
    	{
    		
    		ChangeCubemap cubemap=DisplayBall.GetComponent<ChangeCubemap>();
    		if(cubemap)
    		{
    			
    			GameObject settingsholder = GameObject.Find("LevelSettings");
				if(settingsholder)
				{
					LevelSettings Settings=settingsholder.GetComponent<LevelSettings>();
    				cubemap.changeTexture(Settings.SphereMap);
				}
				else
				{
					if(SphereMap)
						cubemap.changeTexture(SphereMap);
				}
    		}
    		
    		int speed=int.Parse(PlayerPrefs.GetString(DisplayBall.name+"Speed"));
    		int spin=int.Parse(PlayerPrefs.GetString(DisplayBall.name+"Spin"));
    		
    		i=0;
			for(i=0;i<5;i++)
			{
    			if(i<spin)
    				SpinStars[i].SetToggleState(0);
    			else
    				SpinStars[i].SetToggleState(1);
			}
    		
    		i=0;
			for(i=0;i<5;i++)
			{
    			if(i<speed)
    				SpeedStars[i].SetToggleState(0);
    			else
    				SpeedStars[i].SetToggleState(1);
			}
    		
	    	if(FirstTimeCustom)
			{
				// The key is written right after the dialog is shown, so this branch runs only
				// once per prefs store.
				if(!PlayerPrefs.HasKey("wtfcustom1"))
				{
					BringInProShopInfo();
					PlayerPrefs.SetInt("wtfcustom1",1);
					CurrentSelectedPage=6;
					UpdateSelectedPageImmediate();
				}
				else
				{
					FirstTimeCustom.transform.localPosition=VectorExt.SetAxis(FirstTimeCustom.transform.localPosition,"x",-100000f);
				}
			}
    	}
    	
    	i=0;
    	// Custom icon models get the same setup messages as the display ball, but with particle
    	// scale 2 and the "icon" animation.
    	for(i=0;i<CustomBalls.Count;i++)
    	{
    		CustomBalls[i].BroadcastMessage("InitCustomBall",SendMessageOptions.DontRequireReceiver);
    		CustomBalls[i].BroadcastMessage("DisableMeshScaling",SendMessageOptions.DontRequireReceiver);
    		CustomBalls[i].BroadcastMessage("ScaleParticles",2f,SendMessageOptions.DontRequireReceiver);
    		CustomBalls[i].BroadcastMessage("MatchLayer",SendMessageOptions.DontRequireReceiver);
    		CustomBalls[i].BroadcastMessage("Play","icon",SendMessageOptions.DontRequireReceiver);
    	}
    	
    	UpdateBallVisuals();
	}
	
	/// <summary>
	/// Works like SetPanel with three differences. The first-time dialog is handled before any ball
	/// loads, with DialogIn set and the dialog moved in directly, leaving Rotate as it is. The
	/// "wtfcustom1" key is not written here. SetDisplayBall runs with force true, so the display
	/// ball is rebuilt even if it has not changed.
	/// </summary>
	public void ForcePanel()
	{
		if(PanelMgr.breadcrumbs.Count>0)
		{
			var curPan=PanelMgr.breadcrumbs[PanelMgr.breadcrumbs.Count-1] as UIPanel;
			Debug.Log(curPan.name);
			if(curPan.name!="BallSelect_Panel")
			{
				UpdateSelectButtons();
				return;
			}
		}
		
    	if(!PlayerPrefs.HasKey("CurrentPlayer"))
    		return;
    	
    	if(LevelControl)
    	{
    		LevelControl.HLBtn1();
    	}
    	
    	DialogIn=false;
		
    	if(FirstTimeCustom)
		{
			if(!PlayerPrefs.HasKey("wtfcustom1"))
			{
				// Set before SetDisplayBall below so the rebuilt ball's collider starts disabled.
				DialogIn=true;
				FirstTimeCustom.transform.localPosition=VectorExt.SetAxis(FirstTimeCustom.transform.localPosition,"x",0);
				CurrentSelectedPage=6;
				UpdateSelectedPageImmediate();
			}
			else
			{
				FirstTimeCustom.transform.localPosition=VectorExt.SetAxis(FirstTimeCustom.transform.localPosition,"x",-100000f);
			}
		}
		
		int currPlayer=PlayerPrefs.GetInt("CurrentPlayer");
    	string ballname=PlayerPrefs.GetString("User_"+currPlayer+"stLastBall");
			
		if(PlayerNameText)
    	{
    		PlayerNameText.Text=PlayerPrefs.GetString("User_"+currPlayer+"stName");
    	}
    	
    	PlayerPrefs.SetString("DisplayBall", ballname);
    	
    	InitSelection();
    	int i=0;
		UpdateSelectedPage();

		// force true destroys and recreates the ball even when the name matches, which reapplies
		// every setup step.
		SetDisplayBall(ballname,null,true);
		UpdateBallSelection(ballname);
		
		if(DisplayBall && DisplayBall.GetComponent<ChangeCubemap>())
    	{
    		
    		ChangeCubemap cubemap=DisplayBall.GetComponent<ChangeCubemap>();
    		if(cubemap)
    		{
    			
    			GameObject settingsholder = GameObject.Find("LevelSettings");
				if(settingsholder)
				{
					LevelSettings Settings=settingsholder.GetComponent<LevelSettings>();
    				cubemap.changeTexture(Settings.SphereMap);
				}
				else
				{
					if(SphereMap)
						cubemap.changeTexture(SphereMap);
				}
    		}
    		
    		int speed=int.Parse(PlayerPrefs.GetString(DisplayBall.name+"Speed"));
    		int spin=int.Parse(PlayerPrefs.GetString(DisplayBall.name+"Spin"));
    		
    		i=0;
			for(i=0;i<5;i++)
			{
    			if(i<spin)
    				SpinStars[i].SetToggleState(0);
    			else
    				SpinStars[i].SetToggleState(1);
			}
    		
    		i=0;
			for(i=0;i<5;i++)
			{
    			if(i<speed)
    				SpeedStars[i].SetToggleState(0);
    			else
    				SpeedStars[i].SetToggleState(1);
			}
    	}
    	
    	i=0;
    	for(i=0;i<CustomBalls.Count;i++)
    	{
    		CustomBalls[i].BroadcastMessage("InitCustomBall",SendMessageOptions.DontRequireReceiver);
    		CustomBalls[i].BroadcastMessage("DisableMeshScaling",SendMessageOptions.DontRequireReceiver);
    		CustomBalls[i].BroadcastMessage("ScaleParticles",2f,SendMessageOptions.DontRequireReceiver);
    		CustomBalls[i].BroadcastMessage("MatchLayer",SendMessageOptions.DontRequireReceiver);
    		CustomBalls[i].BroadcastMessage("Play","icon",SendMessageOptions.DontRequireReceiver);
    	}
    	
    	UpdateBallVisuals();
	}
	
	/// <summary>
	/// Runs only when a display ball exists and the current panel is "BallSelect_Panel" or no panel
	/// is current. It refreshes the indicators, the name and buttons (through
	/// UpdateBallSelectionName, which may replace DisplayBall), the page position, the prev and
	/// next buttons, the purchase buttons and the goldpin total.
	/// </summary>
	public void InitSelection()
	{
		if((PanelMgr.CurrentPanel && PanelMgr.CurrentPanel.name!="BallSelect_Panel")||DisplayBall==null)
			return;
		
		SetSelectedBallInd();
		UpdateBallSelectionName();
		// Snaps without a tween; for page 2, x = -150 + 800 * 2 = 1450.
		BallPages.transform.position=new Vector3(-150+PageSpacing*CurrentSelectedPage,-75f,BallPages.transform.position.z);
		
		if(CurrentSelectedPage==0)
			PrevButton.active=false;
		else
			PrevButton.active=true;
			
		// With a single page both this and the check above hide their buttons.
		if(CurrentSelectedPage==PageCount-1)
			NextButton.active=false;
		else
			NextButton.active=true;
		
		BallLock.active=false;
		
		// Reads DisplayBall.name after UpdateBallSelectionName, so it sees any ball that call just
		// loaded.
		if(PlayerPrefs.HasKey(DisplayBall.name+"Purchased"))
    	{
    		SelectBtn.SetActiveRecursively(true);
    		UnlockBtn.SetActiveRecursively(false);
    		BallCostText.gameObject.SetActiveRecursively(false);
    		BallCostText.Text=string.Empty;
    	}
    	else
    	{
    		// Unlike the purchased branch, only the root active flag of these buttons changes
    		// here, not their children.
    		SelectBtn.active=false;
    		UnlockBtn.active=true;
    		BallLock.active=true;
    		BallCostText.gameObject.SetActiveRecursively(true);
    	}
    	
    	int GoldpinCount=PlayerPrefs.GetInt("skPinsPurchased")+PlayerPrefs.GetInt("skPinsEarned")-PlayerPrefs.GetInt("skPinsSpent");
		GoldpinTotal.Text=Regex.Replace(GoldpinCount+string.Empty,@"(\d)(?=(\d{3})+$)","$1,");
	}
	
	/// <summary>
	/// For each page index, finds the child "Page_i" under "PageIndicators" (created in
	/// CreateBallPages), gives its IndSelectPage that index and appends its toggle button to the
	/// static IndSelectPage.PageInd list.
	/// </summary>
	public void CreateIndicators()
	{
		GameObject parent=GameObject.Find("PageIndicators");
		
		for(int i=0;i<PageCount;i++)
		{
			IndSelectPage ind=parent.transform.Find("Page_"+i).GetComponent<IndSelectPage>();
            ind.PageIndex=i;
            IndSelectPage.PageInd.Add(ind.GetComponent<UIStateToggleBtn>());
        }
	}
	
	public void CreateBallPages()
	{
		
		// Integer division and the fractional test round up: 13 keys give 2, then 13/6f - 2 = 0.17
		// > 0 gives 3; 12 keys stay at 2.
		PageCount=BallKeys.Length / 6;
		
		if((BallKeys.Length/6f)-PageCount>0)
		{
			PageCount=PageCount+1;
		}
		
		GameObject PageInd=GameObject.Find("PageIndicators");
		
		// Restores the page from the name saved by UpdateSelectedPage and
		// UpdateSelectedPageImmediate, matched against each "Page_i".
		string selPage=PlayerPrefs.GetString("SelectedPage");
		
		for(int i=0;i<PageCount;i++)
		{
			GameObject Page=new GameObject();
			Page.transform.parent=BallPages.transform;
			Page.name="Page_"+i;
			if(selPage==Page.name)
				CurrentSelectedPage=i;
			Page.transform.localPosition=new Vector3(PageSpacing*i,40,0);
			
			// The indicator takes the page's name, which is how SetSelectedBallInd and
			// CreateIndicators find it later.
			GameObject indicator=Instantiate(PageIndicatorRef, PageInd.transform.position, PageInd.transform.rotation) as GameObject;
			indicator.name=Page.name;
			indicator.transform.parent=PageInd.transform;
			// Centres the row: with 3 pages the x values are -30, 0 and 30.
			indicator.transform.localPosition=new Vector3(i*LevelIndSpacing - LevelIndSpacing*(PageCount-1)/2f,0f,0f);
			indicator.layer=LayerMask.NameToLayer("UI");
			indicator.transform.localScale=new Vector3(LevelIndScale, LevelIndScale,LevelIndScale);
        }
	}
	
	/// <summary>
	/// Reads the "DisplayBall" pref. Only when CustomBtn is set and the ball is purchased, it
	/// toggles ProShopHelpBtn and CustomBtn by whether the type is "Custom". It then loads that
	/// ball through SetDisplayBall without forcing.
	/// </summary>
	public void UpdateBallSelectionName()
    {
    	Debug.Log("UpdateBallSelectionName - "+PlayerPrefs.GetInt("CurrentPlayer")
    	+" : "+PlayerPrefs.GetString("Player"+PlayerPrefs.GetInt("CurrentPlayer")+"Name"));
    	
    	string ballname=PlayerPrefs.GetString("DisplayBall");
    	string type=PlayerPrefs.GetString(ballname+"Type");
    	
    	if(CustomBtn && PlayerPrefs.HasKey(ballname+"Purchased"))
    	{
    		if(ProShopHelpBtn)
    		{
    			if(type=="Custom")
            	{
           		 	ProShopHelpBtn.SetActiveRecursively(true);
            	}
            	else
           		 	ProShopHelpBtn.SetActiveRecursively(false);
    		}

            if(type=="Custom" && PlayerPrefs.HasKey(ballname+"Purchased"))
            {
           		 CustomBtn.SetActiveRecursively(true);
            }
            else
            {
           		 CustomBtn.SetActiveRecursively(false);
            }
    	}
    	
    	SetDisplayBall(ballname,null,false);
    }
    
	/// <summary>
	/// Fills the name, the comma-formatted cost and "TYPE: " plus the type from the ball's prefs.
	/// ProShopHelpBtn follows the Custom type alone, while CustomBtn also requires the ball to be
	/// purchased.
	/// </summary>
	public void UpdateBallSelection(string ballname)
	{
		BallNameText.Text=PlayerPrefs.GetString(ballname+"Name");
		// The cost pref is formatted with the same comma pattern, so "15000" becomes "15,000".
		BallCostText.Text=Regex.Replace(PlayerPrefs.GetString(ballname+"Cost") + string.Empty,@"(\d)(?=(\d{3})+$)","$1,");
		
		string type=PlayerPrefs.GetString(ballname+"Type");
		
		BallTypeText.Text="TYPE: "+type;
		
		if(CustomBtn)
		{
			if(ProShopHelpBtn)
    		{
    			if(type=="Custom")
            	{
           		 	ProShopHelpBtn.SetActiveRecursively(true);
            	}
            	else
           		 	ProShopHelpBtn.SetActiveRecursively(false);
    		}
    		
            if(type=="Custom" && PlayerPrefs.HasKey(ballname+"Purchased"))
            {
           		 CustomBtn.SetActiveRecursively(true);
            }
            else
            {
           		 CustomBtn.SetActiveRecursively(false);
            }
		}
	}
	
	/// <summary>
	/// Same as UpdateSelectedPage, but the move takes zero time with linear easing, so the pages
	/// jump straight to the target.
	/// </summary>
	public void UpdateSelectedPageImmediate()
	{
		// Persisted so CreateBallPages can restore this page on the next Init.
		PlayerPrefs.SetString("SelectedPage","Page_"+CurrentSelectedPage);
		SetSelectedBallInd();
		iTween.MoveTo(BallPages,iTween.Hash("x",-150+PageSpacing*CurrentSelectedPage,"time",0,"easetype","linear","ignoretimescale",true));
		
		if(CurrentSelectedPage==0)
			PrevButton.active=false;
		else
			PrevButton.active=true;
			
		if(CurrentSelectedPage==PageCount-1)
			NextButton.active=false;
		else
			NextButton.active=true;
	}

	/// <summary>
	/// Saves the page, refreshes the indicators and tweens BallPages to x = -150 + 800 * page over
	/// 0.5 s with spring easing, ignoring timescale.
	/// </summary>
	public void UpdateSelectedPage()
	{
		PlayerPrefs.SetString("SelectedPage","Page_"+CurrentSelectedPage);
		SetSelectedBallInd();
		iTween.MoveTo(BallPages,iTween.Hash("x",-150+PageSpacing*CurrentSelectedPage,"time",0.5f,"easetype","spring","ignoretimescale",true));
		
		if(CurrentSelectedPage==0)
			PrevButton.active=false;
		else
			PrevButton.active=true;
			
		if(CurrentSelectedPage==PageCount-1)
			NextButton.active=false;
		else
			NextButton.active=true;
	}
	
	/// <summary>
	/// Finds every IndSelectPage object. The one named "Page_" + CurrentSelectedPage is selected,
	/// and all others are reset; these names are assigned in CreateBallPages.
	/// </summary>
	public void SetSelectedBallInd()
	{
		IndSelectPage[] objs=FindObjectsOfType(typeof(IndSelectPage)) as IndSelectPage[];
		foreach(IndSelectPage o in objs)
		{
			if(o.name=="Page_"+CurrentSelectedPage)
			{
				o.UpdateSelection();
			}
			else
			{
				o.ResetPage();
			}
		}
	}
	
	public void NextBallPage()
	{
		// Stops at the last page; PrevBallPage likewise stops at page 0.
		if(CurrentSelectedPage<PageCount-1)
		{
			CurrentSelectedPage++;
			UpdateSelectedPage();
		}
	}
	
	public void PrevBallPage()
	{
		if(CurrentSelectedPage>0)
		{
			CurrentSelectedPage--;
			UpdateSelectedPage();
		}
	}
	
	/// <summary>
	/// Each non-empty line has the form key:Field=Value,Field=Value, and every field is stored as
	/// the pref key + Field. A line without ':' or a field without '=' throws. For example,
	/// "Ball1:Cost=0,Speed=3" stores Ball1Cost "0", Ball1Purchased "1" and Ball1Speed "3".
	/// </summary>
	public void ParseData(string data)
	{
		string[] objects=data.Split(new char[]{'\n'},System.StringSplitOptions.RemoveEmptyEntries);
		int i=0;
		
        BallKeys=new string[objects.Length];
        BallData=new string[objects.Length];
        
		for(i=0;i<objects.Length;i++)
		{
			string[] objData=objects[i].Split(':');
			
			string key=objData[0];
			
			BallKeys[i]=key;
			BallData[i]=objData[1];
			
			string[] pd=BallData[i].Split(',');
			
			for(int j=0;j<pd.Length;j++)
			{
				string[] p=pd[j].Split('=');
				
				// A cost of exactly "0" marks the ball as owned on every parse.
				if(p[0]=="Cost" && p[1]=="0")
				{
					PlayerPrefs.SetString(key+"Purchased",1+"");
				}
				
				// For balls whose stored Type is already "Custom", Speed, Spin and Name keep their
				// saved values. On the very first parse this skip applies only to fields that come
				// after Type on the line.
				if((p[0]=="Speed" || p[0]=="Spin" || p[0]=="Name" ) && PlayerPrefs.GetString(key+"Type")=="Custom")
				{
					continue;
				}
				
				PlayerPrefs.SetString(key+p[0],p[1]);
			}
		}
	}
	
	/// <summary>
	/// Applies the LevelSettings sphere map to every icon model that has a ChangeCubemap.
	/// BallReferences must already be built by CreateBallIcons.
	/// </summary>
	public void UpdateBallVisuals()
	{
		for(int i=0;i<BallReferences.Length;i++)
		{
		
			GameObject currObj=BallReferences[i];
			
			if(currObj)
			{
				ChangeCubemap cubemap=currObj.GetComponent<ChangeCubemap>();
				if(cubemap)
				{
					
					if(settingGO==null)
					{
						GameObject settingsholder = GameObject.Find("LevelSettings");
						if(settingsholder)
						{
							settingGO=settingsholder.GetComponent<LevelSettings>();
						}
					}
					
					if(settingGO)
					{
						cubemap.changeTexture(settingGO.SphereMap);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// For every non-empty key, the prefab becomes an icon model with no collider and no
	/// BallController, scaled 100 inside a BallIconRef copy named after the key. The model is
	/// deactivated, and the copy's UIButton is wired to SelectBall.Select. Unowned balls get a lock
	/// quad named key + "lock". Icons fill 3 columns by 2 rows per page.
	/// </summary>
	public void CreateBallIcons()
	{
		
       GameObject currPage=BallPages.transform.Find("Page_0").gameObject;
       
       int col=0;
       int row=0;
       
       int currPg=0;
       
       // Sized to all keys so that BallReferences indices match BallKeys; entries stay null for
       // empty keys.
       BallReferences=new GameObject[BallKeys.Length];
       
       for(int i=0;i<BallKeys.Length;i++)
       {
       		if(BallKeys[i]!=string.Empty)
       		{
       			GameObject model=Instantiate(Resources.Load(BallDataLocation+"/"+BallKeys[i])) as GameObject;
       			
       			BallReferences[i]=model;
       			
       			model.rigidbody.useGravity=false;
				model.rigidbody.isKinematic=false;
				Destroy(model.collider);
				Destroy(model.GetComponent<BallController>());
				
       			GameObject iconref=Instantiate(BallIconRef,Vector3.zero,Quaternion.identity) as GameObject;
				iconref.name=BallKeys[i];
				
				model.transform.parent=iconref.transform;
				model.transform.localScale=new Vector3(BallIconScale,BallIconScale,BallIconScale);
				model.transform.localPosition=new Vector3(0,0,100);
				
				model.transform.Rotate(new Vector3(0,250,20));
				
				model.BroadcastMessage("DoFirstTimeCheck",SendMessageOptions.DontRequireReceiver);
				model.BroadcastMessage("DisableMeshScaling",SendMessageOptions.DontRequireReceiver);
				model.BroadcastMessage("ScaleParticles",2f,SendMessageOptions.DontRequireReceiver);
				model.BroadcastMessage("MatchLayer",SendMessageOptions.DontRequireReceiver);
				
				if(model.GetComponent<CustomBall>())
				{
					CustomBalls.Add(model);
				}
				
				model.SetActiveRecursively(false);
				
				SelectBall selector=iconref.AddComponent<SelectBall>();
				selector.BallSelectionRef=this;
				
				UIButton btn=iconref.GetComponent<UIButton>();
				btn.scriptWithMethodToInvoke=selector;
        		btn.methodToInvoke="Select";
				
				if(!PlayerPrefs.HasKey(iconref.name+"Purchased"))
	      		{
	      			// The quad is named key + "lock", which UpdateSelectButtons looks up to show
	      			// or hide it, and it is also handed to the SelectBall component.
	      			GameObject ballLock=GameObject.CreatePrimitive(PrimitiveType.Quad);
	      			ballLock.renderer.material = new Material (Shader.Find ("Unlit/Transparent"));
	      			ballLock.renderer.material.mainTexture=Resources.Load("Textures/lock_icon_kw") as Texture2D;
					ballLock.transform.parent=iconref.transform;
					ballLock.transform.localScale=new Vector3(7,7,7);
	       			ballLock.transform.localPosition=new Vector3(0,0,200);
	       			ballLock.transform.localEulerAngles=Vector3.right*90;
	       			ballLock.layer=LayerMask.NameToLayer("UI");
	       			ballLock.name=iconref.name+"lock";
	       			
	       			selector.Lock=ballLock;

	       			Destroy(ballLock.collider);
				}
       		
				iconref.transform.parent=currPage.transform;
				// Grid positions per page are (0,0), (90,0), (180,0), (0,-90), (90,-90) and
				// (180,-90).
				iconref.transform.localPosition=new Vector3(col*BallIconSpacing,row*BallIconSpacing*-1);
				col++;
				// After the third column the next row starts; when the row count reaches 2, layout
				// moves to the next page, so key index 6 lands at (0,0) on Page_1.
				if(col==3)
				{
					row++;
					if(col==3 && row==2)
					{
						currPg++;
						
						// If the next page object does not exist, later icons stay on the last
						// page found.
						if(BallPages.transform.Find("Page_"+currPg))
							currPage=BallPages.transform.Find("Page_"+currPg).gameObject;
					}
					col=0;
				}
				if(row==2)
				{
					row=0;
				}
			}
			
       }
	
	}
	
	
	void Update()
	{
		// Pins the local z of BallPages to 300 every frame, whatever the drag code does to its x.
		BallPages.transform.localPosition=VectorExt.SetAxis(BallPages.transform.localPosition,"z",300f);
		
		if(!Rotate)
			return;

		if(DisplayBallParent && Rotate)
		{
			float speedH = 7f;
        	// Turns the display ball's parent 7 degrees per second around y.
        	DisplayBallParent.transform.Rotate(0, Time.deltaTime * speedH, 0);
		}
		
		if(!PanelMgr)
			return;
			
		if(!PanelMgr.CurrentPanel)
			return;
			
		if(PanelMgr.CurrentPanel.name!="BallSelect_Panel")
			return;
		
		if(DialogIn)
			return;
		
		if(Input.GetMouseButton(0))
		{
			// Drags count only in the lower 55% of the screen (screen y starts at the bottom) and
			// to the right of the first 17% of its width.
			if(Input.mousePosition.y<=Camera.main.pixelHeight*0.55f)
			{
				if(Input.mousePosition.x>=Camera.main.pixelWidth*0.17f)
				{
					if(!isMouseDown)
					{
						isMouseDown=true;
						LastMousePosition=Input.mousePosition;
        				MouseTimeInput=Time.time;
					}
					else
					{
	        			// The pages follow the pointer: d is the drag as a fraction of screen
	        			// width, and a full-width drag shifts x by 500. Dragging right by 0.2 of
	        			// the width moves x down by 100 from the page's rest position.
	        			float d = (Input.mousePosition.x -LastMousePosition.x) / Camera.main.pixelWidth;
	        			BallPages.transform.position=VectorExt.SetAxis(BallPages.transform.position,"x",-150+PageSpacing*CurrentSelectedPage - d * 500f);
					}
					return;
				}
			}
        }
        
        // Reached on the first frame the button is up or the pointer leaves the zone; the drag is
        // turned into a page change.
        if(isMouseDown)
        {
        	float speed = (Input.mousePosition.x - LastMousePosition.x) / (Time.time - MouseTimeInput);
        	float SpeedMagnitude=Mathf.Clamp(Mathf.Abs(speed),0,4000f);
        	int Pagenum=CurrentSelectedPage;
        	// Slow drags move floor((|dx| * 0.75 + 400) / 800) pages: a 600 px drag gives 850 /
        	// 800, so 1 page, and a 400 px drag gives 700 / 800, so 0.
        	if(SpeedMagnitude<500f)
        	{
        		Pagenum=Mathf.FloorToInt((Mathf.Abs(Input.mousePosition.x-LastMousePosition.x) * 0.75f +PageSpacing*0.5f)/PageSpacing);
        	}
        	else
        	{
        		// Fast swipes move floor(speed / 4000 * 5) pages: 2000 px/s gives 2, 4000 px/s or
        		// more gives 5, and below 800 px/s gives 0.
        		Pagenum=Mathf.FloorToInt(SpeedMagnitude/4000f * 5);
        	}
			// Moving left, with negative speed, goes forward through the pages; moving right or no
			// movement goes back.
			if(speed<0)
			{
				Pagenum=CurrentSelectedPage+Pagenum;
			}
			else
			{
				Pagenum=CurrentSelectedPage-Pagenum;
			}
			// Keeps the result within the existing pages before snapping with the spring tween.
			CurrentSelectedPage=Mathf.Clamp(Pagenum,0,PageCount-1);
        	UpdateSelectedPage();
        	isMouseDown=false;
        }
	}
	
	/// <summary>
	/// Sends StopSpeed to the display ball, then springs its rotation to (0, 270, 0) over 0.8 s.
	/// DisplayBall must exist.
	/// </summary>
	public void ResetRotation()
    {
    	DisplayBall.SendMessage("StopSpeed",SendMessageOptions.DontRequireReceiver);
    	iTween.RotateTo(DisplayBall,iTween.Hash("x",0,"y",270,"z",0,"easetype","spring","time",0.8f));
    }
    
    /// <summary>
    /// Double-tap check: the first call arms FirstResetClick and schedules StopResetClick 0.5 s
    /// later. A second call before then resets the rotation and disarms the flag.
    /// </summary>
    public void ResetRotation1()
    {
    	if(FirstResetClick)
    	{
    		ResetRotation();
    		StopResetClick();
    	}
    	else
    	{
    		FirstResetClick=true;
    		Invoke("StopResetClick",0.5f);
    	}
    }
    
    public void StopResetClick()
    {
    	FirstResetClick=false;
    
    }

}
