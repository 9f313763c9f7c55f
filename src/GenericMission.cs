/*
 * Base class for mission trackers. When MissionManager announces the daily mission, only the
 * subclass whose type name equals that mission's name plus "Mission" becomes active and takes over
 * the stored progress. Start subscribes and OnDestroy unsubscribes, so MissionManager.instance
 * must exist whenever either runs. While the tracker is active, each increment reports progress.
 * Reaching the goal also sends a finished event, tells MissionManager, and deactivates the
 * tracker.
 */
using UnityEngine;

public abstract class GenericMission : BaseBehaviour 
{
	[NGUISprite]
	public string missionIconName;
	
	public int progressCount = 0;
	
	bool active = false;

	protected string DailyMissionName {
		get {
			return MissionManager.instance.DailyMissionProgress.mission.name + "Mission";
		}
	}
	
	protected virtual bool IsDailyMission {
		get {
			// Example: a daily mission named BazookaKill activates only BazookaKillMission.
			return GetType().Name == DailyMissionName;
		}
	}
	
	
	protected void Start() {
		MissionManager.instance.onDailyMissionUpdated += OnDailyMissionUpdated;
	}
	
	protected void OnDestroy() {
		MissionManager.instance.onDailyMissionUpdated -= OnDailyMissionUpdated;
	}
	
	public void OnDailyMissionUpdated() {
		active = false;
		if (MissionManager.instance.DailyMissionProgress != null && MissionManager.instance.DailyMissionProgress.mission != null && IsDailyMission) {
			active = true;
			progressCount = MissionManager.instance.DailyMissionProgress.progress_quantity;
			MissionManager.instance.dailyMissionObject = this;
		}
	}
	
	protected void IncrementProgress() {
		if (active) {
			if(progressCount == 1)
			{
				GA.API.Design.NewEvent("Metrics:Retention:StartedMission:" + MissionManager.instance.DailyMissionProgress.mission.name);
			}
			
			// Pre-increment: with a goal of 5 and a count of 4, the count becomes 5 and the
			// mission completes.
			if (++progressCount >= MissionManager.instance.DailyMissionProgress.mission.goal_quantity) {
				GA.API.Design.NewEvent("Metrics:Retention:FinishedMission:" + MissionManager.instance.DailyMissionProgress.mission.name);

				MissionManager.instance.MissionWasCompleted();
				active = false;
			}
			
			MissionManager.instance.MissionProgressed();
		}
	}
}
