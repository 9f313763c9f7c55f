/// <summary>
/// Builds multi-kill announcements: the audio key is the event name itself, and the text reads
/// "player GOT event".
/// </summary>
public class MultiKillEventFormatter {

    public static string Audio(string killEventName) {

        return killEventName;
    }

    public static string Text(string playerName, string killEventName) {

        return playerName + " GOT " + killEventName;
    }
}
