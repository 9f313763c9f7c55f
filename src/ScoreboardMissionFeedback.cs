using UnityEngine;

public class ScoreboardMissionFeedback : GUIWidget 
{
    public UIWidget widget;
    public GameObject missionEntryPrefab;
    public UIGrid grid;
    private bool shouldAppear = false;

	// Use this for initialization
	private void Start () 
    {
        // The first update with a mission adds the mission entry row to the grid; the row follows
        // later updates itself.
        MissionManager.instance.onDailyMissionUpdated += Setup;
		Singleton<ServerManager>.instance.onGameEnded += HideWidget;
	}

    private void Setup()
    {
        if(MissionManager.instance.dailyMissionObject != null && !shouldAppear)
        {
            ShowMissionProgress();   
            shouldAppear = true;
        }
    }

    private void ShowMissionProgress()
    {
        NGUITools.AddChild(grid.gameObject, missionEntryPrefab);
        grid.Reposition();
    }
    
    // Update is called once per frame
	private void Update () 
    {
        // Shown only while the main scoreboard is open and a daily mission has been reported at
        // least once.
        widget.gameObject.SetActive(ScoreboardGUI.instance.isActive && shouldAppear); 
	}
}
