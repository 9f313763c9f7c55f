/*
 * Shows a ten-row deathmatch scoreboard. Start spawns the rows into the grid once. Each frame,
 * while ServerManager.instance exists, the players are read from it, sorted with
 * PlayerInfo.CompareKDR and handed to the rows in that order. The status label text is then picked
 * from the current game state. Rows with no player get null, which ScoreboardEntry uses to clear
 * and hide itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class DMScoreboard : BaseBehaviour
{
    public GameObject scoreboardEntryPrefab;
    public UILabel levelLabel;

    public UIGrid scoreboardGrid;

    public UILabel gameStatusLabel;
    public GameStatusMessages gameStatusMessages;

    List<ScoreboardEntry> entries;

    void Start()
    {
        entries = new List<ScoreboardEntry>();

        // The row count is fixed at 10, and UpdateScoreboardPlayers relies on exactly this many
        // entries existing.
        for (int i = 0; i < 10; i++)
        {
            ScoreboardEntry se = NGUITools.AddChild(scoreboardGrid.gameObject, scoreboardEntryPrefab).GetComponent<ScoreboardEntry>();
            se.name = string.Format("#{0:00} - ScoreboardEntry", i);
            entries.Add(se);
        }
        scoreboardGrid.Reposition();
        levelLabel.text = Application.loadedLevelName;
    }

    void Update()
    {
        // Until ServerManager has an instance, the rows and status label keep what they showed
        // before.
        if (ServerManager.instance == null)
        {
            return;
        }
        UpdateScoreboardPlayers();
        UpdateGameState();
    }

    void UpdateGameState()
    {
        switch (ServerManager.instance.CurrentGameState)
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

    void UpdateScoreboardPlayers()
    {
        GameObject[] playersWrapper = ServerManager.instance.Players;
        var players = new PlayerInfo[playersWrapper.Length];
        for (var i = 0; i < playersWrapper.Length; i++)
        {
            players[i] = playersWrapper[i].GetComponentSafe<PlayerInfo>();
        }


        System.Array.Sort(players, PlayerInfo.CompareKDR);

        // With 4 players, rows 0 to 3 get them and rows 4 to 9 get null; players past the tenth
        // are not shown.
        for (var i = 0; i < 10; i++)
        {
            entries[i].Info = i < players.Length ? players[i] : null;
        }
    }
}
