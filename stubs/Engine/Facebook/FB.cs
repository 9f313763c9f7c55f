// Stand-in of the Facebook SDK (sign-in, social and payment service): Login logs in a stand-in account (the Player's settings),
// whose "/me", friends, invites, posts and deep link it answers; payments answer unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);
	public delegate void InitDelegate();
	public enum HttpMethod { GET, POST }
}

public class FBResult
{
	public FBResult(string text, string error = null) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
}

// Inspector settings asset of the SDK; nothing is read from it.
public class FBSettings : UnityEngine.Object { }

public static class FB
{
	/// <summary>For tests only: when set, the next answer of Login/API/Feed/AppRequest/GetDeepLink/Canvas.Pay is this result (used once).</summary>
	public static FBResult NextResult;
	/// <summary>The stand-in account that Login logs in, its friends and the deep link (the Player's settings).</summary>
	public static string AccountId = "100001", AccountName = "Sam Standin", AccountEmail = "sam@example.test", DeepLink = "";
	public static List<(string id, string name)> Friends = new List<(string, string)>();
	/// <summary>Whether the canvas page opens with the account logged in, as it does once the account has logged in to the app.</summary>
	public static bool OpensLoggedIn;
	public static bool IsLoggedIn { get { return OpensLoggedIn || session != null; } }
	public static string UserId { get { return IsLoggedIn ? AccountId : string.Empty; } }

	const string NotLoggedIn = "not logged in (sign-in service stand-in)";
	// The session of Login, kept by the page (across levels; the engine's reset, a new page, ends it), and its permissions.
	static GameObject session;
	static readonly HashSet<string> granted = new HashSet<string>();
	static int posts;

	static void Answer(string what, Facebook.FacebookDelegate callback, FBResult otherwise)
	{
		var r = NextResult ?? otherwise;
		NextResult = null;
		Debug.Log("Facebook stand-in: " + what + " -> " + (r.Error ?? r.Text));
		if (callback != null) callback(r);
	}

	static FBResult Json(object answer) { return new FBResult(JsonConvert.SerializeObject(answer)); }
	static string NewId() { return AccountId + "_" + ++posts; }

	public static void Init(Facebook.InitDelegate onInitComplete)
	{
		if (onInitComplete != null) onInitComplete();
	}

	// The sign-in dialog answers in a later frame (after the scripts that start beside the caller), as the service's dialog does:
	// the account is logged in with the asked permissions.
	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
	{
		var dialog = new GameObject("FBLoginDialog").AddComponent<FBLoginDialog>();
		UnityEngine.Object.DontDestroyOnLoad(dialog.gameObject);
		dialog.answer = () =>
		{
			if (session == null) { granted.Clear(); UnityEngine.Object.DontDestroyOnLoad(session = new GameObject("FBSession")); }
			granted.UnionWith(scope.Split(',').Select(p => p.Trim()).Where(p => p != ""));
			Answer("Login " + scope, callback, new FBResult("{}"));
		};
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, WWWForm formData = null)
	{
		FBResult r;
		if (!IsLoggedIn) r = new FBResult("{\"error_message\":\"" + NotLoggedIn + "\"}", NotLoggedIn);
		else if (query == "me/permissions") r = Json(new { data = new[] { granted.ToDictionary(p => p, p => 1) } });
		else if (query.StartsWith("/me?")) r = Json(new { id = AccountId, name = AccountName, email = AccountEmail, username = AccountName, currency = new { user_currency = "USD" } });
		else if (query.StartsWith("/fql?")) r = Json(new { data = Friends.Select(f => new { uid = f.id, f.name }) });
		else if (query == "me/photos" && method == Facebook.HttpMethod.POST) r = Json(new { id = NewId() });
		else r = new FBResult("{}", "unknown query (sign-in service stand-in)");
		Answer("API " + method + " " + query + (formData == null ? "" : " (" + formData.data.Length + " bytes)"), callback, r);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
		string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
		System.Collections.Generic.Dictionary<string, string[]> properties = null, Facebook.FacebookDelegate callback = null)
	{
		Answer("Feed \"" + linkName + "\" " + link, callback, Json(new { id = NewId() }));
	}

	// The invite goes to the account's friends.
	public static void AppRequest(string message, string[] to, string filters, string[] excludeIds, int? maxRecipients, string data, string title,
		Facebook.FacebookDelegate callback)
	{
		Answer("AppRequest \"" + message + "\"", callback, Json(new { request = NewId(), to = Friends.Select(f => f.id).ToArray() }));
	}

	public static void GetDeepLink(Facebook.FacebookDelegate callback) { Answer("GetDeepLink", callback, new FBResult(DeepLink)); }

	public static class Canvas
	{
		public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax, string requestId,
			string pricepointId, string testCurrency, Facebook.FacebookDelegate callback)
		{
			Answer("Canvas.Pay " + product, callback, new FBResult("{\"error_code\":\"unpaid\",\"error_message\":\"not paid (payment service stand-in)\"}", "not paid"));
		}
	}
}

// The sign-in dialog of FB.Login: gives its answer in its first Update and goes.
public class FBLoginDialog : MonoBehaviour
{
	internal Action answer;
	void Update() { Destroy(gameObject); answer(); }
}

// The SDK's canvas screen layout helpers: handing on to Screen.
public static class FBScreen
{
	public class Layout { }
	public static Layout CenterHorizontal() { return new Layout(); }
	public static Layout CenterVertical() { return new Layout(); }
	public static Layout Top(float margin) { return new Layout(); }
	public static int Height { get { return Screen.height; } }
	public static bool FullScreen { get { return Screen.fullScreen; } }
	public static void SetAspectRatio(int width, int height, params Layout[] layout) { }
	public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0, params Layout[] layout)
	{
		Screen.SetResolution(width, height, fullscreen);
	}
}
