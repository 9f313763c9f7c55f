/*
 * Fills a two-team scoreboard. Start builds five fixed rows in each team grid. Each Update, when a
 * server manager exists, reassigns those rows from the current players, refreshes the status text
 * and shows both team scores. Players are split by their team controller and sorted with
 * PlayerInfo.CompareKDR, and only the first five of each team are shown.
 */
using UnityEngine;
using System.Linq;

public class TDMScoreboard : BaseBehaviour 
{
	/// <summary>
	/// Rows per team; this also caps how many players of each team appear.
	/// </summary>
	private const int ScoreboardEntryMaxCount = 5;

	public GameObject scoreboardEntryPrefab;
	public UILabel levelLabel;
	public UILabel gameStatusLabel;
	public UIGrid scoreboardGridTeamA;
	public UIGrid scoreboardGridTeamB;
	public UILabel teamAScore;
	public UILabel teamBScore;
	public GameStatusMessages gameStatusMessages;

    private System.Collections.Generic.List<ScoreboardEntry> entriesTeamA;
    private System.Collections.Generic.List<ScoreboardEntry> entriesTeamB;

	private void Start () 
    {
        entriesTeamA = new System.Collections.Generic.List<ScoreboardEntry>();
        entriesTeamB = new System.Collections.Generic.List<ScoreboardEntry>();

		for(int i = 0; i < ScoreboardEntryMaxCount; i++)
		{
			ScoreboardEntry dstA = NGUITools.AddChild(scoreboardGridTeamA.gameObject, scoreboardEntryPrefab).GetComponent<ScoreboardEntry>();
			ScoreboardEntry dstB = NGUITools.AddChild(scoreboardGridTeamB.gameObject, scoreboardEntryPrefab).GetComponent<ScoreboardEntry>();

			dstA.name = string.Format("#{0:00} - ScoreboardEntry",i);
			dstB.name = string.Format("#{0:00} - ScoreboardEntry",i);

			dstA.SetupTeam(Team.TeamA);
			dstB.SetupTeam(Team.TeamB);

			entriesTeamA.Add(dstA);
			entriesTeamB.Add(dstB);
		}

		scoreboardGridTeamA.Reposition();
		scoreboardGridTeamB.Reposition();

		// Shows the loaded scene's name as the level.
		levelLabel.text = Application.loadedLevelName;
	}

	private void Update () 
	{
		if(Singleton<ServerManager>.instance == null)
        {
            return;
        }

		UpdateScoreboardPlayers();
		UpdateGameState();
		UpdateGameScore();
	}

	private void UpdateGameScore()
	{
		// Requires the game mode to be a TeamDeathmatch; the as cast gives null for any other
		// mode.
		teamAScore.text = (Singleton<ServerManager>.instance.gameMode as TeamDeathmatch).teamAScore.ToString();
		teamBScore.text = (Singleton<ServerManager>.instance.gameMode as TeamDeathmatch).teamBScore.ToString();
	}

	private void UpdateGameState()
	{
		// Any state other than the three listed leaves the label unchanged.
		switch(Singleton<ServerManager>.instance.CurrentGameState)
		{
			case ServerManager.GameState.waiting:
				gameStatusLabel.text = gameStatusMessages.waiting;
				break;

			case ServerManager.GameState.playing:
				gameStatusLabel.text = gameStatusMessages.playing;
				break;

			case ServerManager.GameState.finish:
				gameStatusLabel.text = gameStatusMessages.finished;
				break;
		}
	}

    private void UpdateScoreboardPlayers()
    {
		GameObject[] players = Singleton<ServerManager>.instance.Players;
		// Rebuilt every frame from the server's player list, so joins, leaves and team changes
		// appear on the next Update.
		var playerList = players.Select((p) => p.GetComponentSafe<PlayerInfo>()).ToArray();
		
		PlayerInfo[] teamAList = playerList.Where((p) => p.GetComponentSafe<TeamController>().Team == Team.TeamA).ToArray();
		PlayerInfo[] teamBList = playerList.Where((p) => p.GetComponentSafe<TeamController>().Team == Team.TeamB).ToArray();
		
		System.Array.Sort(teamAList, PlayerInfo.CompareKDR);
		System.Array.Sort(teamBList, PlayerInfo.CompareKDR);

		for(int i = 0; i < ScoreboardEntryMaxCount; i++)
		{
			// Surplus rows get null; for example, three TeamA players fill rows 0 to 2, and rows 3
			// and 4 are cleared.
			entriesTeamA[i].Info = (i < teamAList.Length) ? teamAList[i] : null;
			entriesTeamB[i].Info = (i < teamBList.Length) ? teamBList[i] : null;
		}
	}
}
