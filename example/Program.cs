/*
 * Drives the game as a text-controlled session. Main reads options as flag/value pairs and starts
 * the scenes. It then passes each line from standard input to Command until a quit command, end of
 * input, or Host.QuitRequested. Command turns each word into touches, back presses or button
 * clicks, and calls Host.Step after each input so the game handles it in a frame. Screen returns a
 * text snapshot: active uGUI texts, the lines from UI.describeScreen, a grid of the board pieces,
 * the leaderboard controls while shown, and GUIText lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: reads the player's commands from standard input, one a line, and prints what the
/// game shows.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string data = Path.Combine(Path.GetTempPath(), "game-data");
		int width = 640, height = 960, seed = 1;
		// Options are read in pairs, so a last flag with no value after it is skipped by the loop
		// bound.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			switch (args[i]) {
			case "--data": data = args[i + 1]; break;
			case "--width": width = int.Parse(args[i + 1]); break;
			case "--height": height = int.Parse(args[i + 1]); break;
			case "--seed": seed = int.Parse(args[i + 1]); break;
			case "--fb-user": FB.TestUserId = args[i + 1]; break;
			case "--fb-name": FB.TestUserName = args[i + 1]; break;
			case "--fb-friends": FB.TestFriends = args[i + 1].Split(','); break;
			default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		Scenes.Start(width, height, data, seed);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
			if (!Command(line, Console.Out))
				break;
		}
		return 0;
	}

	/// <summary>
	/// Invariant culture, so "1.5" parses the same whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Command(string line, TextWriter output)
	{
		// A null separator array splits on any whitespace, and RemoveEmptyEntries lets several
		// spaces stand between words, so "tap  100 200" gives three words.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are treated as comments and skipped.
		if (w.Length == 0 || w[0].StartsWith("#"))
			return true;
		switch (w[0]) {
		case "wait": Host.Run(F(w[1])); break;
		// Down and up at one point, each followed by a step, so the game sees a frame with the
		// touch held and then one with it released.
		case "tap":
			Host.TouchDown(new Vector2(F(w[1]), F(w[2])));
			Host.Step();
			Host.TouchUp(new Vector2(F(w[1]), F(w[2])));
			Host.Step();
			break;
		case "drag":
			// Coordinates come in x,y pairs: the first pair touches down and later pairs move. For
			// "drag 10 20 30 40 50 60" (7 words), i=1 goes down, i=3 moves, and i=5 moves and
			// then, as 5+3 >= 7, releases.
			for (int i = 1; i + 1 < w.Length; i += 2) {
				Vector2 p = new Vector2(F(w[i]), F(w[i + 1]));
				if (i == 1) Host.TouchDown(p); else Host.TouchMove(p);
				Host.Step();
				if (i + 3 >= w.Length) { Host.TouchUp(p); Host.Step(); }
			}
			break;
		case "back": Host.PressBack(); Host.Step(); break;
		case "click":
			GameObject o = GameObject.Find(w[1]);
			Button b = o != null ? o.GetComponent<Button>() : null;
			if (b == null) output.WriteLine("no button " + w[1]);
			else { b.onClick.Invoke(); Host.Step(); }
			break;
		case "screen": output.Write(Screen()); break;
		case "quit": return false;
		default: output.WriteLine("unknown command " + w[0]); break;
		}
		return true;
	}

	/// <summary>
	/// Bounds are inclusive and use the engine's screen size, with the origin at the bottom-left,
	/// as taps use.
	/// </summary>
	static bool OnScreen(Vector2 p) { return p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height; }

	// the game board's background drawn by the dark toolkit
	static bool DarkBoardShown()
	{
		return UIDialogsManager.Instance.getDialog(UIDialogsType.GAMEBOARD).transformChildren
			.Exists(c => c.visible && c is UISprite && ((UISprite)c).manager == UIManager.Instance.bkgBlackToolkit);
	}

	/// <summary>
	/// Quotes a text, writes newlines as \n so each entry stays on one line, and prints null as "".
	/// </summary>
	static string Q(string s) { return "\"" + (s ?? "").Replace("\n", "\\n") + "\""; }

	/// <summary>What a player would see: the loader's texts, the dialogs, the board, the leaderboard window.</summary>
	public static string Screen()
	{
		var sb = new System.Text.StringBuilder();
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)) {
				// A text whose parent holds a Button is reported as that button, named by its
				// GameObject, so it can be used with click.
				Button b = t.transform.parent != null ? t.transform.parent.gameObject.GetComponent<Button>() : null;
				sb.AppendLine(b != null ? "loader button " + b.gameObject.name + " " + Q(t.text) : "loader text " + Q(t.text));
			}
		foreach (string l in UI.describeScreen())
			sb.AppendLine(l == "dialog UIDGameBoard" && DarkBoardShown() ? l + " (dark)" : l);
		GameBoardManager board = GameBoardManager.Instance;
		// The grid is printed only while at least one piece lies inside the screen.
		if (board != null && board.Items != null && board.Items.Cast<Item>().Any(it => it != null && OnScreen(it.ScreenPosition))) {
			Item first = board.Items[0, 0];
			sb.AppendLine("board (colour@x,y, top row first), pieces like " + (first != null ? first.sprite.gameObject.name : "-") + ":");
			for (int r = 0; r < board.rows; r++) {
				var cells = new List<string>();
				for (int c = 0; c < board.columns; c++) {
					Item it = board.Items[r, c];
					// Each cell is "type@x,y" in whole screen pixels, or "-" for an empty cell or
					// one off screen.
					cells.Add(it == null || !OnScreen(it.ScreenPosition) ? "-" : it.type + "@" + (int)it.ScreenPosition.x + "," + (int)it.ScreenPosition.y);
				}
				sb.AppendLine("  " + string.Join(" ", cells));
			}
		}
		if (GUILeaderboards.Instance != null && GUILeaderboards.Instance.ShowLeaderboard)
			foreach (Host.GuiControl g in Host.GuiControls)
				sb.AppendLine("leaderboard " + g.Kind + " " + Q(g.Text) + " at " + (int)g.ScreenRect.center.x + " " + (int)(UnityEngine.Screen.height - g.ScreenRect.center.y));
		foreach (GUIText g in UnityEngine.Object.FindObjectsOfType<GUIText>())
			if (g.gameObject.activeInHierarchy && !string.IsNullOrEmpty(g.text))
				sb.AppendLine("fps " + Q(g.text));
		return sb.ToString();
	}
}
