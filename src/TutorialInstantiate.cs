using UnityEngine;
using System.Collections;

public class TutorialInstantiate : InstantiatePlayer 
{
    private Renderer[] robotRenders;
    private Aim aimScript;

    /*--------------------------------------------------------------------*/
    
    // Don't spawn the player on every room - actually we handle this in a different way.
    protected override void OnNetworkLoadedLevel() { }
    
    /*--------------------------------------------------------------------*/
    
    // Deactivates the player.  Can be re-activated by calling the function Activate at it.
    protected override void Deactivate()
    {
        // The renderers and Aim are cached so ActivatePlayer can restore them later.
        // ActivatePlayer depends on Deactivate having run first.
        this.robotRenders = this.player.GetComponentsInChildren<Renderer>(true);
        this.aimScript = this.player.GetComponentSafe<Aim>();

        // Turn off player renderers, so player can't see the actual physics body.
        foreach (Renderer render in this.robotRenders)
        {
            render.enabled = false;
        }

        // Turn off camera and player control.
        GameCamera.instance.enabled = false;
        PlayerInput.BlockInput();
        this.aimScript.enabled = false;
    }

    // Activates the player.
    public void ActivatePlayer()
    {
        foreach (Renderer render in this.robotRenders)
        {
            // Renderers may have been destroyed in the meantime, so null entries are skipped.
            if(render != null)
                render.enabled = true;
        }

        // Turn back camera.
        this.StartCoroutine(TweenCamera());
        PlayerInput.UnblockInput();
        this.aimScript.enabled = true;
    }

    IEnumerator TweenCamera()
    {
        // The target is refreshed each frame for 0.5 s so the camera catches a moving player
        // before GameCamera takes over.
        TweenPosition tween = TweenPosition.Begin(GameCamera.instance.gameObject, 0.5f, GameCamera.instance.FollowPlayerPosition);
        for (float time = 0; time < 0.5f; time += Time.deltaTime)
        {
            tween.to = GameCamera.instance.FollowPlayerPosition;
            yield return null;
        }

        // Turn the GameCamera script back on - allow the player devices to affect it.
        GameCamera.instance.enabled = true;
    }

    public void InstantiatePlayer()
    {
        // The coroutine is started by name, so it must match the name in the base class.
        this.StartCoroutine("SpawnPlayer");
    }
}
