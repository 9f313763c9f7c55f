/*
 * Heat bar for the local player's WeaponHeat, found in SetupComponents. Each frame the bar shows
 * only while heat is above zero, fills with the heat value and switches to a glowing look when
 * heat is full.
 */
using UnityEngine;

public class PlasmaChargeHUD : GUIWidget {
	public UIWidget container;
	public UIProgressBar heatBar;
    public UISprite foreground;
    public UITweener completeTween;
    public UITweener glowTween;

	WeaponHeat plasmaHeatScript;

	protected override void SetupComponents(GameObject localPlayer)  {
		plasmaHeatScript = localPlayer.GetComponentInChildren<WeaponHeat>();
	}

	void Update() {
		if (plasmaHeatScript != null) {
			container.gameObject.SetActive(plasmaHeatScript.CurrentHeat > 0);
			heatBar.value = plasmaHeatScript.CurrentHeat;

            // Heat at or above 0.999 counts as full, absorbing float error; tweens start only when
            // not already running, so they are not restarted each frame.
            if (plasmaHeatScript.CurrentHeat >= 0.999f)
            {
                if (!completeTween.enabled)
                {
                    completeTween.PlayForward();
                }
                if (!glowTween.enabled)
                {
					glowTween.PlayForward();
                }
                
                foreground.spriteName = "Fill_Glow";
            }
            else
            {
                // Below full, the completion tween stops and an idle glow is rewound to its start.
                completeTween.enabled = false;
                if (!glowTween.enabled)
                {
                    glowTween.Sample(0, true);
                }

                foreground.spriteName = "Fill";
            }
		}
	}
}
