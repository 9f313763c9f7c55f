/*
 * Daily-mission banner. Whenever MissionManager reports that the mission or its progress changed,
 * Setup fills the icon, description, progress, goal and reward. It then slides the banner in and
 * schedules it to slide out after timeToReadMission seconds.
 */
using UnityEngine;

public class MissionHUD : GUIWidget {
    public UISprite missionIcon;
    public UILabel missionDescriptionLabel;
    public UILabel missionProgressLabel;
    public UILabel missionTargetLabel;
    public UILabel missionRewardLabel;
    public GameObject completedFeedback;

    public TweenPosition tweenPosition;

    public float timeToReadMission = 5;

    void Start()
    {
        tweenPosition.ResetToBeginning();

        MissionManager.instance.onDailyMissionUpdated += Setup;
        MissionManager.instance.onDailyMissionProgressUpdated += Setup;
    }

    void Setup()
    {
        // With no daily mission, nothing is shown and no hide is scheduled.
        if (MissionManager.instance.dailyMissionObject == null)
        {
            return;
        }

        int progress = MissionManager.instance.dailyMissionObject.progressCount;
        int goal = MissionManager.instance.DailyMissionProgress.mission.goal_quantity;
        int reward = MissionManager.instance.DailyMissionProgress.mission.reward;
        // Progress 3 with goal 5 shows "3" and "/5"; at 5 or more, the counts are hidden and the
        // completed feedback is shown.
        bool complete =  progress >= goal;

        missionIcon.spriteName = MissionManager.instance.dailyMissionObject.missionIconName;
        missionDescriptionLabel.text = MissionManager.instance.DailyMissionProgress.mission.Description;
        missionProgressLabel.text = progress.ToString();
        missionTargetLabel.text = string.Format("/{0}", goal);
        missionRewardLabel.text = reward.ToString();

        completedFeedback.SetActive(complete);
        missionProgressLabel.gameObject.SetActive(!complete);
        missionTargetLabel.gameObject.SetActive(!complete);

        ShowMission();
        // Restarts the hide timer, so a later update within the reading time still gets the full
        // timeToReadMission seconds.
        CancelInvoke("HideMission");
        Invoke("HideMission", timeToReadMission);
    }

    void HideMission()
    {
        tweenPosition.PlayReverse();
    }

    void ShowMission()
    {
        tweenPosition.PlayForward();
    }
}
