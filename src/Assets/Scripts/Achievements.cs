/*
 * Keeps each achievement's progress as a percentage in PlayerPrefs under "ach_" plus its id. The
 * game's event methods feed AwardAchievement, either with 100 or through AwardSteps, which works
 * out a share from the number at the end of each matching id. Ids that reach 100 are collected in
 * Earned. CheckAchievementsEarned lists their titles and springs the panel in, and
 * StopPanelMovement snaps it into place. LaunchAchievements lists every row with its floored
 * stored percentage; an id never awarded shows 0%.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievements : MonoBehaviour {
	public SpriteText ListText;
	public GameObject Panel;
	public SpriteText PanelText;
	private List<string> Earned = new List<string>();
	
	/// <summary>
	/// AwardSteps reads the target from the text after the prefix, so every id that starts with
	/// "strike_", "score_" or "gold_" must end in a number.
	/// </summary>
	private static string[,] Table = {
		{"strike_3", "Turkey: 3 strikes in a row"},
		{"strike_6", "6 strikes in a row"},
		{"strike_12", "Perfect game: 12 strikes in a row"},
		{"spare_1", "Pick up a spare"},
		{"split_1", "Pick up a split"},
		{"split_7_10", "Pick up the 7-10 split"},
		{"score_200", "Score 200 in a game"},
		{"score_250", "Score 250 in a game"},
		{"score_300", "Score 300 in a game"},
		{"gold_100", "Earn 100 golden pins in a game"},
		{"gold_500", "Earn 500 golden pins in a game"},
		{"gold_1000", "Earn 1,000 golden pins in a game"},
		{"pow_bomb1", "Strike with a Bomb ball"},
		{"pow_splits1", "Strike with a Split ball"},
		{"pow_steer1", "Strike with a Steer ball"},
		{"spin_x_2", "Strike with a 2x spin bonus"},
		{"spin_x_3", "Strike with a 3x spin bonus"},
		{"spin_spare_2X", "Spare with a 2x spin bonus"},
		{"spin_spare_3X", "Spare with a 3x spin bonus"},
		{"miss_1", "Miss every pin of a split"},
		{"miss_2", "Leave a single pin on the first ball"},
		{"miss_3", "Three open frames in a row"},
		{"game_clean", "Clean game: no open frames"}
	};
	
	public void AwardAchievement(string id, float percent) {
		percent = Mathf.Min(percent, 100f);
		// Progress only rises: an unset key reads 0, so zero, negative, lower or repeated values
		// return here, and once an id is stored at 100 it is never added to Earned again.
		if(percent <= PlayerPrefs.GetFloat("ach_" + id)) {
			return;
		}
		PlayerPrefs.SetFloat("ach_" + id, percent);
		if(percent >= 100f) {
			Earned.Add(id);
		}
	}
	
	private void AwardSteps(string prefix, int value) {
		for(int i = 0; i < Table.GetLength(0); i++) {
			if(Table[i, 0].StartsWith(prefix)) {
				// Example: AwardSteps("strike_", 4) gives strike_3 133, capped to 100, then
				// strike_6 66.7 and strike_12 33.3.
				AwardAchievement(Table[i, 0], value * 100f / int.Parse(Table[i, 0].Substring(prefix.Length)));
			}
		}
	}
	
	public void StrikeAchievement(int streak) {
		AwardSteps("strike_", streak);
	}
	
	public void SpareAchievement() {
		AwardAchievement("spare_1", 100f);
	}
	
	public void SplitAchievement(string splitName) {
		AwardAchievement("split_1", 100f);
		// Only this exact name also earns split_7_10.
		if(splitName == "7-10 Split") {
			AwardAchievement("split_7_10", 100f);
		}
	}
	
	public void GameScoreAchievement(int score) {
		AwardSteps("score_", score);
	}
	
	public void GoldPinsAchievement(int pins) {
		AwardSteps("gold_", pins);
	}
	
	private string Title(string id) {
		for(int i = 0; i < Table.GetLength(0); i++) {
			if(Table[i, 0] == id) {
				return Table[i, 1];
			}
		}
		return id;
	}
	
	public void CheckAchievementsEarned() {
		string text = string.Empty;
		foreach(string id in Earned) {
			Debug.Log("Achievement earned: " + Title(id));
			text += Title(id) + "\n";
		}
		// TrimEnd drops the last newline; if nothing was earned, the text is empty and the panel
		// does not move.
		PanelText.Text = text.TrimEnd('\n');
		if(Earned.Count > 0) {
			// The panel is set 600 units left of its place, then springs to local x 0 over one
			// second.
			Panel.transform.localPosition = Panel.transform.localPosition.SetAxis("x", -600f);
			iTween.MoveTo(Panel, iTween.Hash("x", 0, "islocal", true, "time", 1f, "easetype", "spring"));
		}
	}
	
	public void StopPanelMovement() {
		iTween.Stop(Panel);
		Panel.transform.localPosition = Panel.transform.localPosition.SetAxis("x", 0f);
	}
	
	public void LaunchAchievements() {
		string text = string.Empty;
		for(int i = 0; i < Table.GetLength(0); i++) {
			text += Table[i, 1] + "  " + Mathf.FloorToInt(PlayerPrefs.GetFloat("ach_" + Table[i, 0])) + "%\n";
		}
		ListText.Text = text.TrimEnd('\n');
	}
}
