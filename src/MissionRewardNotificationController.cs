/*
 * Mission-reward notification that fetches the mission named by its parameter and raises
 * afterSetup again when it arrives. Until then the title and text are empty.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class MissionRewardNotificationController : NotificationController
{
	private Mission mission;

	public override void Setup (NotificationModel n)
	{
		base.Setup (n);

		MissionModel.Get.Call (n.parameter.Value).OnJsonResponse<Mission> (OnReceiveMissionInformation);
	}

	private void OnReceiveMissionInformation (Mission mission)
	{
		this.mission = mission;

		if (afterSetup != null)
			afterSetup ();
	}

	public override string GetTitle()
	{
		if (mission == null) 
			return string.Empty;

		return Localization.Get (TitleKey);
	}

	public override string GetText()
	{
		if (mission == null) 
			return string.Empty;

		var template = Localization.Get (TextKey);

		// Adds a space before each capital that follows a lowercase letter, so CollectTenCoins
		// becomes Collect Ten Coins.
		string readableMissionName = Regex.Replace (mission.name, "(?<=[a-z])([A-Z])", " $1").Trim();

		return string.Format (template, mission.reward, readableMissionName);
	}
}
