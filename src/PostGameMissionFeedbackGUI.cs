/*
 * Post-game mission panel that shows only when a daily mission exists; showing it adds a mission
 * entry to the grid and lays it out.
 */
using UnityEngine;

public class PostGameMissionFeedbackGUI : GUIWidget
{
    public GameObject missionEntryPrefab;
    public UIGrid grid;

    protected override void ShowWidget()
    {
        if (MissionManager.instance.dailyMissionObject != null)
        {
            base.ShowWidget();
            ShowMissionProgress();
        }
    }

    void ShowMissionProgress()
    {
        NGUITools.AddChild(grid.gameObject, missionEntryPrefab);
        grid.Reposition();
    }
}
