/*
 * At start, the team is read from the name of the object's layer, and every child renderer is
 * tinted with the color set up for that team. This happens for a real team, and for any object
 * this client owns.
 */
using UnityEngine;
using System.Linq;
using System;

[Serializable]
public class TeamColor
{
    public Team team;
    public Color color;
}

public class ChangeColorIfMyTeam : BaseBehaviour {
    public TeamColor[] teamColors;
	void Start ()
	{
        string layerName = LayerMask.LayerToName (gameObject.layer);
		Team bulletTeam = TeamController.NameToTeam (layerName);
        
        if ((bulletTeam != Team.NoTeam && bulletTeam != Team.Local) || photonView.isMine)
        {
            ChangeColor(bulletTeam);
        }
    }
    
    void ChangeColor(Team bulletTeam)
    {
        // First takes the earliest entry that matches and throws if no entry has this team.
        Color teamColor = teamColors.Where(tc => tc.team == bulletTeam).First().color;
        // Passing true also collects renderers on inactive children, so they get tinted as well.
        Renderer[] renderers = GetComponentsInChildren<Renderer> (true);
        int i = 0;
        while (i < renderers.Length)
        {
            Renderer renderer = renderers[i];
            
            renderer.material.color = teamColor;
            i++;
        }
    }
}
