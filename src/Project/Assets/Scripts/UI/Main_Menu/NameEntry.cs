/*
 * Fills the name text field with the stored name of the player whose number is saved under
 * CurrentPlayer.
 */
using UnityEngine;

public class NameEntry : MonoBehaviour
{
	private int CurPlayer = 1;
	public UIPanelManager PanelMgr;
	public DynamicFontSizeSpriteText NameTextField;
	
	public void StartNameEntry()
	{
		CurPlayer = PlayerPrefs.GetInt("CurrentPlayer");
		string UserName = PlayerPrefs.GetString("Player" + CurPlayer + "Name");
		
		NameTextField.Text = UserName;
	}
	
	void Update()
	{
		
	}
}
