/*
 * Keeps a fixed pool of ten health bar entries and each frame gives the i-th entry the i-th
 * PlayersInfo element, clearing the rest. With 12 players only the first 10 get bars; with 3,
 * entries 3 to 9 are cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealthBarsGUI : GUIWidget {
		public GameObject healthBarEntry;
		private List<HealthBarEntry> entries;
		
		void Start () {

				entries = new List<HealthBarEntry>();
				
				for (int i = 0; i < 10; i++) {
						
						HealthBarEntry entry = NGUITools.AddChild(gameObject, healthBarEntry).GetComponentSafe<HealthBarEntry>();
						// The two-digit format gives names like "#03 - HealthBarEntry".
						entry.name = string.Format("#{0:00} - HealthBarEntry", i);
						entry.UpdateTarget(null);
						
						entries.Add(entry);
				}
		}
		
		void Update () {
				int i = 0;
				
				PlayerInfo[] playerInfos = ServerManager.instance.PlayersInfo;
				
				foreach (HealthBarEntry entry in entries) {
						if (i < playerInfos.Length) {
								entry.UpdateTarget(playerInfos[i]);
						}
						else {
								entry.UpdateTarget(null);
						}

						i++;
				}
		}
}
