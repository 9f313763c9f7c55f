using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class TutorialCamera : BaseBehaviour 
{
	public bool playOnce = false;

    private bool animated = false;
    // Animation durations.
    public float tweenDuration = 1.0f;
    public float waitDuration = 1.0f;
    public float cameraCorrectionTime = 0.3f;

    // Should block input from player?
    public bool blockPlayerInput = true;

    /*--------------------------------------------------------------------*/

    // Triggers a certain animation when player enters the collider bounds.
    void OnTriggerEnter(Collider collider)
    {
        // The tag is checked first, so other colliders entering the trigger are ignored.
        if (collider.tag == "Player")
        {
        	// With playOnce set, the animation runs only on the first entry. The flag is set once
        	// the coroutine starts.
        	if(!animated || !playOnce)
            	AnimateCamera(0f);
        }
    }

    public void AnimateCamera(float delay)
    {
        this.StartCoroutine(AnimateCameraCoroutine(delay));
    }

    /*--------------------------------------------------------------------*/

    // Starts the camera animation with all the necessary components.
    private IEnumerator AnimateCameraCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Blocks the player control while animating tutorial camera 
        if(this.blockPlayerInput)
            PlayerInput.BlockInput();

        this.animated = true;

        // Grab camera main script, turn it off so it doesn't affect animation.
        GameCamera camera = GameCamera.instance;
        // GameCamera is turned off so it does not fight the iTween movement. It is turned back on
        // at the end of the coroutine.
        camera.enabled = false;

        // Gets all the paths that make up this tutorial camera animation.
        iTweenPath[] paths = this.GetComponents<iTweenPath>();

        // Animates player camera through all but the last paths, which gets found later.
        foreach (iTweenPath path in paths.Take(Mathf.Max(paths.Length - 1, 1)))
        {
            AnimateCameraOnPath(path.nodes);
            // The tweens are not chained. Each wait covers the tween time plus a pause, so the
            // next MoveTo starts only after the previous one ends.
            yield return new WaitForSeconds(this.tweenDuration + this.waitDuration);
        }

        // Animates player camera through the last path, that should come back to the player once it's finished.
        if (paths.Length > 1) {
            List<Vector3> nodes = new List<Vector3>(paths[paths.Length - 1].nodes);
            // The last node is swapped for the current player camera position, so the final leg
            // lands where the player actually is.
            nodes[nodes.Count - 1] = camera.playerCam.position;

            AnimateCameraOnPath(nodes);
            yield return new WaitForSeconds(this.tweenDuration);
        }

        // if there's only one path to the animation, inverts where the path should lead to and animates until going back.
        else if (paths.Length == 1) {
            List<Vector3> nodes = new List<Vector3>(paths[0].nodes);
            // The first node is replaced by the player camera position before reversing, so the
            // reversed path ends at the player.
            nodes[0] = camera.playerCam.position;
            nodes.Reverse();

            AnimateCameraOnPath(nodes);
            yield return new WaitForSeconds(this.tweenDuration);
        }

        // Adjusts better to follow player, if needed.
        TweenPosition tween = TweenPosition.Begin(camera.gameObject, cameraCorrectionTime, camera.FollowPlayerPosition);
        // The target is refreshed every frame while the correction tween runs, because the player
        // may move during it.
        for (float time = 0; time < cameraCorrectionTime; time += Time.deltaTime)
        {
            tween.to = camera.FollowPlayerPosition;
            yield return null;
        }

        // Turn the GameCamera script back on - allow the player devices to affect it.
        camera.enabled = true;

        if(this.blockPlayerInput)
            PlayerInput.UnblockInput();

        yield break;
    }       

    /*--------------------------------------------------------------------*/

    // Given path, animate player camera to it.
    private void AnimateCameraOnPath(IEnumerable<Vector3> path)
    {
        Hashtable tweenParametersTable = new Hashtable();
        tweenParametersTable["time"] = this.tweenDuration;
        tweenParametersTable["path"] = path.ToArray();
        tweenParametersTable["easetype"] = iTween.EaseType.easeInOutSine;
        iTween.MoveTo(GameCamera.instance.gameObject, tweenParametersTable);
    }

}
