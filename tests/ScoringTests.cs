using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScoringTests {
	// Bowls the rolls through a PlayerCard the way LevelController does: SetScore per ball, IncFrame when
	// a frame ends (Strike, Spare, FrameOver), and the game-over check on Continue.
	static LevelController.PlayerCard Bowl(params int[] rolls) {
		LevelController.PlayerCard card = new LevelController.PlayerCard();
		foreach(int pins in rolls) {
			// Every roll given must be bowled before the game ends, so a surplus roll fails here.
			Assert.False(card.PlayerGameOver);
			string state = card.SetScore(pins);
			if(state == "Continue") {
				card.IsPlayerGameOver();
			} else {
				card.IncFrame();
			}
		}
		card.UpdateAllFrames();
		return card;
	}

	[Fact]
	public void StrikesSparesOpenAndTenthFrameBonusBalls() {
		// X, 7/, 9-, X, X, X, 2 3, 6/, 7/, tenth: X 8 1 -> 10+20+19+9+30+22+15+5+17+20+19 per frame
		LevelController.PlayerCard card = Bowl(10, 7, 3, 9, 0, 10, 10, 10, 2, 3, 6, 4, 7, 3, 10, 8, 1);
		// These are running totals of the per-frame scores above: 10+10=20, +19=39, +9=48.
		int[] expected = { 20, 39, 48, 78, 100, 115, 120, 137, 157, 176 };
		for(int i = 0; i < 10; i++) {
			Assert.Equal(expected[i], card.FrameData[i].Score);
		}
		Assert.True(card.PlayerGameOver);
		Assert.Equal("Strike", card.FrameData[9].FrameAward);
	}

	[Fact]
	public void PerfectGameAndOpenTenth() {
		// Twelve strikes: one per frame plus the tenth frame's two bonus balls.
		LevelController.PlayerCard perfect = Bowl(10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10);
		Assert.Equal(300, perfect.FrameData[9].Score);
		Assert.True(perfect.PlayerGameOver);

		LevelController.PlayerCard open = Bowl(3, 4, 3, 4, 3, 4, 3, 4, 3, 4, 3, 4, 3, 4, 3, 4, 3, 4, 9, 1, 5);
		// Nine open frames of 7 pins, then 9+1+5 in the tenth: 63+15=78.
		Assert.Equal(9 * 7 + 15, open.FrameData[9].Score);
		Assert.Equal("FrameOver", open.FrameData[8].FrameState);
		Assert.Equal("Spare", open.FrameData[9].FrameAward);
	}
}
