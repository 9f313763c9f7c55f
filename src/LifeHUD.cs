/*
 * Drives a ring-shaped HUD that follows the local player and fills its health and jetpack fuel
 * bars. Start turns the two angle settings into fill fractions, and Update interpolates between
 * them by the current health and fuel fractions.
 */
using UnityEngine;

public class LifeHUD : GUIWidget {
		public GameObject lifeHudObject;
		public UISprite lifeBar;
		public UISprite jetpackBar;
		
		public int startingAngle; // 0 = 100% life, 180 = 0% life
		public int finalAngle;

		private float startingScale;
		private float finalScale;
		
		private PlayerInfo playerInfo;
		private Jetpack jetpackScript;

		// Use this for initialization
		void Start () {
				// With startingAngle 20 and finalAngle 160, startingScale is 160/180 ≈ 0.889 and
				// finalScale is 1 − 0.889 ≈ 0.111, so 50% health fills ≈ 0.5.
				startingScale = (180 - startingAngle) / 180f;
				finalScale = 1f - finalAngle / 180f;
		}

		protected override void SetupComponents (GameObject localPlayer)
		{
				playerInfo = localPlayer.GetComponentSafe<PlayerInfo>();
				jetpackScript = localPlayer.GetComponentSafe<Jetpack>();

				UIFollowTarget f = lifeHudObject.AddComponent<UIFollowTarget>();
				f.target = localPlayer.transform;
		}

		void Update () {
				if (playerInfo == null) {
						return;
				}

				lifeBar.fillAmount = Mathf.Lerp (finalScale, startingScale, playerInfo.CurrentHealthPercentage);
				jetpackBar.fillAmount = Mathf.Lerp (finalScale, startingScale, jetpackScript.CurrentFuelPercentage);
		}
}
