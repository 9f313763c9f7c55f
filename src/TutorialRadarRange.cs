/*
 * Sets the local player's radar minRadius to minRadarRadius, either at once or when the local
 * player spawns.
 */
using UnityEngine;

public class TutorialRadarRange : BaseBehaviour 
{
    public float minRadarRadius = 5;

    /*--------------------------------------------------------------------*/

    // Changes player radar radius to minimum.
    private void Start()
    {
        // Both branches are needed because this component may start before or after the local
        // player exists.
        if (Singleton<ServerManager>.instance.Player == null)
            Singleton<ServerManager>.instance.onLocalPlayerSpawn += this.OnPlayerSpawn;
        else
            this.OnPlayerSpawn();
    }

    private void OnPlayerSpawn()
    {
        Singleton<ServerManager>.instance.Player.GetComponentSafe<Radar>().minRadius = minRadarRadius;
    }
}
