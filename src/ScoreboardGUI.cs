using UnityEngine;

/// <summary>
/// In Game Scoreboard with stats for every player.
/// </summary>
public class ScoreboardGUI : GUIWidget 
{
	public static ScoreboardGUI instance = null;

	public GameObject dmScoreboardPrefab;
	public GameObject tdmScoreboardPrefab;
	public bool isActive = false;

	protected UIWidget scoreboardObject;

	private void Awake()
	{
		// The last instance to wake replaces this static reference, and other widgets read
		// isActive through it.
		instance = this;
	}

	// Use this for initialization
	private void Start () 
	{
		// We verify what is the game mode, and setup the appropriated scoreboard accordingly :)
		if(Singleton<ServerManager>.instance.gameMode is Deathmatch)
        {
			// Only Deathmatch and TeamDeathmatch get a scoreboard; any other mode leaves
			// scoreboardObject unset.
			scoreboardObject = NGUITools.AddChild(gameObject, dmScoreboardPrefab).GetComponentSafe<UIWidget>();
		}
        else if(Singleton<ServerManager>.instance.gameMode is TeamDeathmatch)
        {
			scoreboardObject = NGUITools.AddChild(gameObject, tdmScoreboardPrefab).GetComponentSafe<UIWidget>();
		}
	}
	
	// Update is called once per frame
	private void Update () 
    {
		// We verify if the scoreboard sould be active, and change it :)
		isActive = Input.GetButton("ShowScore");

		// If the game has finished, we must show the scoreboard too.
		isActive |= (Singleton<ServerManager>.instance != null && 
		             Singleton<ServerManager>.instance.CurrentGameState == ServerManager.GameState.finish);
		
		// Reapplied every frame, so the board shows while the ShowScore button is held or once the
		// game reaches finish.
		scoreboardObject.gameObject.SetActive(isActive);
	}
}
