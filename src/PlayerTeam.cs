using UnityEngine;

// Never do anything dumb like save this!
public enum Team
{
	NotAssigned = 0,
	NoTeam = -1,
	TeamA = 1,
	TeamB = 2,
	Local = 3,
	Auto = 4
}

public class TeamController : BaseBehaviour
{
	public delegate void TeamChange(Team t);

	[SerializeField]
	Team team;
	public TeamChange onTeamChange;
	public GameObject bulletTrigger; // Set this in the Inspector to the object with the collider that interacts with bullets
	
	// Helper function for other to see if a and b are enemies
	public static bool AreEnemies(Team a, Team b)
	{
		// NoTeam is always an enemy
		if(a == Team.NoTeam || b == Team.NoTeam)
		{
			return true;
		}
		
		// If a is not the same as b, they're enemies
		// If not they're friends
		if(a != b)
		{
			// A and B are both on teams but they aren't the same
			// They're enemies
			return true;
		}
		
		// Equal teams are friends; this includes two NotAssigned players.
		return false;
	}
	
	public static Team NameToTeam(string name)
	{
		// Only the first "Team" in the name is checked, and only "TeamA" or "TeamB" starting at
		// that spot counts.
		int index = name.IndexOf("Team");
		if(index < 0)
		{
			return Team.NoTeam;
		}
		
		if(name.IndexOf("TeamA", index) == index)
		{
			return Team.TeamA; // TeamA gets set to 1
		}
		
		if(name.IndexOf("TeamB", index) == index)
		{
			return Team.TeamB; // TeamB gets set to 2
		}
		
		// The name contains "Team" but no known suffix follows it.
		return Team.NotAssigned;
	}
	
	public static string GetTeamName(Team t) 
	{
		switch (t) 
		{
		case Team.NoTeam:
			return "NO TEAM";
		case Team.TeamA:
			return "TEAM ELECTRIFY";
		case Team.TeamB:
			return "TEAM OVERCLOCK";
		default:
			// NotAssigned and any other value show the same label as NoTeam.
			return "NO TEAM";
		}
	}
	
	public Team Team 
	{
		get 
		{
			return team;
		}
		set 
		{
			// Layer changes and the onTeamChange callback run only on a real change, so repeated
			// network reads of the same team do nothing.
			if (value != team) 
			{
				team = value;
				AssignTeam();
			}
		}
	}

	void AssignTeam()
	{
		switch(Team)
		{
			case Team.NoTeam:
				bulletTrigger.layer = LayerMask.NameToLayer("BulletTrigger");
				break;

			case Team.TeamA:
				bulletTrigger.layer = LayerMask.NameToLayer("BulletTriggerTeamA");
				break;

			case Team.TeamB:
				bulletTrigger.layer = LayerMask.NameToLayer("BulletTriggerTeamB");
				break;
			// NotAssigned leaves the bullet trigger layer as it was, but listeners are still
			// notified.
			default:
				break;
		}

		// Call my Function here so other objects know i updated
		if(onTeamChange != null)
			onTeamChange(Team);
	}
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(stream.isWriting)
		{
			// Writing all my data to send to all clients
			stream.SendNext((int)Team);
		}
		else
		{
			// Reading all my data that came from a certain client
			Team = (Team)((int)stream.ReceiveNext()); // Call accessor instead of setting directly
		}
	}

	public static bool IsInBulletTriggerLayer(GameObject obj){
		int layer = obj.layer;

		return layer == LayerMask.NameToLayer("BulletTrigger") || layer == LayerMask.NameToLayer("BulletTriggerTeamA") || layer == LayerMask.NameToLayer("BulletTriggerTeamB");
	}

	public static bool IsBulletTriggerInTeam(GameObject obj, Team t)
	{
		// Players without a real team are never teammates of anything.
		if (t == Team.NoTeam || t == Team.NotAssigned)
			return false;
		// The team is read from the TeamController on the hierarchy root of the collider.
		return obj.transform.root.gameObject.GetComponentSafe<TeamController>().Team == t;
	}
}
