/*
 * Sets a tutorial bot's name and team behaviour at start. When randomBotName is set, a pick from a
 * fixed list replaces botName, and ally bots get the collider on their PlayerBody child turned
 * off. TutorialEnemy reads botName for the kill feed.
 */
using UnityEngine;

public class TutorialEnemyName : BaseBehaviour 
{
    public string botName;
    public enum BotTeam { Enemy, Ally };
    public BotTeam botTeam;
    public bool randomBotName = true;

    /*--------------------------------------------------------------------*/

    void Start()
    {
        if(this.randomBotName)
            this.botName = GetRandomName();

        if (this.botTeam == BotTeam.Ally)
            this.transform.FindChild("PlayerBody").collider.enabled = false;
    }

    /*--------------------------------------------------------------------*/

    static string GetRandomName()
    {
        string[] botNames =
        {
            string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty,
            string.Empty
        };

        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length
        // minus 1 and every entry can be picked.
        return botNames[Random.Range(0, botNames.Length)];
    }

}
