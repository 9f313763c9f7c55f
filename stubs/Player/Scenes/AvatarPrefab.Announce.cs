// Stands in for the authored player avatar prefab (its announcement and XP part): kill streaks, multi-kills, shut-downs
// and the XP they give, with their inspector settings.
using UnityEngine;

namespace Player.Scenes
{
	public static partial class AvatarPrefab
	{
		// The names are indexed by the streak's or multi-kill's count (an empty one announces nothing).
		static void Announce(GameObject avatar)
		{
			avatar.AddComponent<KillStreakController>().killStreakEventNames = new[] { "", "", "", "ON A KILLING SPREE", "ON A RAMPAGE", "UNSTOPPABLE" };
			avatar.AddComponent<MultiKillController>().multiKillEventNames = new[] { "", "", "A DOUBLE KILL", "A TRIPLE KILL", "A MULTI KILL" };
			var shutDown = avatar.GetComponent<ShutDown>();
			shutDown.shutDownSound = "ShutDown";
			shutDown.shutDownFormats = new[] { "{0} SHUT DOWN {1}" };
			var xp = avatar.AddComponent<XPController>();
			xp.killXp = 10;
			xp.rivalKillXP = 20;
			xp.dominatingXP = 30;
			xp.multiKillXp = new[] { 0f, 0f, 15, 25, 40 };
			xp.killingSpreeXp = new[] { 0f, 0f, 0, 20, 30, 50 };
			xp.xpPerSecondInGame = 0.1f;
		}
	}
}
