/*
 * Shows each announcement raised by Announcer in a label and replays an alpha tween over it.
 */
using UnityEngine;

/// <summary>
/// Use this widget in levels where you want to show announcements.
/// </summary>
public class AnnouncerGUI : GUIWidget {

    public UILabel announcerLabel;
    public TweenAlpha alphaTween;

    // Use this for initialization
    void Start() {
        announcerLabel.text = string.Empty;

        // add announcer GUI event subscription here
        Announcer.instance.onNewAnnouncement += DoAnnouncement;
    }

    void DoAnnouncement(AnnouncerEvent evt) {
        announcerLabel.text = evt.text;
        // Rewinding before playing makes a new announcement restart the tween even if the previous
        // one is still running.
        alphaTween.ResetToBeginning();
        alphaTween.PlayForward();
    }
}
