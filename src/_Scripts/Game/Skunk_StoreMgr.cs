/*
 * Sells three golden-pin packs through a store plugin and keeps the pin balance in PlayerPrefs.
 * Start subscribes to purchase events and requests product data. The IDs it requests carry a
 * suffix chosen by the gameFree pref. When the list arrives, the static handlers cache it and
 * write formatted prices onto the BuyPins_1..3 buttons. BuyPins1–3 open a confirmation dialog, and
 * BuyPinMacHelper starts the purchase. purchaseSuccessful maps the returned ID to a pin count,
 * saves it and reports success. The balance refreshes when that dialog is dismissed.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class Skunk_StoreMgr : MonoBehaviour {
	
    private string tTag = string.Empty;
    public bool forceAmazon=true;
    /// <summary>
    /// Formatted prices for packs 1–3. They are filled from the product list and shown in the
    /// purchase prompt.
    /// </summary>
    private static string[] osxPriceStr = new string[3];
	private bool GoogleIABLive = false;
	
	#region Store Prefabs
	//Prefabs
	public SpriteText gpBalDisplay;
	public GameObject StoreButton;
	
	//new OSX/Steam purchasePrompt stuff
	public SpriteText MacWarning;
	public string MacPurchasePack;
	public GameObject MacPurchaseDialog;
	private Vector3 DefDialogPos;
	private GameObject MacPurchaseOkay;
	private GameObject MacFullscreenWarning;
	private SpriteText MacPurchaseTitle, MacPriceIntro, MacPrice;
	private bool MacPurchaseUpdate = false;
	
	//Sfx
	public AudioClip sfx_unlock;
	public AudioClip sfx_buy_pins_success;
	public AudioClip sfx_buy_1;
	public AudioClip sfx_buy_2;
	public AudioClip sfx_buy_3;
	public AudioClip sfx_cheering;
	#endregion
	
	//static version, used for the OSX builds
	private static List<StoreKitProduct> _products;
	private static bool _productsUpdated = false;
	private static bool _productsExist = false;
	
	//other
	private bool WasFullscreen;
	public int gpBalance=0;
	/// <summary>
	/// Set in Awake. osxUpdateProducts finds the BuyPins_1..3 buttons under this panel, so Awake
	/// must run before any product list is applied.
	/// </summary>
	private static GameObject _panel;
	
		
	#region Initialize Stuff
	
	void Awake () {
		Debug.Log("Skunk_StoreMgr: Awake.  " + tTag + " " + GoogleIABLive + " " + WasFullscreen );

		MacPurchaseDialog.SetActiveRecursively(false);
		DefDialogPos = MacPurchaseDialog.transform.localPosition;
		// The dialog is hidden by deactivating it and parking it 800 units above its rest
		// position. Showing it restores DefDialogPos.
		MacPurchaseDialog.transform.localPosition = new Vector3(DefDialogPos.x, DefDialogPos.y + 800, DefDialogPos.z);
		// Each named child must exist: Find returns null for a missing child, and the following
		// member access would then throw.
		MacPurchaseOkay = MacPurchaseDialog.transform.Find("UnPauseBtn").gameObject;
		MacFullscreenWarning = MacPurchaseDialog.transform.Find("FullScreenText").gameObject;
		MacPurchaseTitle = MacPurchaseDialog.transform.Find("ExitGameText").GetComponent<SpriteText>();
		MacPriceIntro = MacPurchaseDialog.transform.Find("PriceIntro").GetComponent<SpriteText>();
		MacPrice = MacPurchaseDialog.transform.Find("PriceText").GetComponent<SpriteText>();
		_panel = this.gameObject;
	}
	
	
	private void GoogleIABLiveEvent( bool active )
	{
		GoogleIABLive = active;
	}

	private void AmazonLiveEvent( bool active )
	{
	}
	
	private void itemDataRequestFailedEvent()
	{
		// Stores 0 under this pref when the item-data request fails. itemDataRequestFinishedEvent
		// stores 1 when the data arrives.
		PlayerPrefs.SetInt("AmazonMarket",0);
	}
	
	private void itemDataRequestFinishedEvent( List<string> unavailableSkus, List<AmazonItem> availableItems )
	{
		PlayerPrefs.SetInt("AmazonMarket",1);
	}
	
	void Start () {
		// Resets the flags on each Start. A product list cached by an earlier instance is applied
		// to this panel's buttons straight away.
		_productsUpdated = false;
		_productsExist = false;
		StoreButton.collider.enabled = true;
		
		//Mac Setup
		StoreKitManager.productListReceived += osxRecieveProducts;
		if( _products != null)
			osxUpdateProducts();	
		
		Debug.Log("Skunk_StoreMgr: Start");
		StoreKitManager.purchaseSuccessful += purchaseSuccessful;
		StoreKitManager.purchaseFailed += purchaseFailed;
		// Cancellation also goes through purchaseFailed, so it shows the failure dialog and
		// restores fullscreen.
		StoreKitManager.purchaseCancelled += purchaseFailed;
		
		string osxVersion="_osxFull";
		// The suffix is rebuilt the same way in purchaseSuccessful and osxUpdateProducts, so all
		// three places agree on the IDs.
		if( PlayerPrefs.GetInt("gameFree") == 1)
			osxVersion = "_osxFree";
		
		string[] productIdentifiers =
		{
			"com.renravex.goldenpins_1"+osxVersion,
			"com.renravex.goldenpins_2"+osxVersion,
			"com.renravex.goldenpins_3"+osxVersion
		};

		StoreKitBinding.requestProductData( productIdentifiers );
	}
	
	void OnDestroy(){
		StoreKitManager.purchaseSuccessful -= purchaseSuccessful;
		StoreKitManager.purchaseFailed -= purchaseFailed;
		StoreKitManager.purchaseCancelled -= purchaseFailed;
	}
	#endregion
	#region Purchase Functions
	
	private void AmazonPurchaseSuccessfulEvent(AmazonReceipt product)
	{
		Debug.Log("XYZZY Purchase: " + product.sku );
		// Maps the three receipt SKUs to 2,500, 10,000 and 25,000 pins. Any other SKU adds
		// nothing.
		if( product.sku == "com.renravex.gutterball.gpb_1" ){
			AndroidAddGoldenPins(2500);
		} else if( product.sku == "com.renravex.gutterball.gpb_2" ) { 
			AndroidAddGoldenPins(10000);
		} else if( product.sku == "com.renravex.gutterball.gpb_3" ) {
			AndroidAddGoldenPins(25000);
		}
	}
	
	private void AndroidPurchaseSucceeded( string product ){
		if( product == "gpb_1" ){
			AndroidAddGoldenPins(2500);
		} else if( product == "gpb_2" ) { 
			AndroidAddGoldenPins(10000);
		} else if( product == "gpb_3" ) {
			AndroidAddGoldenPins(25000);
		}
	}
	
	private void BuyPinMacHelper(){
		// An empty pack, as left by ShowMacMessage, means this call only closes the dialog. A
		// balance refresh queued by a successful purchase runs once, here.
		if (MacPurchasePack != string.Empty) {
			MacStoreConnect(MacPurchasePack);
		}
		
		MacPurchaseDialog.SetActiveRecursively(false);
		MacPurchaseDialog.transform.localPosition = new Vector3( DefDialogPos.x, DefDialogPos.y + 800, DefDialogPos.z );
		
		if(MacPurchaseUpdate)
			osxPurchaseDisplay();
		MacPurchaseUpdate = false;
	}
	
	private void CloseMacPurchaseDialog(){
		MacPurchaseDialog.SetActiveRecursively(false);
		MacPurchaseDialog.transform.localPosition = new Vector3( DefDialogPos.x, DefDialogPos.y + 800, DefDialogPos.z );
	}

	
	private void ShowMacMessage(string text, string title){
		MacPurchaseDialog.SetActiveRecursively(true);
		MacPurchaseDialog.transform.localPosition = DefDialogPos;
		MacPurchaseOkay.SetActiveRecursively(false);
		MacPriceIntro.Text = text;
		MacPrice.Text = string.Empty;
		MacPurchaseTitle.Text = title;
		// Clearing the pack stops the next BuyPinMacHelper call from starting another purchase.
		MacPurchasePack = string.Empty;
		
		MacFullscreenWarning.active = false;
	}
	
	/// <summary>
	/// Only stages the purchase: it stores the suffixed pack ID, fills the prompt and shows it. The
	/// fullscreen warning appears only in fullscreen, because MacStoreConnect leaves fullscreen
	/// before buying.
	/// </summary>
	private void BuyPins( string macProduct, string macText, string macPrice, string androidProduct, string amazonProduct, int nPins, AudioClip sfx ){
		audio.PlayOneShot(sfx);
		
		if( PlayerPrefs.GetInt("gameFree") == 1)
			MacPurchasePack = macProduct + "_osxFree";
		else
			MacPurchasePack = macProduct + "_osxFull";
		
		MacPrice.Text = macPrice; 
		MacPriceIntro.Text = macText;
		MacPurchaseTitle.Text = "Purchase Pack?";
		
		MacPurchaseDialog.SetActiveRecursively(true);
		MacPurchaseDialog.transform.localPosition = DefDialogPos;
		
		MacFullscreenWarning.active = Screen.fullScreen;
	}
	
	#region OSX BuyPin & Store Displays
	
	private void BuyPins1(){
		Debug.Log("BuyPins1");
		// Applies any product data that was received but not yet shown, so osxPriceStr holds
		// current prices.
		osxReallyUpdate();
		BuyPins("com.renravex.goldenpins_1", "2,500 pins for", osxPriceStr[0], "gpb_1", "com.renravex.gutterball.gpb_1", 2500, sfx_buy_1);
	}
	
	private void BuyPins2(){
		Debug.Log("BuyPins2");
		osxReallyUpdate();
		BuyPins("com.renravex.goldenpins_2", "10,000 pins for", osxPriceStr[1], "gpb_2", "com.renravex.gutterball.gpb_2", 10000, sfx_buy_2);
		
	}
	
	private void BuyPins3(){
		Debug.Log("BuyPins3");
		osxReallyUpdate();
		BuyPins("com.renravex.goldenpins_3", "25,000 pins for", osxPriceStr[2], "gpb_3", "com.renravex.gutterball.gpb_3", 25000, sfx_buy_3);
		
	}
	
	#endregion
	#region Store Connects
	
	private void AppStoreConnect( string tPackage ){
	}
	
	private void MacStoreConnect(string tPackage){
		// Does nothing until a non-empty product list has arrived. WasFullscreen lets the success
		// or failure handler return to fullscreen.
		if (_products != null && _products.Count>0){
			if (Screen.fullScreen){
				WasFullscreen = true;
				Screen.fullScreen = false;
			}
			StoreKitBinding.purchaseProduct(tPackage, 1);
		}
	}
	
	private void ComputerPurchase( int tPinAmount ){
		SkAddPurchasedPins( tPinAmount );
		audio.PlayOneShot(sfx_unlock);
		SkDisplayPinBalance();
	}

	private void AddGoldenPins( int tPinAmount ){
		SkAddPurchasedPins( tPinAmount );
		SkDisplayPinBalance();
		LocalyticsBinding.startSession("Pin_Purchased_"+tPinAmount);
		Debug.Log( "Successfully Purchased " + tPinAmount + " GP" );
	}
	
	private void AndroidAddGoldenPins( int tPinAmount ){
		SkAddPurchasedPins( tPinAmount );
		SkGetPinBalance();
		SkDisplayPinBalance();
		
		LocalyticsBinding.startSession("Pin_Purchased_"+tPinAmount);
		Debug.Log( "Successfully Purchased " + tPinAmount + " GP" );
	}

	#endregion
	#region Purchase Helpers
	
	private void SkGetPinBalance(){
		// The balance is derived, never stored. For example, 10,000 purchased + 300 earned − 2,500
		// spent gives 7,800.
		gpBalance = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
	}
	
	private void SkDisplayPinBalance(){
		
		SkGetPinBalance();
		
		Debug.Log( "GP Balance: " + gpBalance + " (" + PlayerPrefs.GetInt("skPinsPurchased") + " purchased + " + PlayerPrefs.GetInt("skPinsEarned") + " earned - " + PlayerPrefs.GetInt("skPinsSpent") + " spent)" );
		// Inserts a comma after each digit that is followed by a multiple of three digits up to
		// the end. For example, 25000 becomes 25,000 and 1234567 becomes 1,234,567.
		gpBalDisplay.Text = Regex.Replace(gpBalance.ToString(), @"(\d)(?=(\d{3})+$)", "$1,");
		// ignoretimescale lets the punch play even while the time scale is zero.
		iTween.PunchScale(gpBalDisplay.gameObject, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.5f, "ignoretimescale", true ));
	}
	
	private void SkAddPurchasedPins( int tPins ){
		Debug.Log("skAddPurchasedPins");
		PlayerPrefs.SetInt("skPinsPurchased", PlayerPrefs.GetInt("skPinsPurchased") + tPins);
	}
	
	#region OSX Specific Purchasing Functions
	
	private void purchaseSuccessful(StoreKitTransaction transaction)
	{
		string productIdentifier = transaction.productIdentifier;
		
		// Fullscreen is restored before the result is handled, whichever branch follows.
		if( WasFullscreen ){
			WasFullscreen = false;
			Screen.fullScreen = true;
		}
		
		if( PlayerPrefs.GetInt("gameFree") == 1)
			tTag = "_osxFree";
		else
			tTag = "_osxFull";
		
		// IDs are compared with this build's suffix. A match adds 2,500, 10,000 or 25,000 pins,
		// and anything else is reported as a failure.
		if( productIdentifier == "com.renravex.goldenpins_1"+tTag ){
			osxPurchaseSucceed(2500);
			
		}else if( productIdentifier == "com.renravex.goldenpins_2"+tTag ){ 
			osxPurchaseSucceed(10000);
			
		}else if( productIdentifier == "com.renravex.goldenpins_3"+tTag ){
			osxPurchaseSucceed(25000);

		}else{
			purchaseFailed("Unrecognized product: " + productIdentifier);
		}
	}
	
	private void osxPurchaseSucceed( int number )
	{
		SkAddPurchasedPins( number );
		LocalyticsBinding.startSession("Pin_Purchased_"+number);
		// The pins are saved at once, but the balance display, sound and rings wait until the
		// dialog is dismissed through BuyPinMacHelper.
		MacPurchaseUpdate = true;
		ShowMacMessage("Your pin purchase was successful!", "Congratulations!");
	}
	
	private void osxPurchaseDisplay(){
		SkDisplayPinBalance();
		audio.PlayOneShot(sfx_buy_pins_success);
		
		// The rings are optional: if no sibling named PinPurchaseRings exists, that step is
		// skipped.
		Transform rings = gpBalDisplay.transform.parent.Find("PinPurchaseRings");
		if(rings == null)
			return;
		
		rings.GetComponent<ParticleSystem>().Play();
	}
	
	
	private static void osxReallyUpdate()
	{
		// If a list was received but never applied, it is applied now. Missing data only logs an
		// error.
		if( _products != null ){
			if( !_productsUpdated ){
				osxUpdateProducts();
			}
			
			if( !_productsExist ){
				Debug.LogError( "GB Products Don't Exist!" );
			}
		} else {
			Debug.LogError( "No Product Data!" );
		}
	}
	
	
	private static void osxRecieveProducts( List<StoreKitProduct> allProducts )
	{
		Debug.Log( "received total products: " + allProducts.Count );
		_products = allProducts;		
		
		osxUpdateProducts();	
	}
	
	private static void osxUpdateProducts(){
		Transform t = _panel.transform;
		GameObject[] btns = new GameObject[3];
		for( int i = 0; i < 3; i++ )
			btns[i] = t.Find( "BuyPins_" + (i+1) ).gameObject;
		
		string tag;
		if( PlayerPrefs.GetInt("gameFree") == 1) 
			tag = "_osxFree";
		else
			tag = "_osxFull";
		
		// Products whose IDs lack this build's suffix are ignored. _productsExist turns true once
		// any pack matches.
		foreach (StoreKitProduct prod in _products){
			osxUpdateProduct(prod, btns, tag);
		}
		
		_productsUpdated = true;
	}
	
	private static void osxUpdateProduct( StoreKitProduct prod, GameObject[] btns, string tag ){
		if (prod.productIdentifier=="com.renravex.goldenpins_1"+tag){
			btns[0].transform.Find("Price_1").GetComponent<SpriteText>().Text = prod.formattedPrice;
			osxPriceStr[0] = prod.formattedPrice;
			_productsExist = true;
			
		} else if (prod.productIdentifier=="com.renravex.goldenpins_2"+tag){
			btns[1].transform.Find("Price_1").GetComponent<SpriteText>().Text = prod.formattedPrice;
			osxPriceStr[1] = prod.formattedPrice;
			_productsExist = true;
			
		} else if (prod.productIdentifier=="com.renravex.goldenpins_3"+tag){
			btns[2].transform.Find("Price_1").GetComponent<SpriteText>().Text = prod.formattedPrice;
			osxPriceStr[2] = prod.formattedPrice;
			_productsExist = true;
		}
	}
	
	/// <summary>
	/// Handles failures, cancellations and unrecognized IDs. The reason becomes the dialog's body
	/// text.
	/// </summary>
	private void purchaseFailed(string reason)
	{
		Debug.LogWarning("Purchase Failed: " + reason);
		ShowMacMessage(reason, "Purchase Failed");
		if( WasFullscreen ){
			WasFullscreen = false;
			Screen.fullScreen = true;
		}
	}

    private void restoreTransactionsFailed(string error)
    {
		Debug.Log("Unity: restoreTransactionsFailed: " + error);
    }


    private void restoreTransactionsFinished()
    {
		Debug.Log("Unity: restoreTransactionsFinished");
    }

	#endregion
	#endregion
	#endregion
}
