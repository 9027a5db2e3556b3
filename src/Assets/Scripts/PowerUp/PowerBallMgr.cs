/*
 * Shows the stored counts of split and steer power-ups. When one is chosen and its count is above
 * zero, its name is stored as CurrentPowerUp and the level is unpaused; with a count of zero or
 * less, nothing happens.
 */
using UnityEngine;

public class PowerBallMgr : MonoBehaviour {
	public LevelController LevelControl;
	public SpriteText SplitCounter;
	public SpriteText SteerCounter;
	
	public void SetCounters() {
		SplitCounter.Text = PlayerPrefs.GetInt("PowerUpSplit") + string.Empty;
		SteerCounter.Text = PlayerPrefs.GetInt("PowerUpSteer") + string.Empty;
	}
	
	public void PowerUpSplit() {
		Choose("PowerUpSplit");
	}
	
	public void PowerUpSteer() {
		Choose("PowerUpSteer");
	}
	
	private void Choose(string powerUp) {
		if(PlayerPrefs.GetInt(powerUp) <= 0) {
			return;
		}
		PlayerPrefs.SetString("CurrentPowerUp", powerUp);
		LevelControl.UnPauseGame();
	}
}
