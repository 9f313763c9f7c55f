/*
 * Runs the end-of-match map vote, started after a delay by ServerManager's onGameEnded. The master
 * client picks three candidate levels and broadcasts them, and every client sends its vote to the
 * master. The master checks each vote and rebroadcasts the full tally. When the timer runs out,
 * the master picks the winner and broadcasts it as the next level, and votingEnded then lets
 * ServerManager count down to the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

public class VoteMap : BaseBehaviour
{
    public static VoteMap instance = null;

    public float voteDelayTime = 5f;
    public float voteTime = 10f;
    /// <summary>
    /// Maps player id strings to serialized levels, so a second vote from the same player replaces
    /// the first.
    /// </summary>
    private Hashtable votes = new Hashtable();
    public Level[] choosenMaps;

    public Action onVotingBegin;
    public Action onVotingEnded;

    public bool votingEnded;

    bool votingEnabled;

    public float votingCounter;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Singleton<ServerManager>.instance.onGameEnded += BeginVoteDelayed;        
    }

    void BeginVoteDelayed()
    {
        StartCoroutine(BeginVote());
    }

    IEnumerator BeginVote()
    {
        yield return new WaitForSeconds(voteDelayTime);
        // The master resends the buffered RPC each frame until its own copy arrives and sets
        // votingEnabled. Other clients just wait here until it arrives.
        while (!votingEnabled)
        {
            if (PhotonNetwork.isMasterClient)
            {
                var maps = GetRandomMaps().Select(l => l.Serialize()).ToArray();
                photonView.RPC("BeginVoteSync", PhotonTargets.AllBuffered, maps);
            }
            yield return null;
        }
    }

    public int GetNumberOfVotes(Level level)
    {
        int numberOfVotes = 0;
        foreach (var vote in votes.Keys)
        {
            // Levels are compared by their serialized strings.
            if ((string)votes[vote] == level.Serialize())
            {
                numberOfVotes++;
            }
        }
        return numberOfVotes;
    }

    private List<Level> GetRandomMaps()
    {
        var maps = new List<Level>();

        var currentLevel = LevelManager.instance.currentLevel;

        // After Team Deathmatch the ballot is two different Deathmatch maps plus one Team
        // Deathmatch map other than the current one. After any other mode it is two Team
        // Deathmatch maps plus one other Deathmatch map. With levelsDM [a, b, c] and levelsTDM [x,
        // y] after x, it is two of a, b, c plus y.
        switch (currentLevel.gameMode)
        {
            case "Team Deathmatch":
                {
                    int rand = 0;

                    var cloneDM = new List<string>(LevelManager.instance.levelsDM);
                    var cloneTDM = new List<string>(LevelManager.instance.levelsTDM);

                    // The list drawn from needs at least two entries, and the other list needs one
                    // left after removing the current level.
                    for (int i = 0; i < 2; i++)
                    {
                        rand = UnityEngine.Random.Range(0, cloneDM.Count);
                        maps.Add(new Level(cloneDM[rand], "Deathmatch"));
                        cloneDM.RemoveAt(rand);
                    }

                    cloneTDM.Remove(currentLevel.levelName);

                    rand = UnityEngine.Random.Range(0, cloneTDM.Count);
                    maps.Add(new Level(cloneTDM[rand], "Team Deathmatch"));
                    break;
                }

            default:
                {
                    int rand = 0;
                    var cloneDM = new List<string>(LevelManager.instance.levelsDM);
                    var cloneTDM = new List<string>(LevelManager.instance.levelsTDM);

                    for (int i = 0; i < 2; i++)
                    {
                        rand = UnityEngine.Random.Range(0, cloneTDM.Count);
                        maps.Add(new Level(cloneTDM[rand], "Team Deathmatch"));
                        cloneTDM.RemoveAt(rand);
                    }

                    cloneDM.Remove(currentLevel.levelName);

                    rand = UnityEngine.Random.Range(0, cloneDM.Count);
                    maps.Add(new Level(cloneDM[rand], "Deathmatch"));
                    break;
                }
        }

        return maps;
    }

    void EndVote()
    {
        Level winner = null;
        // Strict > keeps the earliest map on a tie. With no votes at all the first choice wins,
        // since 0 > -999.
        int highScore = -999;

        for (int i = 0; i < choosenMaps.Length; i++)
        {
            int votesCount = GetNumberOfVotes(choosenMaps[i]);
            if (votesCount > highScore)
            {
                highScore = votesCount;
                winner = choosenMaps[i];
            }
        }

        photonView.RPC("VoteResult", PhotonTargets.AllBuffered, winner.Serialize());

        SendVoteStatistics();
    }

    void SendVoteStatistics()
    {
        foreach (var l in choosenMaps)
        {
            var evName = string.Format("Metrics:Vote:Level:Unreliable:{0}:{1}", l.gameMode, l.levelName);
            GA.API.Design.NewEvent(evName, GetNumberOfVotes(l));
        }
        GA.API.Design.NewEvent("Metrics:Vote:Level:VotationCount");
    }

    void Update()
    {
        if(votingEnabled)
        {
            votingCounter -= Time.deltaTime;
            // EndVote runs each frame until the VoteResult RPC clears votingEnabled.
            if(votingCounter <= 0 && PhotonNetwork.isMasterClient)
            {
                EndVote();
            }
        }
    }

    public void Vote(Level level)
    {
        photonView.RPC("CastVote", PhotonTargets.MasterClient, Singleton<UserManager>.instance.user.id, level.Serialize());
    }

    #region rpc

    [RPC]
    void BeginVoteSync(string[] mapsList)
    {
        votingEnabled = true;
        votingCounter = voteTime;

        choosenMaps = mapsList.Select(s => Level.Deserialize(s)).ToArray();

        if (onVotingBegin != null)
        {
            onVotingBegin();
        }
    }

    [RPC]
    void CastVote(int playerId, string level, PhotonMessageInfo info)
    {
        // Drops a vote that claims another player's id, since player names are user ids; a null
        // sender is let through.
        if (info.sender != null && info.sender.name != playerId.ToString())
        {
            return;
        }
        // Drops votes for levels not on the ballot.
        if (choosenMaps == null || !choosenMaps.Any(l => l.Serialize() == level))
        {
            return;
        }

        votes[playerId.ToString()] = level;

        // The whole table goes to every client, not just the change.
        photonView.RPC("UpdateVotes", PhotonTargets.All, JsonWriter.Serialize(votes));
    }

    [RPC]
    void UpdateVotes(string jsonVotes)
    {
        votes = JsonReader.Deserialize<System.Collections.Hashtable>(jsonVotes);
    }

    [RPC]
    void VoteResult(string jsonLevel)
    {
        var levelResult = Level.Deserialize(jsonLevel);


        LevelManager.instance.nextLevel = levelResult;

        // Lets ServerManager start its level-change countdown.
        votingEnded = true;
        votingEnabled = false;

        if(onVotingEnded != null)
        {
            onVotingEnded();
        }
    }

    #endregion
}
