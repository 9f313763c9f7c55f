/*
 * Charge bar for the local player's RaycastWeapon, shown only while a shot is charging. The bar
 * follows ChargeFactor. At full charge the completion and glow tweens start and the light
 * animation stops; below full the light animation runs while completion and glow are reset.
 */
using UnityEngine;

public class SniperChargeHUD : GUIWidget {
	public UIWidget container;
	public UIProgressBar chargeBar;
    public UITweener completeTween;
    public UITweener lightAnimationTween;
    public UITweener glowTween;
    public UISprite foreground;

	RaycastWeapon sniperScript;
    Color defaultColor;

	protected override void SetupComponents(GameObject localPlayer)  {
		sniperScript = localPlayer.GetComponentInChildren<RaycastWeapon>();
        // Captured here so the foreground color can be restored whenever the charge drops below
        // full.
        defaultColor = foreground.color;
	}

	void Update() {
		if (sniperScript != null) {
			container.gameObject.SetActive(sniperScript.isChargingShot);

			if(sniperScript.isChargingShot) {
				chargeBar.value = sniperScript.ChargeFactor;

                // A charge at or above 0.999 counts as full, absorbing float error; the enabled
                // checks keep tweens from restarting each frame.
                if (sniperScript.ChargeFactor >= 0.999f)
                {
                    if (!completeTween.enabled)
                    {
                        completeTween.PlayForward();
                    }
                    lightAnimationTween.enabled = false;
                    if (!glowTween.enabled)
                    {
                        glowTween.PlayForward();
                    }
                    foreground.spriteName = "Fill_Glow";
                }
                else
                {
                    if (!lightAnimationTween.enabled)
                    {
                        lightAnimationTween.PlayForward();
                    }

                    // A glow left playing by an earlier full charge is stopped, so it is reset below.
                    glowTween.enabled = false;
                    if (!glowTween.enabled)
                    {
                        glowTween.Sample(0, true);
                    }
                    completeTween.enabled = false;
                    foreground.spriteName = "Fill";
                    // Undoes any color change made to the foreground while fully charged.
                    foreground.color = defaultColor;
                }
			}
		}
	}
}
