/*
 * Drives one of ten player slots on a menu, taking its slot number 1 to 10 from its object name,
 * with user data kept in PlayerPrefs keys built as "User_" + ID + a stat suffix. Init shows either
 * the stored user or an add prompt. SelectForGame toggles the check box and either claims the
 * first free Player1On..Player4On seat or frees the seat this slot holds. ShowStats opens stats or
 * creates a new user. Update ties the visibility of the text and the check box to this object's
 * renderer every frame.
 */
using UnityEngine;

public class NameSelect : MonoBehaviour
{
	public SpriteText Name;
	public SpriteText Score;
	public GameObject Bar;
	public int PlayerID;
	public Main_Menu Menu;
	public UIStateToggleBtn CheckBox;
	
	/// <summary>
	/// Dims the slot, clears its text and turns off clicks on it and on its check box; visibility
	/// is still left to Update.
	/// </summary>
	public void GrayOut()
	{
		renderer.material.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
		Name.Text = string.Empty;
		Score.Text = string.Empty;
		collider.enabled = false;
		if (CheckBox)
		{
			CheckBox.gameObject.collider.enabled = false;
			CheckBox.renderer.material.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
		}
	}
	
	/// <summary>
	/// Slots 6 to 10 start with their text hidden, and slots 1 to 5 keep theirs; any other name
	/// does nothing. Update later copies this object's renderer state over these settings.
	/// </summary>
	void Awake()
	{
		if (this.gameObject.name == "Name_Selection6")
		{
			InitAwake();
		}
		else if (this.gameObject.name == "Name_Selection7")
		{
			InitAwake();
		}
		else if (this.gameObject.name == "Name_Selection8")
		{
			InitAwake();
		}
		else if (this.gameObject.name == "Name_Selection9")
		{
			InitAwake();
		}
		else if (this.gameObject.name == "Name_Selection10")
		{
			InitAwake();
		}
	}
	public void InitAwake()
	{
		Score.gameObject.renderer.enabled = false;
		Name.gameObject.renderer.enabled = false;
	}
	
	/// <summary>
	/// Maps the object name to a slot ID; a name outside Name_Selection1..10 does nothing.
	/// </summary>
	public void SelectForGame()
	{
		Debug.Log("SelectForGame");
		if (gameObject.name == "Name_Selection1")
		{
			SelectForGameID(1);
		}
		else if (gameObject.name == "Name_Selection2")
		{
			SelectForGameID(2);
		}
		else if (gameObject.name == "Name_Selection3")
		{
			SelectForGameID(3);
		}
		else if (gameObject.name == "Name_Selection4")
		{
			SelectForGameID(4);
		}
		else if (gameObject.name == "Name_Selection5")
		{
			SelectForGameID(5);
		}
		else if (gameObject.name == "Name_Selection6")
		{
			SelectForGameID(6);
		}
		else if (gameObject.name == "Name_Selection7")
		{
			SelectForGameID(7);
		}
		else if (gameObject.name == "Name_Selection8")
		{
			SelectForGameID(8);
		}
		else if (gameObject.name == "Name_Selection9")
		{
			SelectForGameID(9);
		}
		else if (gameObject.name == "Name_Selection10")
		{
			SelectForGameID(10);
		}
	}
	
	/// <summary>
	/// Only the first seat holding ID is cleared through Menu, checked in order from 1 to 4.
	/// NonFullGame is called even when no seat matched.
	/// </summary>
	public void DeSelectFromGame(int ID)
	{
		if (PlayerPrefs.GetInt("Player1On") == ID)
		{
			Menu.RemoveGamePlayer1();
			Debug.Log("DeSelectForGameID " + ID + " Player1On");
		}
		else if (PlayerPrefs.GetInt("Player2On") == ID)
		{
			Menu.RemoveGamePlayer2();
		}
		else if (PlayerPrefs.GetInt("Player3On") == ID)
		{
			Menu.RemoveGamePlayer3();
			Debug.Log("DeSelectForGameID " + ID + " Player3On");
		}
		else if (PlayerPrefs.GetInt("Player4On") == ID)
		{
			Menu.RemoveGamePlayer4();
			Debug.Log("DeSelectForGameID " + ID + " Player4On");
		}
		
		Menu.NonFullGame();
	}
	
