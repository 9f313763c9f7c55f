// Stand-in of the GameAnalytics SDK (an analytics service): the events it is given are recorded in memory (GA.Events); nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
	public class Event
	{
		public string Category, Name; public object Value;
		public override string ToString() { return Category + " " + Name + (Value == null ? "" : " " + Value); }
	}

	/// <summary>Every event given to the API, in order (readable by tests; clear it with Events.Clear()).</summary>
	public static readonly List<Event> Events = new List<Event>();
	static void Record(string category, string name, object value) { Events.Add(new Event { Category = category, Name = name, Value = value }); }

	static GA_Settings settings;
	public static GA_Settings SettingsGA { get { return settings ?? (settings = new GA_Settings()); } }

	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName) { Record("Design", eventName, null); }
			public static void NewEvent(string eventName, float eventValue) { Record("Design", eventName, eventValue); }
			public static void NewEvent(string eventName, Vector3 trackPosition) { Record("Design", eventName, trackPosition); }
		}
		public static class Business
		{
			public static void NewEvent(string eventName, string currency, int amount) { Record("Business", eventName, currency + " " + amount); }
		}
		public static class Error
		{
			public static void NewEvent(GA_Error.SeverityType severity, string message) { Record("Error", message, severity); }
			public static void NewErrorEvent(GA_Error.SeverityType severity, string message) { Record("Error", message, severity); }
		}
		public static class User
		{
			public static void NewUser(GA_User.Gender gender, params object[] info) { Record("User", gender.ToString(), info); }
		}
		public static class GenericInfo
		{
			public static string UserID = SystemInfo.deviceUniqueIdentifier;
			public static readonly string SessionID = System.Guid.NewGuid().ToString("N");
		}
	}
}

// The SDK's settings asset.
public class GA_Settings : UnityEngine.Object
{
	public string GameKey = string.Empty, SecretKey = string.Empty, Build = string.Empty;
	public void SetKeys(string gameKey, string secretKey) { GameKey = gameKey; SecretKey = secretKey; }
	public void SetCustomUserID(string customID) { GA.API.GenericInfo.UserID = customID; }
}

public static class GA_Error { public enum SeverityType { critical, error } }
public static class GA_User { public enum Gender { Unknown } }

public static class GA_Queue { public static void ForceSubmit() { } }

public static class GA_Submit
{
	public enum CategoryType { GA_User }
	public static readonly Dictionary<CategoryType, string> Categories = new Dictionary<CategoryType, string> { { CategoryType.GA_User, "user" } };
	// The address an event would be posted to; the stand-in posts nothing, so it names the loopback host.
	public static string GetURL(string category, string gameKey) { return "http://127.0.0.1/" + gameKey + "/" + category; }
}
