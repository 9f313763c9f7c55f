/*
 * Drives the local player's animated crosshair. It hides the system cursor, copies the player's
 * shooting state into the Animator every frame, and once a second may trigger a rare idle
 * animation. It does nothing until the local player's PlayerInfo arrives.
 */
using UnityEngine;

public class Crosshair : GUIWidget {
		[Range(0, 100)]
		public int idleRareChance;
		private PlayerInfo playerInfo;

		private Animator animator;

		// Use this for initialization
		void Start () {
				Screen.showCursor = false;

				animator = this.GetComponentSafe<Animator> ();

				InvokeRepeating ("TryPlayIdleRare", 0, 1);
				
				InGameGUIBridge.instance.onReceivedLocalPlayer += SetupComponents;

		}

		protected override void SetupComponents (GameObject localPlayer)
		{
				playerInfo = localPlayer.GetComponentSafe<PlayerInfo> ();
		}

		void TryPlayIdleRare() {

			if (playerInfo == null) {
				return;
			}

			// With idleRareChance 10, Random.Range(0, 100) is below 10 for 10 of its 100 values,
			// so there is about a 10% chance each second while not shooting.
			if (!playerInfo.isShooting && Random.Range (0, 100) < idleRareChance) {
					animator.SetTrigger ("IdleRare");
			}
		}

		void Update() {

			if (playerInfo == null) {
				return;
			}

			animator.SetBool ("IsShooting", playerInfo.isShooting);

		}

		public void HitFeedback() {
				animator.Play ("Hit");
		}
}
