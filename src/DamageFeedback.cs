/*
 * Flashes a damage overlay by replaying an alpha tween while the local player's PlayerInfo reports
 * damage, polling every frame.
 */
using UnityEngine;

/// <summary>
/// This class changes the alpha of a utility and uses an animation curve to do it.
/// </summary>
public class DamageFeedback : GUIWidget {

    public TweenAlpha tweenAlpha;
    
    private PlayerInfo playerInfo;
    
    void Start() {
        // Samples the tween at its end so the overlay starts in its finished state.
        tweenAlpha.Sample(1.0f, true);
    }

    protected override void SetupComponents(GameObject localPlayer) {
        base.SetupComponents(localPlayer);
        playerInfo = GameObjectExtensions.GetComponentSafe<PlayerInfo>(localPlayer);
    }

    // we can't listen to events here because it's too much load in the network, so we just check the info constantly
    void Update() {
        // playerInfo stays null until SetupComponents receives the local player, so nothing plays
        // before then; the tween restarts on every damaged frame and only runs to its end once
        // damage stops.
        if (playerInfo != null && playerInfo.IsDamaged) {
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }
    }
}
