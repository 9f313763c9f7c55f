/*
 * Shows the remaining match time as minutes and seconds, plays an intro tween once the match is
 * playing and reverses it when the game ends. During the final seconds it recolors the label,
 * plays a tween and sounds an alarm once per second.
 */
using UnityEngine;

/// <summary>
/// This class controls the gameTimer (show/hide, update).
/// </summary>
public class GameTimer : GUIWidget {

    public UILabel timerLabel;
    public UITweener introTween;
    public Color lastSecondsColor;
    public UITweener tweenLastSeconds;
    public int lastSecondsTimer = 10;

    // Use this for initialization
    void Start() {
        introTween.ResetToBeginning();

        // Delays the state check by 1.5 seconds; the intro then either plays at once or waits for
        // onGameStarted.
        Invoke("CheckGameState", 1.5f);

        ServerManager.instance.onGameEnded += HideTimer;
    }

    // Since we can't call StartCoroutine from awake (because we could be instantiating), we use an invoke as a proxy
    void CheckGameState() {
        if (ServerManager.instance.CurrentGameState == ServerManager.GameState.loading) {
            ServerManager.instance.onGameStarted += PlayTween;
        }
        else if(ServerManager.instance.CurrentGameState == ServerManager.GameState.playing) {
            PlayTween();
        }   
    }

    // Update is called once per frame
    void Update() {
        timerLabel.text = GetTimeString(ServerManager.instance.gameMode.timer);
        if(ServerManager.instance.CurrentGameState == ServerManager.GameState.playing) {
            CheckTimer();
        }
    }

    void CheckTimer() {
        // lastSecondsTimer drops by one after each alarm. With 10, the alarm fires when the timer
        // reaches 10, then 9, and so on, once per second rather than every frame.
        if ((int) ServerManager.instance.gameMode.timer <= lastSecondsTimer) {
            timerLabel.color = lastSecondsColor;
            tweenLastSeconds.PlayForward();
            AudioController.Play("DangerAlarm");
            lastSecondsTimer = lastSecondsTimer - 1;
        }
    }

    string GetTimeString(float time) {
        // The cast applies before the modulo and the division; 125.7 becomes 125, giving 2 minutes
        // and 5 seconds, formatted "2:05".
        int seconds = (int) time % 60;
        int minutes = (int) time / 60;
        return string.Format("{0:0}:{1:00}", minutes, seconds);
    }

    void PlayTween() {
        introTween.PlayForward();
    }

    void HideTimer() {
        introTween.PlayReverse();
    }
}
