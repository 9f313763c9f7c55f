/*
 * Shows a break effect at the local player's lower pivot whenever the freeze object of the
 * player's ITM_IcePrison is active.
 */
using UnityEngine;

public class IcePrisonBreakFXGUI : GUIWidget {

    public UISprite breakEffect;
    public TweenAlpha alphaTween;

    ITM_IcePrison icePrison;

    protected override void SetupComponents(GameObject localPlayer) {
        PlayerInfo lPlayerInfo = GameObjectExtensions.GetComponentSafe<PlayerInfo>(localPlayer);

        icePrison = GameObjectExtensions.GetComponentInChildrenSafe<ITM_IcePrison>(localPlayer, false);
        UIFollowTarget follow = breakEffect.gameObject.AddComponent<UIFollowTarget>();
        follow.target = lPlayerInfo.lowerPivot;
    }

    void Update() {
        if (icePrison != null) {
            // Mirrors the freeze object's active state every frame; if no ITM_IcePrison was found,
            // the effect keeps its current state.
            breakEffect.gameObject.SetActive(icePrison.freezeObject.activeSelf);
        }
    }
}
