/*
 * Runs the "share your ball" screen. GetReadyToShare slides the side and bottom panels away and
 * brings the share menu up. It also sets bGetReady, so Update eases the orthographic camera toward
 * TargetSize and TargetPosition. ZoomOut reverses this and sets bDone, so Update eases back toward
 * the defaults. SnapShot renders the snap cameras into TargetShot, saves a 512×512 PNG to a cache
 * folder and raises the share dialog. The remaining public methods are callbacks that write a
 * status line, log analytics events or handle the contest dialog.
 */
using UnityEngine;
using System;
using System.IO;

public class ShareMgr : MonoBehaviour {
	
	public BallSelection BallMgr;
	public Camera Cam;
	
	public RenderTexture	TargetShot;
	private byte[]			ShotBytes;
	private string			ShotPath;	
	
    public Texture2D ScreenShot;
    public Camera SnapCam1, SnapCam2;
	public GameObject Frame;
	
	public GameObject Dialog, ScreenBtn, BackBtn;
	public GameObject ContestBtn;
	
	public SpriteText OutputText;
	public GameObject ContestDialog;
	public SpriteText ContestText, ContestTextTitle, ContestTextTitle2;

	public float DefaultSize = 200f;
	public float TargetSize = 125f;
	
	public Vector3 DefaultPosition;
	public Vector3 TargetPosition;
	
	public Vector3 DefaultLeftPosition;
	
	public bool			bGetReady;
	public bool 		bDone;
	
	public GameObject	LeftPanel;
	public GameObject	BottomPanel;
	public GameObject	ShareMenu;
	public GameObject	ImagePlane;

	/// <summary>
	/// Hides the contest button by scaling it to zero, springs the dialog to local y 300 and hides
	/// the back and screenshot buttons. CloseDialog brings those buttons back.
	/// </summary>
	public void BringDialog(){
		
		ContestBtn.transform.localScale = new Vector3( 0, 0, 0 );
		iTween.MoveTo(Dialog, iTween.Hash("y", 300, "islocal", true, "time", 2f, "easetype", "spring" ));
		OutputText.Text = string.Empty;
		BackBtn.SetActiveRecursively(false);
		ScreenBtn.SetActiveRecursively(false);
	}
	
	public void CloseDialog(){
		iTween.MoveTo(Dialog, iTween.Hash("y", -300, "islocal", true, "time", 1f, "easetype", "spring"));
		BackBtn.SetActiveRecursively(true);
		ScreenBtn.SetActiveRecursively(true);
	}
	
	public void	GetReadyToShare(){
		if( bGetReady )
			return;
		
		BallMgr.Rotate = false;
		bGetReady = true;
		bDone = false;
		
		// Saved here so that ZoomOut can slide the left panel back to wherever it stood before
		// sharing began.
		DefaultLeftPosition = LeftPanel.transform.localPosition;
		
		iTween.MoveTo(LeftPanel, iTween.Hash("x", -600, "y", 60, "islocal", true, "time", 2f));
		
		iTween.MoveTo(BottomPanel, iTween.Hash("y", -200, "islocal", true, "time", 2f));
		
		// Parks the share menu off-screen below, then slides it up after a 0.8 s delay while the
		// panels leave.
		ShareMenu.transform.localPosition = new Vector3( -12, -500f, 1200f );
		iTween.MoveTo(ShareMenu, iTween.Hash("position", new Vector3(-12,-10f,1200f), "time", 2f, "delay", 0.8f));
	}
	
	public void ZoomOut(){
		// bGetReady and bDone work as a two-state switch. Each entry point returns if its own flag
		// is already set and clears the other flag, so Update changes zoom direction.
		if( bDone )
			return;
		
		BallMgr.Rotate = true;
		bDone = true;
		bGetReady  = false;
		
		iTween.MoveTo(LeftPanel, iTween.Hash("position", DefaultLeftPosition, "islocal", true, "time", 2f));
		iTween.MoveTo(BottomPanel, iTween.Hash("y", 0, "islocal", true, "time", 2f));
		
		iTween.MoveTo(ShareMenu, iTween.Hash("position", new Vector3(-12,-500f,1200f), "time", 2f));
	}
	
	public void OnZoomInUpdate(){
		// Each frame covers a fraction 1.5 × deltaTime of the remaining gap. At 60 fps that
		// fraction is 0.025, so going from size 200 toward 125 shrinks the gap of 75 by about 1.9
		// on the first frame.
		Cam.orthographicSize = Mathf.Lerp(Cam.orthographicSize, TargetSize, Time.deltaTime * 1.5f);
	
        Cam.gameObject.transform.localPosition = Vector3.Lerp(Cam.gameObject.transform.localPosition, TargetPosition, Time.deltaTime * 1.5f);
	}

	public void OnZoomOutUpdate(){
		Cam.orthographicSize = Mathf.Lerp(Cam.orthographicSize, DefaultSize, Time.deltaTime * 2f);
	
        Cam.gameObject.transform.localPosition = Vector3.Lerp(Cam.gameObject.transform.localPosition, DefaultPosition, Time.deltaTime * 2f);
	}
	
