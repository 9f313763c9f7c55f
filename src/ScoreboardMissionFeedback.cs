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
        // Each update event adds another mission entry row to the grid.
        MissionManager.instance.onDailyMissionUpdated += Setup;
		Singleton<ServerManager>.instance.onGameEnded += HideWidget;
	}

    private void Setup()
    {
        if(MissionManager.instance.dailyMissionObject != null)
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
