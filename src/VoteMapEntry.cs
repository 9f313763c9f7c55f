/*
 * Serializable vote row. Setup fills its name and mode labels and stores the level, which
 * VoteMapGUI later uses to count votes and find the winner.
 */
using UnityEngine;

[System.Serializable]
public class VoteMapEntry {
    public Level level;

    public UILabel levelNameLabel;
    public UILabel levelModeLabel;
    public UILabel voteCountLabel;

    public void setup(Level level)
    {
        this.level = level;
        levelNameLabel.text = level.levelName;
        levelModeLabel.text = level.gameMode;
    }
}