	void Update()
	{
		// Before the first share neither flag is set, so the camera is untouched. After ZoomOut
		// the zoom-out lerp keeps running every frame, creeping ever closer to the defaults.
		if( bGetReady ) {
			OnZoomInUpdate();
		} else if( bDone ) {
			OnZoomOutUpdate();
		}
	}

	public void ShareEmail(){
		ShareHelper();
	}
	
	private void ShareHelper()
	{
		Debug.Log("Share helper");
		string sub = "My Custom Ball";
        string tex = "<br><br>";
	    string appUrl = "http://www.gamestudio.example/";
        tex += "<br><br>Check out the custom ball I made in Gutterball: Golden Pin Bowling.<br>" + appUrl;
		
		LocalyticsBinding.tagEvent("Social_ShareBallEmail: " + sub);
	}
	
	public void ShareTwitter(){
	}
	
	public void HackSent(){
		OutputText.Text = "Image Shared";
	}

	public void ShareFacebook(){
	}
	
	public void FB_Test( string error, UnityEngine.Object _object ){
		Debug.Log("FB_MessageSent" );
	}
	
	public void FB_PostMessage( string error, object _object ){
		Debug.Log("FB_PostMessage: " + error );
		// A non-null error goes to the failure text. Otherwise the success text is shown and a
		// share analytics event is logged.
		if( error != null )
			T_Postfailed(error);
		else {
			OutputText.Text = "Image Shared";
			LocalyticsBinding.tagEvent("Social_ShareBallFacebook");
		}
	}
	
	public void FB_PostMessageContest( string error, object _object ){
		Debug.Log("FB_PostMessage: " + error );
		if( error != null )
			T_Postfailed(error);
		else {
			OutputText.Text = "Image Shared";
			LocalyticsBinding.tagEvent("Social_ShareBallFacebook");
			// Only this contest variant also opens the contest dialog after a successful post.
			ContestDialog.SetActiveRecursively(true);
		}
	}
	
	public void T_Post(){
		OutputText.Text = "Image Shared";
		LocalyticsBinding.tagEvent("Social_ShareBallTwitter");
	}
	
	public void T_Postfailed( string error ){
		OutputText.Text = "Error:" + error;
	}
	
	public void SnapShot(){
		
		// Frees the previous capture and forces an unused-asset unload and a collection before
		// allocating another texture.
		if( ScreenShot ) {
			Destroy(ScreenShot);
			Resources.UnloadUnusedAssets();
            System.GC.Collect();
		} 		
		// Frame is active only while the two snap cameras render, so it can appear in the capture
		// without staying on screen.
		Frame.SetActiveRecursively(true);
		
		// ReadPixels copies from the active RenderTexture. TargetShot is therefore made active
		// before rendering and reading, and set back to null at the end.
		RenderTexture.active = TargetShot;
	    ScreenShot = new Texture2D(512, 512, TextureFormat.RGB24, false);
	    SnapCam2.Render();
        SnapCam1.Render();
		
		Frame.SetActiveRecursively(false);
		
       	ScreenShot.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
		ScreenShot.Apply(false, false);
        
        ShotBytes = ScreenShot.EncodeToPNG();
        
		// A fresh GUID per shot gives each PNG a distinct file name.
		string n = System.Guid.NewGuid() + ".png";
		
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			
			ShotPath = GetiPhoneDocumentsPath() + n;    
		} else {
	        ShotPath = Application.temporaryCachePath + "/" + n;
		}
		
        File.WriteAllBytes(ShotPath, ShotBytes);
		
		BringDialog();
		RenderTexture.active = null;
	}
	
	public string GetiPhoneDocumentsPath()
    {
        // Drops the last five characters of dataPath, then everything from the last slash onward.
        // For example, /a/b/App.app/Data becomes /a/b/App.app, then /a/b, and the result is
        // /a/b/Library/Caches/.
        string pathPrefix = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
        pathPrefix = pathPrefix.Substring(0, pathPrefix.LastIndexOf("/"));
        return pathPrefix + "/Library/Caches/";
    }
	
	public void T_Login(){
		LocalyticsBinding.tagEvent("Social_TwitterLogin");
	}
	
	public void F_Login(){
		LocalyticsBinding.tagEvent("Social_FacebookLogin");
	}
	
	public void T_LoginFailed( string error ){
		
	}
	
	public void F_LoginFailed( string error ){
		
	}
	
	public void SeeContest(){
		// GetString returns an empty string for a key that was never stored. In that case no URL
		// opens, but the dialog still closes.
		string sc = PlayerPrefs.GetString("FacebookContestURL");
		Debug.Log("Open Contest " + sc );
		if( sc != string.Empty )
			Application.OpenURL( sc );
		
		ContestDialog.SetActiveRecursively(false);
	}
	
	public void CancelContest(){
		ContestDialog.SetActiveRecursively(false);
	}
}
