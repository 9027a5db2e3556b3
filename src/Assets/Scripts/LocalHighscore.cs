/*
 * Keeps ten-place score tables in PlayerPrefs, storing each place as "HS_<table>_<place>" plus
 * "Name" and "Score". SubmitScore inserts a score in order and returns its 1-based place, or -1
 * when it does not make the ten. UpdateScoreTable writes the current table, with "A" appended to
 * its name, into Rows.
 */
using UnityEngine;

public class LocalHighscore : MonoBehaviour {
	public SpriteText[] Rows;
	private string CurrentTable = string.Empty;
	
	public void SetCurrentTable(string level) {
		CurrentTable = level;
	}
	
	private string Key(string table, int place) {
		return "HS_" + table + "_" + place;
	}
	
	public int SubmitScore(string name, int score, string table) {
		int place = 0;
		// The loop stops at the first empty or lower-scoring place, and ties stay ahead: with 300,
		// 250, 250 stored, a new 250 gets index 3 and returns 4.
		while(place < 10 && PlayerPrefs.HasKey(Key(table, place) + "Name") && PlayerPrefs.GetInt(Key(table, place) + "Score") >= score) {
			place++;
		}
		if(place == 10) {
			return -1;
		}
		for(int i = 9; i > place; i--) {
			if(PlayerPrefs.HasKey(Key(table, i - 1) + "Name")) {
				PlayerPrefs.SetString(Key(table, i) + "Name", PlayerPrefs.GetString(Key(table, i - 1) + "Name"));
				PlayerPrefs.SetInt(Key(table, i) + "Score", PlayerPrefs.GetInt(Key(table, i - 1) + "Score"));
			}
		}
		PlayerPrefs.SetString(Key(table, place) + "Name", name);
		PlayerPrefs.SetInt(Key(table, place) + "Score", score);
		return place + 1;
	}
	
	public void UpdateScoreTable() {
		string table = (CurrentTable != string.Empty ? CurrentTable : PlayerPrefs.GetString("SelectedLevel")) + "A";
		for(int i = 0; i < Rows.Length; i++) {
			if(PlayerPrefs.HasKey(Key(table, i) + "Name")) {
				Rows[i].Text = (i + 1) + ". " + PlayerPrefs.GetString(Key(table, i) + "Name") + "  " + PlayerPrefs.GetInt(Key(table, i) + "Score");
			} else {
				Rows[i].Text = (i + 1) + ".";
			}
		}
	}
}
