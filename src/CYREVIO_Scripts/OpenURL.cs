/*
 * Resets the object to DefaultScale on Start and on every enable, and Upsell opens a web address,
 * with a stored preference taking the place of the url field.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour {

	public Vector3 Offset;
	private Vector3 DefaultPos;
	
	public string url;
	public Vector3 DefaultScale = Vector3.one;
	
	void Start() {
		
		transform.localScale = DefaultScale;
		
	}
	
	void OnEnable() {
		
		transform.localScale = DefaultScale;
		
	}
	
	public void SetURL(string sUrl) {
		url = sUrl;
	}
	public void Upsell() {
		
		string CommerceURL = string.Empty;
		string redirectedurl = url;
		
		CommerceURL = PlayerPrefs.GetString("buy_URL_Mac");
		// A missing key reads back as empty, so the url field stays in use.
		if (CommerceURL != string.Empty)
		{
			redirectedurl = CommerceURL;
		}
		
		Application.OpenURL (redirectedurl);
		Debug.Log ("Opening URL: " + redirectedurl + " " + CommerceURL);
	}
}
