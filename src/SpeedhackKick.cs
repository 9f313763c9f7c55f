/*
 * Compares the system clock with game-time invocations. Every checkTime seconds of game time, it
 * measures how many wall-clock seconds have passed since the last check and counts checks that
 * arrive more than two seconds early. A run of speedHackThreshold early checks in a row triggers
 * LevelManager's kick. Any on-time check resets the count.
 */
using System;
using UnityEngine;

public class SpeedhackKick : BaseBehaviour
{

    public float checkTime = 10f;
    public int speedHackThreshold = 3;

    private double lastServerTime;
    private int speedHackCount;

    private LevelManager levelManager;

    private void Start()
    {
        levelManager = LevelManager.instance;
        // Ticks are 100-nanosecond units, so dividing by 10,000,000 gives seconds.
        lastServerTime = DateTime.Now.Ticks / 10000000.0;
        InvokeRepeating("CheckSpeedhack", checkTime, checkTime);
    }

    private void CheckSpeedhack()
    {
        double currentServerTime = DateTime.Now.Ticks / 10000000.0;
        double delta = currentServerTime - lastServerTime;
        lastServerTime = DateTime.Now.Ticks / 10000000.0;
        // With checkTime 10, a check after less than 8 real seconds counts as early.
        if (delta < (checkTime - 2.0f))
        {
            speedHackCount++;
            if (speedHackCount >= speedHackThreshold)
            {
                levelManager.SpeedHackKick();
            }
        }
        else
        {
            speedHackCount = 0;
        }
    }

}
