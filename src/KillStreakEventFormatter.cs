/// <summary>
/// Builds announcer clip names and text lines from kill-streak events; ("P1", "UNSTOPPABLE") gives
/// "P1 IS UNSTOPPABLE".
/// </summary>
public class KillStreakEventFormatter {
	public static string Audio (string killEventName) {
		return killEventName;
	}
	
	public static string Text (string playerName, string killEventName) {
		return playerName + " IS " + killEventName;
	}
}
