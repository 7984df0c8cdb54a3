using System;
using System.IO;
using System.Text;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started through the example's scenes, driven by the start program's commands.</summary>
public class Play
{
	public readonly string Data;
	public readonly StringBuilder Log = new StringBuilder();

	public Play(string data = null, int seed = 1, bool skipThemes = true)
	{
		Data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Host.Log = s => Log.AppendLine(s);
		// the game fills its static tables once a run
		Definitions.itemsType.Clear();
		Definitions.themesProtIds.Clear();
		Scenes.Start(640, 960, Data, seed);
		Run("wait 3");
		if (skipThemes)
			Run("click ThemesDlgOKButton");
	}

	public string Run(params string[] commands)
	{
		StringWriter w = new StringWriter();
		foreach (string c in commands)
			Program.Command(c, w);
		return w.ToString();
	}

	public string Screen { get { return Program.Screen(); } }

	/// <summary>Taps the button whose line in `screen` holds the text, and waits for the dialogs to move.</summary>
	public void Tap(string text, float wait = 1.5f)
	{
		foreach (string line in Screen.Split('\n'))
			if ((line.StartsWith("button") || line.StartsWith("leaderboard Button")) && !line.Contains("(blocked)") && (line.Contains("\"" + text + "\"") || line.Contains("(" + text + ")") || line.Contains("[" + text + "]"))) {
				string[] w = line.Trim().Split(' ');
				Run("tap " + w[w.Length - 2] + " " + w[w.Length - 1], "wait " + wait);
				return;
			}
		throw new Exception("no button " + text + " on screen:\n" + Screen);
	}

	/// <summary>From the main menu into a round of the mode's button, past the sign-in prompt; a
	/// player who has done the tutorial, unless the test plays it.</summary>
	public void StartRound(string button = "PLAY", bool tutorialDone = true)
	{
		if (tutorialDone)
			SaveManager.User.TutorialDone = true;
		Tap(button);
		if (Screen.Contains("LATER"))
			Tap("LATER");
	}

	public void TapItem(Item item, float wait = 1)
	{
		Run("tap " + (int)item.ScreenPosition.x + " " + (int)item.ScreenPosition.y, "wait " + wait);
	}

	public int Clock { get { return int.Parse(System.Text.RegularExpressions.Regex.Match(Screen, "TIME\\\\n (\\d+)").Groups[1].Value); } }

	public Item[,] Board { get { return GameBoardManager.Instance.Items; } }
	public int Score { get { return GameManager.Instance.ScoreRound; } }

	// lays a piece of the colour at the cell, as the tutorial does
	public Item Set(int row, int column, ItemType type)
	{
		Board[row, column].clearItem(true);
		GameBoardManager.Instance.createAndAddItem(row, column, type);
		return Board[row, column];
	}

	public void Drag(params Item[] items) { Drag(1, items); }

	public void Drag(float wait, params Item[] items)
	{
		StringBuilder s = new StringBuilder("drag");
		foreach (Item it in items)
			s.Append(" " + (int)it.ScreenPosition.x + " " + (int)it.ScreenPosition.y);
		Run(s.ToString(), "wait " + wait);
	}
}
