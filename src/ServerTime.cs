/*
 * Draws the difference between the Photon server time and the local tick count at the top centre
 * of the screen, with a button that requests a fresh server timestamp.
 */
using System;
using UnityEngine;

/// <summary>Displays Photon timestamps.</summary>
public class ServerTime : UnityEngine.MonoBehaviour
{

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(Screen.width / 2 - 100, 0f, 200f, 30f));
        // Both values are in milliseconds, so the label shows how far the server clock is ahead of
        // the local clock.
        GUILayout.Label(string.Format("Time Offset: {0}", PhotonNetwork.networkingPeer.ServerTimeInMilliSeconds - Environment.TickCount));

        if (GUILayout.Button("fetch"))
        {
            PhotonNetwork.FetchServerTimestamp();
        }
        GUILayout.EndArea();
    }
}
