/*
 * Records one kill: the killer, the victim and the weapon name, with timer starting at zero.
 * ToString joins the two player names with an arrow.
 */
using System;
using UnityEngine;

public class KillEvent
{
    public PlayerInfo killer;
    public PlayerInfo dead;
    public String weapon;
    public float timer;

    public KillEvent(PlayerInfo killer, PlayerInfo dead, string weapon)
    {
        this.killer = killer;
        this.dead = dead;
        this.weapon = weapon;
        timer = 0;
    }

    public override String ToString()
    {
        return "" + killer.playerName + " -> " + dead.playerName;
    }
}
