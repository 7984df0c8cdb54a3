/*
 * Holds round, leaderboard, theme and score level enums, each ending in a Max member equal to its
 * count, plus ISaved, a save contract over a StreamWriter and a load contract over a text block.
 */
using UnityEngine;
using System.IO;


public enum TRoundType {
	Time = 0,
	Moves = 1,
	Zen = 2,
	Max = 3
}

public enum TLeaderboard {
	Time = 0,
	Moves = 1,
	Zen = 2,
	Total = 3,
	Level = 4,
	Max = 5
}

public enum ThemesType {
	Classic = 0,
	Icons = 1,
	Bubbles = 2,
	Balls = 3,
	MaxThemesType = 4
}

public enum ScoreLevelIndex {
	Low = 0,
	Middle = 1,
	High = 2,
	MaxScoreLevelIndex = 3
}


public interface ISaved {
	bool save (StreamWriter fileWriter);
	bool load (string fileLinesBlock, bool convertPrev = false);

}
