/*
 * Serializable set of status texts that DMScoreboard picks from by game state.
 */
using UnityEngine;

[System.Serializable]
public class GameStatusMessages
{
    public string waiting;
    public string playing;
    public string finished;
}
