// Stands in for the authored map scenes (their announcement, mission and share part): the announcer, the daily missions
// manager with one kill mission a weapon under it, and the screenshot share kept across levels.
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class MatchScene
	{
		static void Announce()
		{
			View(Root("Announcer", typeof(Announcer)));
			// ChatController replays the room's chat history in its Start, to the chat widget that has subscribed in its own.
			EngineHost.ScriptOrder[typeof(ChatController)] = 1;
			// MissionManager reaches the missions among its children; each is named (and has its icon) as its class.
			var missions = Root("Missions", typeof(MissionManager));
			foreach (var t in new[] { typeof(BasicWeaponKillMission), typeof(PlasmaGunKillMission), typeof(ShotgunKillMission), typeof(GrenadeLauncherKillMission),
				typeof(RaygunKillMission), typeof(BazookaKillMission), typeof(SniperKillMission) })
				((GenericMission)Child(missions, t.Name).AddComponent(t)).missionIconName = t.Name;
			if (Object.FindObjectOfType<FacebookImageShare>() == null) Root("FacebookImageShare", typeof(FacebookImageShare));
		}
	}
}
