/*
 * Shows the user's name, level and XP progress. It refreshes when UserManager reports a user
 * update and falls back to defaults when there is no user.
 */
using UnityEngine;


public class HomeProfileWidget : BaseBehaviour
{
	public UILabel playerNameLabel;
	public UILabel playerLevelLabel;
	public UIProgressBar playerXPBar;


	private void Start ()
	{
		if (Singleton<UserManager>.instance != null) {
			Singleton<UserManager>.instance.onUserUpdate += OnUserUpdate;
		}

		OnUserUpdate ();
	}

	private void OnDestroy ()
	{
		if (Singleton<UserManager>.instance != null) {
			Singleton<UserManager>.instance.onUserUpdate -= OnUserUpdate;
		}
	}


	private void OnUserUpdate ()
	{
		if (Singleton<UserManager>.instance == null || Singleton<UserManager>.instance.user == null) {
			playerNameLabel.text = string.Empty;
			playerLevelLabel.text = "Lvl 00";

			playerXPBar.value = 0.0f;
		} else {
			UserModel u = Singleton<UserManager>.instance.user;

			playerNameLabel.text = u.name;
			// The level is xp / 1000 rounded up and the bar shows the remainder: 2500 xp shows Lvl
			// 03 with the bar at 0.5.
			playerLevelLabel.text = string.Format ("Lvl {0:00}", Mathf.CeilToInt (u.xp / 1000f));

			playerXPBar.value = (u.xp % 1000f / 1000f);
		}
	}
}
