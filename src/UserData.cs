/*
 * LoadLocal reads the slot's file, decrypts it when needed and hands its lines to read. read
 * splits the text into blocks at the end markers, takes the key=value lines into the properties
 * and keeps the super-hit block as text. Only the active player's block is passed on to
 * SuperHitManager. Save writes the same layout back, with the active player's super hits taken
 * live from SuperHitManager. It can then push the scores to the leaderboards. Any read or parse
 * failure turns the slot into a new player.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// One player's progress, kept in the file named by its slot number under SaveManager.DataPath:
/// a "[user]" block of key=value lines and the SuperHitManager block, each ending with "[block]";
/// the whole text is AES-encrypted (base64) when SaveManager.CryptoOn.
/// </summary>
public class UserData
{
	// charges of the running round's super hits, by type
	public class TRoundData
	{
		/// <summary>
		/// One entry per super-hit type up to MaxSuperHitType inclusive, hence the +1.
		/// </summary>
		private int[] percents = new int[(int)SuperHitType.MaxSuperHitType + 1];

		public TRoundData() { }
		/// <summary>
		/// Throws when the count differs from the number of types, and LoadLocal then starts a new
		/// player.
		/// </summary>
		public TRoundData(string text) { percents = parseInts(text, percents.Length); }

		public void setSuperHitPercent(SuperHitType type, int percent) { percents[(int)type] = percent; }
		public int getSuperHitPercent(SuperHitType type) { return percents[(int)type]; }
		public override string ToString() { return string.Join(",", percents); }
	}

	// files of an older version are read and flagged as Converted
	private const int DATA_VERSION = 1;
	private const string HITS_HEADER = "[superhits]";
	/// <summary>
	/// Markers match only as whole lines, since read compares each line exactly.
	/// </summary>
	private const string BLOCK_END = "[block]";

	/// <summary>
	/// SHA-256 gives the 32-byte AES key and MD5 the 16-byte IV that the AES block needs.
	/// initializeCrypto replaces both, and a file decrypts only with the pair it was written with.
	/// </summary>
	private static byte[] cryptoKey = SHA256.HashData(new byte[0]);
	private static byte[] cryptoIV = MD5.HashData(new byte[0]);

	// the super-hit block of a player that is not the active one (other slots)
	private string superHitsBlock;

	public int Num { get; set; }
	public string UserId { get; set; }
	public bool Converted { get; set; }
	public int[] BestScores { get; set; }
	public int TotalScore { get; set; }
	public int Level { get; set; }
	public int LevelScore { get; set; }
	public int Coins { get; set; }
	public int RoundsPlayed { get; set; }
	public bool RateOff { get; set; }
	public bool TutorialDone { get; set; }
	public ThemesType ThemeId { get; set; }
	public bool DarkOn { get; set; }
	public bool MusicMute { get; set; }
	public bool EffectsMute { get; set; }
	public TRoundData RoundData { get; set; }

	public UserData()
	{
		Clear(true);
	}

	/// <summary>
	/// The slot number is the file name, so Num 2 is stored as DataPath/2.
	/// </summary>
	private string FileName { get { return Path.Combine(SaveManager.DataPath, Num.ToString()); } }

	public bool SaveExist() { return File.Exists(FileName); }

	/// <summary>
	/// An empty id never matches, so a signed-out player matches no account.
	/// </summary>
	public bool checkUserId(string userId) { return !string.IsNullOrEmpty(userId) && userId == UserId; }

	// progress starts again; all: the account and the settings too
	public void Clear(bool all)
	{
		BestScores = new int[(int)TRoundType.Max];
		TotalScore = LevelScore = Coins = RoundsPlayed = 0;
		Level = 1;
		RoundData = new TRoundData();
		// The same header, blank line and end marker layout that Save writes for another slot.
		superHitsBlock = HITS_HEADER + "\n\n" + BLOCK_END;
		if (all) {
			UserId = string.Empty;
			Converted = RateOff = TutorialDone = DarkOn = MusicMute = EffectsMute = false;
			ThemeId = ThemesType.Classic;
		}
	}

	// apply: the super hits go to SuperHitManager (the active player); false for a probed slot
	public bool LoadLocal(bool apply)
	{
		if (!SaveExist()) {
			Clear(true);
			return false;
		}
		try {
			string text = File.ReadAllText(FileName);
			// A wrong key or damaged base64 throws here and lands in the catch below.
			if (SaveManager.CryptoOn) text = decrypt(text.Trim());
			// Removing carriage returns lets files with CRLF endings still match the marker lines
			// exactly.
			read(text.Replace("\r", "").Split('\n'));
		} catch (Exception e) {
			Debug.LogWarning("UserData: damaged save " + FileName + " (" + e.Message + "), new player");
			Clear(true);
			return false;
		}
		// Reached only after a full parse, so a damaged file never reaches SuperHitManager.
		if (apply && SuperHitManager.Instance != null) {
			SuperHitManager.Instance.load(superHitsBlock, Converted);
		}
		return true;
	}

	private void read(string[] lines)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		int start = 0;
		for (int i = 0; i < lines.Length; i++) {
			if (lines[i] != BLOCK_END) continue;
			// A block starting with the super-hit header is kept verbatim, header and end marker
			// included. For any other block the first line, such as "[user]", is skipped.
			if (lines[start] == HITS_HEADER) {
				superHitsBlock = string.Join("\n", lines, start, i - start + 1);
			} else {
				for (int j = start + 1; j < i; j++) {
					int eq = lines[j].IndexOf('=');
					// Splits at the first '=', so a value may contain '='. A line without '=', or
					// one starting with it, is ignored, and a later duplicate key wins.
					if (eq > 0) values[lines[j].Substring(0, eq)] = lines[j].Substring(eq + 1);
				}
			}
			start = i + 1;
		}

		// A missing key or a non-number throws, which makes LoadLocal start a new player.
		Func<string, int> num = key => int.Parse(values[key]);
		Func<string, bool> flag = key => num(key) != 0;
		// A file with ver=0 loads as Converted even with conv=0. Save then writes conv=1, so the
		// flag stays.
		Converted = num("ver") < DATA_VERSION || flag("conv");
		UserId = values["id"];
		BestScores = parseInts(values["best"], (int)TRoundType.Max);
		TotalScore = num("total");
		Level = num("level");
		LevelScore = num("levelScore");
		Coins = num("coins");
		RoundsPlayed = num("rounds");
		RateOff = flag("rateOff");
		TutorialDone = flag("tutorial");
		ThemeId = (ThemesType)num("theme");
		DarkOn = flag("dark");
		MusicMute = flag("musicMute");
		EffectsMute = flag("effectsMute");
		RoundData = new TRoundData(values["round"]);
	}

	public bool Save(bool cloud, SaveManager.SaveCloudDelegate callback)
	{
		try {
			// The whole text is built in memory first, and the file is written in a single call.
			using (MemoryStream stream = new MemoryStream())
			using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false))) {
				// Lines end in "\n" on every platform, matching how read splits them.
				writer.NewLine = "\n";
				writer.WriteLine("[user]");
				writer.WriteLine("ver=" + DATA_VERSION);
				writer.WriteLine("conv=" + (Converted ? 1 : 0));
				writer.WriteLine("id=" + UserId);
				writer.WriteLine("best=" + string.Join(",", BestScores));
				writer.WriteLine("total=" + TotalScore);
				writer.WriteLine("level=" + Level);
				writer.WriteLine("levelScore=" + LevelScore);
				writer.WriteLine("coins=" + Coins);
				writer.WriteLine("rounds=" + RoundsPlayed);
				writer.WriteLine("rateOff=" + (RateOff ? 1 : 0));
				writer.WriteLine("tutorial=" + (TutorialDone ? 1 : 0));
				writer.WriteLine("theme=" + (int)ThemeId);
				writer.WriteLine("dark=" + (DarkOn ? 1 : 0));
				writer.WriteLine("musicMute=" + (MusicMute ? 1 : 0));
				writer.WriteLine("effectsMute=" + (EffectsMute ? 1 : 0));
				writer.WriteLine("round=" + RoundData);
				writer.WriteLine(BLOCK_END);
				// Another slot writes back the block read from its own file, so saving it never
				// copies the active player's super hits.
				if (this == SaveManager.User && SuperHitManager.Instance != null) {
					writer.WriteLine(HITS_HEADER);
					SuperHitManager.Instance.save(writer);
				} else {
					writer.WriteLine(superHitsBlock);
				}
				writer.Flush();
				string text = Encoding.UTF8.GetString(stream.ToArray());
				File.WriteAllText(FileName, SaveManager.CryptoOn ? encrypt(text) : text);
			}
		} catch (Exception e) {
			Debug.LogWarning("UserData: save failed " + FileName + " (" + e.Message + ")");
			return false;
		}
		// Sync and callback happen only after a successful write. A failed save returns false
		// without calling back.
		if (cloud) SyncCloud();
		if (callback != null) callback();
		return true;
	}

	// the player's scores to the server's leaderboards
	public void SyncCloud()
	{
		if (!ParseManager.UserLogged) return;
		// Boards before Total index BestScores by their number, Total sends TotalScore and any
		// later board sends Level. For example, Moves sends BestScores[(int)Moves].
		for (TLeaderboard lb = TLeaderboard.Time; lb < TLeaderboard.Max; lb++) {
			int score = lb < TLeaderboard.Total ? BestScores[(int)lb] : (lb == TLeaderboard.Total ? TotalScore : Level);
			// submitScore drops values of zero or less and any value not above the stored best.
			ParseManager.Instance.submitScore(getLbId(lb), score);
		}
	}

	// board names: Time, Moves, Zen, Total, Level
	public static string getLbId(TLeaderboard lb) { return lb.ToString(); }

	private static int[] parseInts(string text, int count)
	{
		int[] values = Array.ConvertAll(text.Split(','), int.Parse);
		// For example, "5,7" where three values are expected throws. An empty or non-numeric entry
		// already throws in int.Parse.
		if (values.Length != count) throw new FormatException("expected " + count + " values: " + text);
		return values;
	}

	//
	// crypto
	//

	public static void initializeCrypto(string key, string iv)
	{
		cryptoKey = SHA256.HashData(Encoding.UTF8.GetBytes(key));
		cryptoIV = MD5.HashData(Encoding.UTF8.GetBytes(iv));
	}

	public static string encrypt(string text)
	{
		using (Aes aes = Aes.Create()) {
			aes.Key = cryptoKey;
			// The output is the base64 of the CBC ciphertext with the default PKCS7 padding.
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), cryptoIV));
		}
	}

	private static string decrypt(string text)
	{
		using (Aes aes = Aes.Create()) {
			aes.Key = cryptoKey;
			// A wrong key or IV, or damaged data, throws a CryptographicException, which LoadLocal
			// catches.
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), cryptoIV));
		}
	}
}
