/*
 * Post-game row for the daily mission, refilled every frame from MissionManager. It uses the same
 * fields and completion rule as MissionHUD, so later progress changes appear without events.
 */
using UnityEngine;

public class PostGameMissionEntry : BaseBehaviour {

    public UISprite missionIcon;
    public UILabel missionDescriptionLabel;
    public UILabel missionProgressLabel;
    public UILabel missionTargetLabel;
    public UILabel missionRewardLabel;
    public GameObject completedFeedback;

    void Update()
    {
        // Until a daily mission exists, the row keeps whatever it showed before.
        if (MissionManager.instance.dailyMissionObject == null)
        {
            return;
        }

        int progress = MissionManager.instance.dailyMissionObject.progressCount;
        int goal = MissionManager.instance.DailyMissionProgress.mission.goal_quantity;
        int reward = MissionManager.instance.DailyMissionProgress.mission.reward;
        // The mission is complete once progress reaches the goal; then the completion feedback
        // replaces the progress and goal labels.
        bool complete = progress >= goal;

        missionIcon.spriteName = MissionManager.instance.dailyMissionObject.missionIconName;
        missionDescriptionLabel.text = MissionManager.instance.DailyMissionProgress.mission.Description;
        missionProgressLabel.text = progress.ToString();
        missionTargetLabel.text = string.Format("/{0}", goal);
        missionRewardLabel.text = reward.ToString();

        completedFeedback.SetActive(complete);
        missionProgressLabel.gameObject.SetActive(!complete);
        missionTargetLabel.gameObject.SetActive(!complete);
    }
}
