/*
 * Serializable pair of a team color and a badge sprite name.
 */
using UnityEngine;

/// <summary>
/// Color and badge sprite used to display a team.
/// </summary>
[System.Serializable]
public class TeamInformation {
    public Color color;
    [NGUISprite]
    public string badge;
}
