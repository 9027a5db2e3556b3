using System;
using System.IO;
using UnityEngine;
using Xunit;

// The alley and ball lists shipped in Resources, as the menu's Init and BallSelection parse them.
public class DataTests {
	static string[] Lines(string list) {
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", list + ".txt")).Split('\n');
	}

	[Fact]
	public void EachAlleyAndBallOfTheListsIsParsed() {
		TestHost.Start("Main_Menu");
		TestHost.Do("wait 0.1");
		foreach(string line in Lines("LevelsPC")) {
			string key = line.Substring(0, line.IndexOf(':'));
			Assert.NotEqual("", PlayerPrefs.GetString(key + "Name"));
			int cost = int.Parse(PlayerPrefs.GetString(key + "Cost"));
			Assert.Equal(cost == 0, PlayerPrefs.GetString(key + "Purchased") == "1");
		}
		foreach(string line in Lines("BowlingBalls")) {
			string key = line.Substring(0, line.IndexOf(':'));
			foreach(string field in new string[] { "Cost", "Speed", "Spin", "Name", "Type" }) {
				Assert.NotEqual("", PlayerPrefs.GetString(key + field));
			}
		}
		// the free build's list: MenuRulesTests.FreeBuildKeepsALockedAlleyLocked
	}
}
