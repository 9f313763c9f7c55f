/*
 * Two-team game mode. Each team's kill score is kept from ServerManager's kill events and zeroed
 * when a game starts. At game end the master picks the winning team and broadcasts it. Joining
 * players are placed on the smaller team. A player-count gap of two or more triggers a warning,
 * and a player on the larger side can be moved across. Both scores are streamed through
 * OnSerialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using System.Collections;

public class TeamDeathmatch : GenericGameMode
{
    public int teamAScore;
    public int teamBScore;
    public Team winnerTeam;

    void Start()
    {
        ServerManager.instance.onGameStarted += OnGameStarted;
        ServerManager.instance.onGameEnded += OnGameEnded;
        ServerManager.instance.onKillEvent += OnKill;
        ServerManager.instance.onPlayerCountChange += NotifyUnbalancedTeams;
    }

    void OnGameStarted()
    {
        teamAScore = 0;
        teamBScore = 0;
        ClearPlayersKD();
    }

    void OnGameEnded()
    {
        if (PhotonNetwork.isMasterClient)
            GetResultOfGame();
    }

    void GetResultOfGame()
    {

        // NotAssigned is only a starting value: the three branches cover every pair of scores, so
        // a tie sends NoTeam.
        Team winner = Team.NotAssigned;

        if (teamAScore > teamBScore)
        {
            winner = Team.TeamA;
        }
        else if (teamBScore > teamAScore)
        {
            winner = Team.TeamB;
        }
        else if (teamAScore == teamBScore)
        {
            winner = Team.NoTeam;
        }

        // The team is sent as an int and cast back to Team in SetWinnerTDM.
        photonView.RPC("SetWinnerTDM", PhotonTargets.AllBuffered, (int)winner);
    }

    [RPC]
    void SetWinnerTDM(int winnerTeam)
    {
        this.winnerTeam = (Team)winnerTeam;
        GameResultEvent();
    }

    /// <summary>
    /// Kills within a team score nothing. A kill across teams adds one to the killer's team only
    /// when that team is TeamA or TeamB.
    /// </summary>
    private void OnKill(PlayerInfo killer, PlayerInfo dead)
    {
        Team killerTeam = killer.GetComponentSafe<TeamController>().Team;
        Team deadTeam = dead.GetComponentSafe<TeamController>().Team;

        if (killerTeam == deadTeam)
        {
            return; //do nothing
        }

        if (killerTeam == Team.TeamA)
        {
            teamAScore++;
        }

        if (killerTeam == Team.TeamB)
        {
            teamBScore++;
        }
    }

    /// <summary>
    /// Ties go to TeamA: 3 versus 3 gives TeamA and 4 versus 3 gives TeamB. Players on neither team
    /// are not counted.
    /// </summary>
    public override Team RequestTeam()
    {
        TeamController[] playerTeams = ServerManager.instance.Players.Select(p => p.GetComponentSafe<TeamController>()).ToArray();

        int teamACount = playerTeams.Count(p => p.Team == Team.TeamA);
        int teamBCount = playerTeams.Count(p => p.Team == Team.TeamB);

        if (teamACount > teamBCount)
            return Team.TeamB;
        else
            return Team.TeamA;
    }

    private IDictionary<Team, int> GetTeamsCount()
    {
        IDictionary<Team, int> teamsCount = new Dictionary<Team, int>();

        // The query is lazy, so each Count below walks the player list again.
        var playerTeams = ServerManager.instance.Players.Select(p => p.GetComponentSafe<TeamController>());
        teamsCount.Add(Team.TeamA, playerTeams.Count(p => p.Team == Team.TeamA));
        teamsCount.Add(Team.TeamB, playerTeams.Count(p => p.Team == Team.TeamB));

        return teamsCount;
    }

    private void NotifyUnbalancedTeams()
    {
        IDictionary<Team, int> teamsCount = GetTeamsCount();

        // Warns only at a gap of two or more: 3 versus 5 warns and 4 versus 5 does not. The
        // message names the smaller team. It is shown only locally, each time the player count
        // changes.
        if (teamsCount[Team.TeamA] + 1 < teamsCount[Team.TeamB])
            NotifyUnbalancedTeams(Team.TeamA);
        else if (teamsCount[Team.TeamB] + 1 < teamsCount[Team.TeamA])
            NotifyUnbalancedTeams(Team.TeamB);
    }

    private void NotifyUnbalancedTeams(Team team)
    {
        string message = string.Format("Your team is overcrowded! You may be allocated to {0}.", team);

        InGameNotification.instance.NotifyMessage(message);
    }

    public override void BalanceTeam(TeamController teamController)
    {
        // Only the given player can move, and only from the larger side: 5 on TeamA and 3 on TeamB
        // moves a TeamA player to TeamB, making it 4 and 4.
        IDictionary<Team, int> teamsCount = GetTeamsCount();

        // Move para o outro time, caso seja preciso. A mudança próxima NÃO deve ocorrer no momento do spawn para evitar bugs
        if (teamController.Team == Team.TeamA && teamsCount[Team.TeamB] + 1 < teamsCount[Team.TeamA])
            MoveToTeam(teamController, Team.TeamB);
        else if (teamController.Team == Team.TeamB && teamsCount[Team.TeamA] + 1 < teamsCount[Team.TeamB])
            MoveToTeam(teamController, Team.TeamA);
    }

    private void MoveToTeam(TeamController teamController, Team newTeam)
    {
        teamController.Team = newTeam;
        // Names come from TeamController.GetTeamName, not from the enum text that the warning
        // uses.
        string message = string.Format("You're now on {0}!", TeamController.GetTeamName(newTeam));

        InGameNotification.instance.NotifyMessage(message);
    }

    public bool CanChangeTeam(Team team)
    {
        IDictionary<Team, int> teamsCount = GetTeamsCount();
        int count = teamsCount[team];

        // True when the other team has fewer players than the given one: TeamA 4 and TeamB 3 gives
        // true for TeamA, and equal counts give false. Only TeamA and TeamB are keys, so any other
        // team throws KeyNotFoundException on lookup.
        return teamsCount.Any(pair => pair.Key != team && pair.Value < count);
    }

    public override void OnSerialize(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reads must follow the write order, TeamA score then TeamB score, or the two values swap.
        if (stream.isWriting)
        {
            stream.SendNext(teamAScore);
            stream.SendNext(teamBScore);
        }
        else
        {
            teamAScore = (int)stream.ReceiveNext();
            teamBScore = (int)stream.ReceiveNext();
        }
    }

}