	/// <summary>
	/// A missing name key makes CreateUser store one, so the second HasKey check then passes.
	/// </summary>
	private void SelectForGameID(int ID)
	{
		print ("SelectForGameID");
		if (!PlayerPrefs.HasKey("User_" + ID + "stName"))
		{
			CreateUser(ID);
		}
		if (PlayerPrefs.HasKey("User_" + ID + "stName"))
		{
			if (CheckBox)
			{
				// Toggling first means StateNum reflects the new choice: 1 means selected now, and
				// any other value means unselected.
				CheckBox.ToggleState();
			
				if (CheckBox.StateNum == 1)
				{
					Menu.EnableReadyBtn();
					
					// A seat value of 0 means the seat is free, and the ID goes into the lowest
					// free seat. Example: if seats 1 and 2 hold 3 and 7, ID 5 takes Player3On.
					if (PlayerPrefs.GetInt("Player1On") == 0)
					{
						PlayerPrefs.SetInt("Player1On", ID);
						Menu.Player1 = CheckBox;
						Debug.Log("SelectForGameID " + ID + " Player1On");
					} 
					else if (PlayerPrefs.GetInt("Player2On") == 0)
					{
						PlayerPrefs.SetInt("Player2On", ID);
						Menu.Player2 = CheckBox;
						Debug.Log("SelectForGameID " + ID + " Player2On");
					}
					else if (PlayerPrefs.GetInt("Player3On") == 0)
					{
						PlayerPrefs.SetInt("Player3On", ID);
						Menu.Player3 = CheckBox;
						Debug.Log("SelectForGameID " + ID + " Player3On");
					}
					else if (PlayerPrefs.GetInt("Player4On") == 0)
					{
						PlayerPrefs.SetInt("Player4On", ID);
						Menu.Player4 = CheckBox;
						Debug.Log("SelectForGameID " + ID + " Player4On");
						// Filling the fourth seat marks the game as full.
						Menu.FullGame();
					}
					else
					{
						// All four seats are taken, so the toggle is set back to unselected and a
						// fifth player is refused.
						CheckBox.SetToggleState(0);
					}
				}
				else
				{
					DeSelectFromGame(ID);
				}
			}
		}

	}
	
	/// <summary>
	/// Each frame the text follows this object's renderer. The check box stays hidden while
	/// PlayerID is 0, which InitForID sets for an empty slot.
	/// </summary>
	void Update()
	{
		if (CheckBox)
		{
			if (PlayerID == 0)
			{
				CheckBox.gameObject.renderer.enabled = false;
			}
			else
			{
				CheckBox.gameObject.renderer.enabled = gameObject.renderer.enabled;
			}
		}
		Score.gameObject.renderer.enabled = gameObject.renderer.enabled;
		Name.gameObject.renderer.enabled = gameObject.renderer.enabled;
	}
	
	/// <summary>
	/// Returns whether the slot has a stored user; it also returns false for names outside the ten
	/// slots.
	/// </summary>
	public bool Init()
	{
		if (gameObject.name == "Name_Selection1")
		{
			return InitForID(1);
		}
		else if (gameObject.name == "Name_Selection2")
		{
			return InitForID(2);
		}
		else if (gameObject.name == "Name_Selection3")
		{
			return InitForID(3);
		}
		else if (gameObject.name == "Name_Selection4")
		{
			return InitForID(4);
		}
		else if (gameObject.name == "Name_Selection5")
		{
			return InitForID(5);
		}
		else if (gameObject.name == "Name_Selection6")
		{
			return InitForID(6);
		}
		else if (gameObject.name == "Name_Selection7")
		{
			return InitForID(7);
		}
		else if (gameObject.name == "Name_Selection8")
		{
			return InitForID(8);
		}
		else if (gameObject.name == "Name_Selection9")
		{
			return InitForID(9);
		}
		else if (gameObject.name == "Name_Selection10")
		{
			return InitForID(10);
		}
		return false;
	}
	
	/// <summary>
	/// Uses the same name mapping as SelectForGame, but routes to CreateID.
	/// </summary>
	public void ShowStats()
	{
		if (gameObject.name == "Name_Selection1")
		{
			CreateID(1);
		}
		else if (gameObject.name == "Name_Selection2")
		{
			CreateID(2);
		}
		else if (gameObject.name == "Name_Selection3")
		{
			CreateID(3);
		}
		else if (gameObject.name == "Name_Selection4")
		{
			CreateID(4);
		}
		else if (gameObject.name == "Name_Selection5")
		{
			CreateID(5);
		}
		else if (gameObject.name == "Name_Selection6")
		{
			CreateID(6);
		}
		else if (gameObject.name == "Name_Selection7")
		{
			CreateID(7);
		}
		else if (gameObject.name == "Name_Selection8")
		{
			CreateID(8);
		}
		else if (gameObject.name == "Name_Selection9")
		{
			CreateID(9);
		}
		else if (gameObject.name == "Name_Selection10")
		{
			CreateID(10);
		}
	}
	
