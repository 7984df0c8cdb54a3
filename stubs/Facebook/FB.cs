// Stand-in for the Facebook SDK: a plain sign-in service. Login signs in the user that the
// settings FB.TestUserId / FB.TestUserName / FB.TestFriends name (set by the start program or a
// test) and answers with an error when none is set; API("/me...") answers that user's id, name
// and friends; AppRequest and Feed print what they send and call their callbacks.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public delegate void InitDelegate();
public delegate void FacebookDelegate(FBResult result);
public enum HttpMethod { GET }

public class FBResult {
	public FBResult(string text, string error = null) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB {
	public static string TestUserId;
	public static string TestUserName;
	public static string[] TestFriends = new string[0];

	public static string AppId = "0";
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";
	static int posts;
	static FB() { Host.Resetting += () => { IsLoggedIn = false; UserId = ""; }; }

	public static void Init(InitDelegate onInitComplete) {
		IsInitialized = true;
		onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback) {
		IsLoggedIn = !string.IsNullOrEmpty(TestUserId);
		UserId = IsLoggedIn ? TestUserId : "";
		callback(IsLoggedIn ? new FBResult("{\"user_id\":\"" + UserId + "\"}") : new FBResult(null, "Facebook: no user to sign in"));
	}

	public static void Logout() {
		IsLoggedIn = false;
		UserId = "";
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback) {
		if (!IsLoggedIn || !query.StartsWith("/me")) {
			callback(new FBResult(null, "Facebook: cannot answer " + query));
			return;
		}
		var friends = TestFriends.Select(id => new Dictionary<string, string> { { "id", id } });
		callback(new FBResult(JsonSerializer.Serialize(new { id = UserId, name = TestUserName ?? UserId, friends = new { data = friends } })));
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback) {
		if (!post("request \"" + title + "\": " + message, callback)) return;
		callback(new FBResult("{\"request\":\"" + posts + "\"}"));
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback) {
		if (!post("feed \"" + linkName + "\": " + linkCaption + " " + link, callback)) return;
		callback(new FBResult("{\"id\":\"" + UserId + "_" + posts + "\"}"));
	}

	static bool post(string what, FacebookDelegate callback) {
		if (!IsLoggedIn) {
			callback(new FBResult(null, "Facebook: not signed in"));
			return false;
		}
		posts++;
		Debug.Log("Facebook " + what);
		return true;
	}
}
