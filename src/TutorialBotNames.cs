/*
 * Spawns a name tag entry under this widget for each TutorialEnemyName in the scene at Start. Bots
 * created later get no tag.
 */
using UnityEngine;

public class TutorialBotNames : GUIWidget 
{
	public GameObject nameEntryPrefab;

	// Use this for initialization
	void Start () {
		TutorialEnemyName[] enemyNames = FindObjectsOfType<TutorialEnemyName>();
		foreach(TutorialEnemyName ten in enemyNames)
		{
			TutorialBotNameEntry entry = NGUITools.AddChild(gameObject, nameEntryPrefab).GetComponentSafe<TutorialBotNameEntry>();
			entry.setup(ten);
		}
	}

}
