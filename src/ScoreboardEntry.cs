/*
 * One scoreboard row, plus the serializable ping colors it uses. Assigning Info refills the row:
 * null clears and hides it. A player fills the name, kills, deaths, optional damage, level and a
 * colored connection word, highlights the local player's row and shows the row. SetupTeam recolors
 * every label except the connection one with the team color.
 */
using UnityEngine;

[System.Serializable]
public class PingColor
{
    public Color excellentPingColor;
    public Color goodPingColor;
    public Color badPingColor;
}

public class ScoreboardEntry : BaseBehaviour
{
    PlayerInfo info;

    public UISprite isMineBackground;

    public UILabel levelLabel;

    public UISprite friendIcon;

    public UILabel playerName;
    public UILabel kills;
    public UILabel deaths;
    public UILabel damageDealt;
    public UILabel connection;

    public PingColor pingColors;
    public TeamColor[] teamColors;

    /// <summary>
    /// The setter refreshes the row on every assignment, even of the same player, so DMScoreboard
    /// can reassign each frame to keep it current.
    /// </summary>
    public PlayerInfo Info
    {
        get 
        { 
            return info; 
        }
        set 
        {
            info = value;
            setup();
        }
    }

    private void setup()
    {
        if (info == null)
        {
            SetupNull();
            return;
        }
        
        // Photon ownership marks the local player's own row.
        if (info.gameObject.GetPhotonView().isMine)
        {
            isMineBackground.gameObject.SetActive(true);
        }
        else
        {
            isMineBackground.gameObject.SetActive(false);
        }
        
        playerName.text = info.playerName;
        // Two-digit padding: 7 kills shows "07", and 123 shows "123".
        kills.text = string.Format("{0:00}", info.CurrentKills);
        deaths.text = string.Format("{0:00}", info.CurrentDeaths);
        if (damageDealt != null)
        {
            damageDealt.text = info.CurrentDamageDealt.ToString();
        }

        // The leading bracketed hex color is NGUI inline markup, so the word is drawn in that
        // color; a status outside the three cases leaves the previous text.
        switch (Connection.GetConnectionStatus(info.ping))
        {
            case Connection.Status.OK:
                connection.text = "[" + NGUIText.EncodeColor(pingColors.excellentPingColor) + "]OK";
                break;
            case Connection.Status.Meh:
                connection.text = "[" + NGUIText.EncodeColor(pingColors.goodPingColor) + "]Meh";
                break;
            case Connection.Status.Poor:
                connection.text = "[" + NGUIText.EncodeColor(pingColors.badPingColor) + "]Poor";
                break;
        }

        friendIcon.gameObject.SetActive(false);
        levelLabel.text = info.currentLevel.ToString();
        gameObject.SetActive(true);
    }

    public void SetupTeam(Team team)
    {
        // Team A takes the first team color and team B the second; any other team leaves the
        // labels as they are.
        if (team == Team.TeamA)
        {
            ColorLabels(teamColors[0].color);
        
        }
        else if (team == Team.TeamB)
        {
            ColorLabels(teamColors[1].color);
        }
    }

    void ColorLabels(Color c)
    {
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel l in labels)
        {
            //all except
            if (l.name != "#7 Connection")
            {
                l.color = c;
            }
        }
    }

    public void NullInfo()
    {
    }

    /// <summary>
    /// Clears every text and hides the row along with the highlight.
    /// </summary>
    public void SetupNull()
    {
        playerName.text = string.Empty;
        kills.text = string.Empty;
        deaths.text = string.Empty;
        if (damageDealt != null)
        {
            damageDealt.text = string.Empty;
        }
        connection.text = string.Empty;
        levelLabel.text = string.Empty;
        friendIcon.gameObject.SetActive(false);
        gameObject.SetActive(false);
        isMineBackground.gameObject.SetActive(false);
    }
}
