/*
 * Makes a tutorial enemy aim along a fixed angle, lookToAngle in degrees, by rewriting the base
 * Aim fields every frame.
 */
using UnityEngine;

public class TutorialEnemyAim : Aim
{
    public float lookToAngle;

    /*--------------------------------------------------------------------*/

    private void FixedUpdate()
    {
    }

    private void LateUpdate()
    {
        // For example, 90 degrees gives a direction of (0, 30, 0) and a mouse point 50 units above
        // the enemy.
        this.direction = new Vector3(Mathf.Cos(lookToAngle * Mathf.Deg2Rad), Mathf.Sin(lookToAngle * Mathf.Deg2Rad)) * 30;
        this.mousePosition = this.transform.position + new Vector3(Mathf.Cos(lookToAngle * Mathf.Deg2Rad), Mathf.Sin(lookToAngle * Mathf.Deg2Rad)) * 50;
    }
}
