/*
 * Countdown to the next level. The inner window stays hidden when the widget is shown, and appears
 * winnerMapAnimationTime seconds after voting ends, the same time VoteMapGUI waits before hiding.
 * Its labels update only while the game is finished and voting is over.
 */
using UnityEngine;

public class NextLevelCountdownGUI : GUIWidget {
    public UIWidget widget;
    public UILabel levelLabel;
    public UILabel timeLabel;

    void Start()
    {
        VoteMap.instance.onVotingEnded += Appear;
    }

    protected override void ShowWidget()
    {
        widget.gameObject.SetActive(false);
        base.ShowWidget();
    }

    void Appear()
    {
        Invoke("ShowWindow", VoteMapGUI.instance.winnerMapAnimationTime);
    }

    void ShowWindow()
    {
        widget.gameObject.SetActive(true);
    }

    void Update()
    {
        if (ServerManager.instance.CurrentGameState == ServerManager.GameState.finish &&
            VoteMap.instance.votingEnded)
        {
            // Flooring means 4.7 seconds shows "4 Secs"; anything below 1 shows "Changing...".
            int countdown = Mathf.FloorToInt(ServerManager.instance.timeToChangeLevel);
            if (countdown > 0)
            {
                timeLabel.text = string.Format("{0} Secs", countdown);
            }
            else
            {
                timeLabel.text = "Changing...";
            }

            levelLabel.text = string.Format("Level {0} in", LevelManager.instance.nextLevel.levelName);
        }
    }
}