	/// <summary>
	/// A slot counts as used whenever its name key exists, even when the stored name is empty.
	/// </summary>
	bool InitForID(int ID)
	{
		if (PlayerPrefs.HasKey("User_" + ID + "stName"))
		{
			PlayerID = ID;
			Name.Text = PlayerPrefs.GetString("User_" + ID + "stName");
			// Shows the stored average as an integer followed by " Avg.", e.g. 142 Avg.; a missing
			// average reads as 0.
			Score.Text = PlayerPrefs.GetInt("User_" + ID + "stScoreAverage") + " Avg.";
			collider.enabled = true;
			
			gameObject.renderer.material.color = new Color(125,125,125,255);
			
			if (CheckBox)
			{
				CheckBox.gameObject.renderer.enabled = gameObject.renderer.enabled;
				
				// A nonzero Player4On means the game is full: only slots already checked stay
				// clickable, and the rest are locked and tinted light gray.
				if (PlayerPrefs.GetInt("Player4On") != 0)
				{
					if (CheckBox.StateNum == 1)
					{
						gameObject.collider.enabled = true;
						CheckBox.gameObject.collider.enabled = true;
						CheckBox.renderer.material.color = gameObject.renderer.material.color;
					}
					else
					{
						gameObject.collider.enabled = false;
						CheckBox.gameObject.collider.enabled = false;
						CheckBox.gameObject.renderer.material.color = new Color(0.75f, 0.75f, 0.75f, 1.0f);
					}
	
				}
				else
				{
					CheckBox.gameObject.collider.enabled = true;
					gameObject.collider.enabled = true;
					CheckBox.renderer.material.color = gameObject.renderer.material.color;
				}
			}
			
			return true;
		}
		else
		{
			// With no user, PlayerID 0 makes Update hide the check box, and the text invites
			// adding a player.
			PlayerID = 0;
			Name.Text = "ADD PLAYER";
			Score.Text = string.Empty;
			collider.enabled = true;
			
			gameObject.renderer.material.color = new Color(125,125,125,255);
			
			return false;
		}
	}
	/// <summary>
	/// For an existing user, sets CurrentPlayer and opens stats unless they are already open;
	/// otherwise it creates a new user.
	/// </summary>
	private void CreateID(int ID)
	{
		if (PlayerPrefs.HasKey("User_" + ID + "stName"))
		{
			Debug.Log("Show Stats for : " + ID);
			PlayerPrefs.SetInt("CurrentPlayer", ID);
			if (!Menu.StatsOpen)
			{
				Menu.OpenStats();
			}
		}
		else
		{
			CreateUser(ID);
		}
	}
	
	/// <summary>
	/// Writes zeroed stats and default settings for the ID, overwriting any values already stored
	/// under it, and sets CurrentPlayer to this ID. It then refreshes the slot and the menu
	/// selection and opens name entry.
	/// </summary>
	public void CreateUser(int ID)
	{	
		Debug.Log("Create User : " + ID);
		
		PlayerPrefs.SetInt("CurrentPlayer", ID);
		
		PlayerPrefs.SetString("User_" + ID + "stName", string.Empty);
		PlayerPrefs.SetInt("User_" + ID + "stScoreAverage", 0);
		PlayerPrefs.SetInt("User_" + ID + "stGPAverage", 0);
		PlayerPrefs.SetInt("User_" + ID + "stHighScore", 0);
		PlayerPrefs.SetInt("User_" + ID + "stGPHigh", 0);
		PlayerPrefs.SetInt("User_" + ID + "stStrikesTotal", 0);
		PlayerPrefs.SetInt("User_" + ID + "stSparesTotal", 0);
		PlayerPrefs.SetInt("User_" + ID + "stTotalGamesPlayed", 0);
		PlayerPrefs.SetInt("User_" + ID + "stSplitTotal", 0);
		PlayerPrefs.SetInt("User_" + ID + "stSplitPicksTotal", 0);
		PlayerPrefs.SetInt("User_" + ID + "stGutterballs", 0);
		PlayerPrefs.SetInt("User_" + ID + "stPowerUpsUsed", 0);
		PlayerPrefs.SetFloat("User_" + ID + "stSpinTotal", 0f);
		PlayerPrefs.SetInt("User_" + ID + "stTotalThrows", 0);
		// FOLLOW and REPLAY start on and STEER starts off; these keys use their own prefix rather
		// than User_.
		PlayerPrefs.SetInt("FOLLOW_" + ID, 1);
		PlayerPrefs.SetInt("REPLAY_" + ID, 1);
		PlayerPrefs.SetInt("STEER_" + ID, 0);
		PlayerPrefs.SetInt("User_" + ID + "stScoreTotal", 0);
		PlayerPrefs.SetInt("User_" + ID + "skPinsEarned", 0);
		
		// The starting ball cycles by ID in the groups 1,5,9 / 2,6,10 / 3,7 / all others, such as
		// 4 and 8. Example: ID 6 gets BowlingBall_3.
		if ((ID == 1) || (ID == 5) || (ID == 9))
		{
			PlayerPrefs.SetString("User_" + ID + "stLastBall", "BowlingBall_17");
		}
		else if ((ID == 2) || (ID == 6) || (ID == 10))
		{
			PlayerPrefs.SetString("User_" + ID + "stLastBall", "BowlingBall_3");
		}
		else if ((ID == 3) || (ID == 7))
		{
			PlayerPrefs.SetString("User_" + ID + "stLastBall", "BowlingBall_19");
		}
		else
		{
			PlayerPrefs.SetString("User_" + ID + "stLastBall", "BowlingBall_23");
		}
		
		// Runs after the name key is written, so InitForID finds it and shows the slot as used.
		InitForID(ID);
		Menu.InitPlayerSelection();
		Menu.StartNameEntry();
	}
}
