/*
 * Keeps one best score per leaderboard id in PlayerPrefs and replaces it only with a higher score;
 * empty ids are ignored.
 */
using UnityEngine;

public class High_Scores : MonoBehaviour {
	public void SubmitScore(int score, string leaderboardId) {
		if(string.IsNullOrEmpty(leaderboardId)) {
			return;
		}
		if(!PlayerPrefs.HasKey("HighScore_" + leaderboardId) || score > PlayerPrefs.GetInt("HighScore_" + leaderboardId)) {
			PlayerPrefs.SetInt("HighScore_" + leaderboardId, score);
		}
	}
}
