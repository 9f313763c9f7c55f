// Stand-in of the Facebook SDK (sign-in, social and payment service): nobody is logged in; every request answers cancelled or with an error.
using System;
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
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return string.Empty; } }

	const string NotLoggedIn = "not logged in (sign-in service stand-in)";
	static readonly FBResult Cancelled = new FBResult("{\"cancelled\":true}", null);

	static void Answer(Facebook.FacebookDelegate callback, FBResult otherwise)
	{
		var r = NextResult ?? otherwise;
		NextResult = null;
		if (callback != null) callback(r);
	}

	public static void Init(Facebook.InitDelegate onInitComplete)
	{
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	// The sign-in dialog answers in a later frame (after the scripts that start beside the caller), as the service's dialog does.
	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
	{
		var dialog = new GameObject("FBLoginDialog").AddComponent<FBLoginDialog>();
		UnityEngine.Object.DontDestroyOnLoad(dialog.gameObject);
		dialog.answer = () => Answer(callback, Cancelled);
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, WWWForm formData = null)
	{
		Answer(callback, new FBResult("{\"error_message\":\"" + NotLoggedIn + "\"}", NotLoggedIn));
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
		string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
		System.Collections.Generic.Dictionary<string, string[]> properties = null, Facebook.FacebookDelegate callback = null)
	{
		Answer(callback, Cancelled);
	}

	public static void AppRequest(string message, string[] to, string filters, string[] excludeIds, int? maxRecipients, string data, string title,
		Facebook.FacebookDelegate callback)
	{
		Answer(callback, Cancelled);
	}

	public static void GetDeepLink(Facebook.FacebookDelegate callback) { Answer(callback, new FBResult(string.Empty, NotLoggedIn)); }

	public static class Canvas
	{
		public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax, string requestId,
			string pricepointId, string testCurrency, Facebook.FacebookDelegate callback)
		{
			Answer(callback, new FBResult("{\"error_code\":\"unpaid\",\"error_message\":\"not paid (payment service stand-in)\"}", "not paid"));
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
