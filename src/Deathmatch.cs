/*
 * Free-for-all game mode. When a game starts, it zeroes the room's score properties. When a game
 * ends, the master client ranks the players and broadcasts the first one's view ID, so every
 * client records the same winner and fires the shared result event.
 */
using System;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public class Deathmatch : GenericGameMode
{
    [HideInInspector]
    public PlayerInfo winner;

    void Start()
    {
        ServerManager.instance.onGameStarted += OnGameStarted;
        ServerManager.instance.onGameEnded += OnGameEnded;
    }

    void OnGameStarted()
    {
        ClearPlayersKD();
    }

    void OnGameEnded()
    {
        if (PhotonNetwork.isMasterClient)
        {
            GetResultOfGame();
        }
    }

    void GetResultOfGame()
    {
        if (ServerManager.instance.Players.Length == 0)
        {
            Debug.LogError("GetResultOfGame foi chamado quando playersInGame.Length == 0 !");
            return;
        }

        PlayerInfo[] players = ServerManager.instance.Players.Select(p => p.GetComponentSafe<PlayerInfo>()).ToArray();
        // PlayerInfo.CompareKDR decides the ranking and the winner is taken from index 0. With
        // equal values, the winner is whichever player the sort leaves first.
        Array.Sort(players, PlayerInfo.CompareKDR);

        PhotonView view = players[0].gameObject.GetPhotonView();

        // AllBuffered means clients who join later still receive the winner.
        photonView.RPC("SetWinnerDM", PhotonTargets.AllBuffered, view.viewID);
    }

    [RPC]
    void SetWinnerDM(int winnerId)
    {
        winner = PhotonView.Find(winnerId).gameObject.GetComponentSafe<PlayerInfo>();
        if (winner.photonView.isMine)
        {
            GA.API.Design.NewEvent("Metrics:Gameplay:Win");
        }
        GameResultEvent();
    }
}
