/*
 * Holds the player's daily mission, fetched from the server at Start, and relays mission events.
 * Storing the fetched mission raises onDailyMissionUpdated, letting GenericMission subclasses
 * claim it. PlayerKillEvent broadcasts OnPlayerKill to this object and its children, where those
 * subclasses count kills. Progress is posted with the active tracker's count, and a completion,
 * whether local or confirmed by the server, refreshes user info.
 */
using UnityEngine;

public class MissionManager : BaseBehaviour {

	public MissionModel DailyMissionProgress {
		get; 
		set;
	}

	public delegate void MissionDelegate();
	public MissionDelegate onDailyMissionUpdated;
	public MissionDelegate onDailyMissionCompleted;
	public MissionDelegate onDailyMissionProgressUpdated;
	
	public static MissionManager instance = null;
	
	public GenericMission dailyMissionObject;

	void Awake () {
		// Keeps the first instance if several exist.
		if (instance == null) {
			instance = this;
		}
	}
	
	void Start() {
		MissionModel.GetDailyMissionProgress.Call(Singleton<UserManager>.instance.user.id)
			.OnJsonResponse<MissionModel>(SetDailyMissionProgress);

	}

	void SetDailyMissionProgress(MissionModel missionProgress) {
		DailyMissionProgress = missionProgress;
		if (onDailyMissionUpdated != null) {
			onDailyMissionUpdated();
		}
	}
	
	public void PlayerKillEvent(GenericWeapon.WeaponType weaponUsed) {
		BroadcastMessage("OnPlayerKill", weaponUsed, SendMessageOptions.DontRequireReceiver);
	}
	
	public void MissionWasCompleted() {
		if (onDailyMissionCompleted != null) {
			onDailyMissionCompleted();
		}
		OnMissionCompletedResponse();
	}
	
	public void MissionProgressed() {
		if (onDailyMissionProgressUpdated != null) {
			onDailyMissionProgressUpdated();
		}
		// Needs dailyMissionObject set, which happens when a tracker claims the mission.
		MissionModel.UpdateProgress.Call(Singleton<UserManager>.instance.user.id, dailyMissionObject.progressCount).OnBoolResponse(CheckIfCompleted);
	}

	void CheckIfCompleted(bool completed) {
		if (completed) {
			OnMissionCompletedResponse();
		}
	}

	void OnMissionCompletedResponse() {
		Singleton<UserManager>.instance.UpdateUserInfo();
	}
}
