using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Parse;

/// <summary>
/// Sign-in through Facebook, the leaderboards and the analytics events on the Parse server. A
/// "Score" row holds a user's best on one board: fbId, name, lb, value, date.
/// </summary>
public class ParseManager : MonoBehaviour
{
	public class TUIUserScore {
		public string name;
		public string value;
		public string fbId;
		public Texture2D image;
		public bool imgLoaded;
	}

	public delegate void UserLoginDelegate(bool start, string errorMsg);
	public delegate bool GetScoresDelegate(List<TUIUserScore> scores, string leaderboardTitle, int playerScore, int playerRank, bool error = false, string errorMessage = "");

	private static ParseManager instance = null;
	private static UserLoginDelegate userLoginDelegate;
	private static GetScoresDelegate getScoresDelegate;
	private static bool userLogged = false;
	private static string userId = string.Empty;

	private string userName = string.Empty;
	private List<string> friends = new List<string>();
	// the signed-in user's score rows by board, fetched at sign-in
	private Dictionary<string, ParseObject> myScores = new Dictionary<string, ParseObject>();

	public static ParseManager Instance {
		get { return instance; }
	}

	public static bool UserLogged {
		get { return userLogged; }
	}

	// the Facebook id of the signed-in user, empty when signed out
	public static string UserId {
		get { return userId; }
	}

	void Awake() {
		// every run starts signed out
		instance = this;
		userLogged = false;
		userId = string.Empty;
	}

	public static void setUserLoginDelegate(UserLoginDelegate loginDelegate) {
		userLoginDelegate = loginDelegate;
	}

	public static void setGetScoresDelegate(GetScoresDelegate scoresDelegate) {
		getScoresDelegate = scoresDelegate;
	}

	public static void LogEvent(string eventName, string value, string screen, string state) {
		Dictionary<string, string> dimensions = new Dictionary<string, string> {
			{ "value", value }, { "screen", screen }, { "state", state }
		};
		ParseAnalytics.TrackEventAsync(eventName, dimensions);
	}

	// a server answer comes on a later frame
	private static IEnumerator wait(Task task) {
		do {
			yield return null;
		} while (!task.IsCompleted);
	}

	private void loginNotify(bool start, string errorMsg) {
		if (userLoginDelegate != null)
			userLoginDelegate(start, errorMsg);
	}

	//-----------------------------------------------
	// sign-in
	//-----------------------------------------------

	public void UserLogin() {
		loginNotify(true, string.Empty);
		if (FB.IsInitialized)
			fbLogin();
		else
			FB.Init(fbLogin);
	}

	private void fbLogin() {
		FB.Login("public_profile,user_friends", onFBLogin);
	}

	private void onFBLogin(FBResult result) {
		if (!string.IsNullOrEmpty(result.Error)) {
			loginNotify(false, result.Error);
			return;
		}
		FB.API("/me?fields=id,name,friends", HttpMethod.GET, onFBMe);
	}

	private void onFBMe(FBResult result) {
		if (!string.IsNullOrEmpty(result.Error)) {
			FB.Logout();
			loginNotify(false, result.Error);
			return;
		}
		Hashtable me = MiniJsonExtensions.hashtableFromJson(result.Text);
		userName = me["name"].ToString();
		friends.Clear();
		Hashtable friendsData = me["friends"] as Hashtable;
		if (friendsData != null) {
			foreach (Hashtable friend in (ArrayList)friendsData["data"])
				friends.Add(friend["id"].ToString());
		}
		StartCoroutine(signIn(FB.UserId));
	}

	// fetches the user's scores, then syncs the user data with the server
	private IEnumerator signIn(string fbId) {
		Task<IEnumerable<ParseObject>> scores = ParseObject.GetQuery("Score").WhereEqualTo("fbId", fbId).FindAsync();
		yield return wait(scores);
		myScores = scores.Result.ToDictionary(s => s.Get<string>("lb"));

		userId = fbId;
		userLogged = true;
		UserData player = SaveManager.User;
		SaveManager.LoadCloudData();
		// another player on this device: the game takes up their data as at its start
		if (SaveManager.User != player)
			GameManager.Instance.loadUserData();
		loginNotify(false, string.Empty);
	}

	public void UserLogout() {
		FB.Logout();
		userLogged = false;
		userId = string.Empty;
		myScores.Clear();
		friends.Clear();
		// the CONNECT buttons come back
		loginNotify(false, string.Empty);
	}

	// OK of the settings' reset prompt: the progress starts again
	public bool ResetProgress() {
		GameManager.Instance.restartGame();
		return true;
	}

	//-----------------------------------------------
	// leaderboards
	//-----------------------------------------------

	// the user's best on board lbId (UserData.getLbId), stamped with the server's time for the weekly
	// boards; the server keeps the higher one
	public void submitScore(string lbId, int value) {
		if (!userLogged || value <= 0)
			return;
		ParseObject score;
		if (!myScores.TryGetValue(lbId, out score))
			myScores[lbId] = score = new ParseObject("Score");
		else if (score.Get<int>("value") >= value)
			return;
		score["fbId"] = userId;
		score["name"] = userName;
		score["lb"] = lbId;
		score["value"] = value;
		score["date"] = ParseClient.Now;
		score.SaveAsync();
	}

	// answers through the scores delegate: rows from..from+count by score, the user's score and rank
	// (-1 when none); social keeps the user and their friends, weekly the last 7 days
	public void getScores(string lbId, string userId, bool social, int from, int count, bool weekly) {
		StartCoroutine(loadScores(lbId, userId, social, from, count, weekly));
	}

	private IEnumerator loadScores(string lbId, string fbId, bool social, int from, int count, bool weekly) {
		ParseQuery<ParseObject> board = ParseObject.GetQuery("Score").WhereEqualTo("lb", lbId);
		if (weekly)
			board = board.WhereGreaterThanOrEqualTo("date", ParseClient.Now.AddDays(-7));
		if (social)
			board = board.WhereContainedIn("fbId", friends.Concat(new string[] { fbId }));

		Task<IEnumerable<ParseObject>> page = board.OrderByDescending("value").ThenBy("date").Skip(from).Limit(count).FindAsync();
		Task<IEnumerable<ParseObject>> mine = board.WhereEqualTo("fbId", fbId).FindAsync();
		yield return wait(Task.WhenAll(page, mine));
		if (page.IsFaulted || mine.IsFaulted) {
			if (getScoresDelegate != null)
				getScoresDelegate(new List<TUIUserScore>(), lbId, -1, -1, true, LanguageManager.getText("ERROR"));
			yield break;
		}

		int playerScore = -1;
		int playerRank = -1;
		ParseObject myScore = mine.Result.FirstOrDefault();
		if (myScore != null) {
			playerScore = myScore.Get<int>("value");
			Task<int> above = board.WhereGreaterThan("value", playerScore).CountAsync();
			yield return wait(above);
			playerRank = above.Result + 1;
		}

		List<TUIUserScore> scores = page.Result.Select(s => new TUIUserScore {
			name = s.Get<string>("name"), value = s.Get<int>("value").ToString(), fbId = s.Get<string>("fbId")
		}).ToList();
		if (getScoresDelegate != null)
			getScoresDelegate(scores, lbId, playerScore, playerRank);
	}
}
