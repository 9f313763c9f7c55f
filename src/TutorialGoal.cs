/*
 * When the player's body enters this trigger, moves the player's root onto the goal, turns the
 * trigger off so it fires once, and concludes the tutorial.
 */
using UnityEngine;

public class TutorialGoal : BaseBehaviour 
{
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.name == "PlayerBody")
        {
            collider.transform.root.position = this.transform.position;

            this.collider.enabled = false;
            TutorialManager.instance.ConcludeTutorial();
        }
    }
}
