/*
 * Registers a bot as a radar target on wake, marks it as an enemy only when its bot team is Enemy,
 * and measures its direction and distance from the local player.
 */
using UnityEngine;

public class BotTracking : Trackable 
{
	TutorialEnemyName botName;
	PlayerInfo localPlayer;
	MeshRenderer botRenderer;

	Vector3 playerPosition { get { return ServerManager.instance.Player.transform.position; } }

	void Awake ()
	{
		Trackable.AddTrackable (this);
	}

	void Start() 
	{
		botName = this.GetComponentSafe<TutorialEnemyName>();
		isEnemy = botName.botTeam == TutorialEnemyName.BotTeam.Enemy;
		botRenderer = this.GetComponentInChildrenSafe<MeshRenderer>(false);
	}

	public override bool AppearsOnRadar()
	{
		if(isEnemy) { return true; }
		else 
		{
			// Friendly bots appear on the radar only while their mesh is off screen.
			return !botRenderer.isVisible; 
		}
	}

	public override Vector3 Direction ()
	{
		return (transform.position - playerPosition).normalized;
	}
	
	public override float Distance ()
	{
		return Vector3.Distance(transform.position, playerPosition);
	}
}
