/*
 * Name tag that follows one tutorial bot on screen and removes itself when that bot dies.
 */
using UnityEngine;

public class TutorialBotNameEntry : BaseBehaviour 
{
	public UIWidget container;
	public UILabel nameLabel;
	public GameObject healthBar;
	
	UIFollowTarget follow;
	
	public void setup(TutorialEnemyName ten)
	{
		follow = gameObject.AddComponent<UIFollowTarget>();
		follow.gameCamera = GameCamera.instance.camera;
		follow.target = ten.transform;
		follow.disableIfInvisible = false;
		
		nameLabel.text = ten.botName;
		
		// Only allies turn the health bar on; for other bots it stays as it is in the prefab.
		if(ten.botTeam == TutorialEnemyName.BotTeam.Ally)
			healthBar.SetActive(true);
		
		EventDelegate.Add(ten.GetComponentSafe<TutorialEnemy>().onDeath, OnBotDeath);
	}
	
	void OnBotDeath()
	{
		Destroy(gameObject);
	}
}
