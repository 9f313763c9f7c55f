/*
 * Runs the death-screen panel that shows the local player's killer. It shows the killer's name, up
 * to maxItensToShow equipped items animated in a grid, a customization preview loaded from the
 * killer's user, and, after a short delay, the killer's health. Entries are built once in Awake,
 * and SetKiller fills them when the local player's death event fires. ShowWidget starts the
 * health-bar coroutine, and HideWidget deactivates the entries and forgets the killer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KillerShowOffGUI : GUIWidget {
		public CustomizationController customization;
		public UILabel killerName;
		public UIProgressBar lifeBar;
		
		public UIGrid itemShowOffGrid;
		public GameObject itemShowOffEntry;
	
		private PlayerInfo killerPlayerInfo;
	
		public int maxItensToShow = 3;
		private List<ShowoffItemEntry> itemEntries = new List<ShowoffItemEntry>();

		/// <summary>
		/// Redeclares Awake, so it calls base.Awake itself to keep the platform check and
		/// visibility wiring.
		/// </summary>
		void Awake() {
				for(int i = 0; i < maxItensToShow; i++) {
					ShowoffItemEntry entry = NGUITools.AddChild(itemShowOffGrid.gameObject, itemShowOffEntry).GetComponentSafe<ShowoffItemEntry>();
					
					entry.name = string.Format("#{0} - ShowoffItem", i);
					entry.gameObject.SetActive(false);
					
					itemEntries.Add(entry);
				}
				
				itemShowOffGrid.Reposition();
				
				base.Awake();
		}

		protected override void SetupComponents (GameObject localPlayer)
		{
				PlayerActions actions = localPlayer.GetComponentSafe<PlayerActions> ();

				actions.onPlayerDeath += SetKiller;
				
				customization.onFinishedLoadingCustomizations += OnLoadedCustomizations;
		}
		
		private void OnLoadedCustomizations() {
				// Once the preview has loaded, all of its children are moved to the Showoff layer.
				NGUITools.SetChildLayer(customization.transform, LayerMask.NameToLayer("Showoff"));
		}
		
		private void AnimateItens(CustomizationController custom) {
				ItemModel[] itensEquipped = custom.EquippedItens;
			
				// With 5 items equipped the first 3 start at delays of 0, 0.5 and 1.0 seconds;
				// with 2 the loop stops after two.
				for(int i = 0; i < maxItensToShow; i++) {
						if (i >= itensEquipped.Length) {
								break;
						}
					
						itemEntries[i].SetupAndShow(itensEquipped[i], 0.5f * i);
				}
		}
	
		public void SetKiller(GameObject killer) {
				killerPlayerInfo = killer.GetComponentSafe<PlayerInfo>();
				// This local shadows the field: it is the killer's own controller and supplies the
				// items, while this.customization is the preview.
				CustomizationController customization = killer.GetComponentSafe<CustomizationController>();

				this.customization.LoadCustomizations(killerPlayerInfo.user);
				
				killerName.text = killerPlayerInfo.playerName;
				
				AnimateItens(customization);
		}

		IEnumerator SetLifeBarValue ()
		{
				lifeBar.gameObject.SetActive (false);
				// The bar stays hidden for half a second, then shows unless the killer's view
				// belongs to this client; health is read at that moment.
				yield return new WaitForSeconds (0.5f);
				lifeBar.gameObject.SetActive (!killerPlayerInfo.photonView.isMine);
				lifeBar.value = killerPlayerInfo.CurrentHealthPercentage;
		}

		protected override void ShowWidget ()
		{
				base.ShowWidget ();
				
				// A killer is only known if SetKiller ran since the last hide, because HideWidget
				// clears it.
				if (killerPlayerInfo != null) {
					StartCoroutine (SetLifeBarValue ());
				}
		}
		
		protected override void HideWidget ()
		{
				foreach(ShowoffItemEntry entry in itemEntries) {
					entry.gameObject.SetActive(false);
				}
			
				killerPlayerInfo = null;
				base.HideWidget ();
		}
}
