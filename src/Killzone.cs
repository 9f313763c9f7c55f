/*
 * Runs the kill feed. Each kill, suicide or tutorial kill creates an entry from the prefab under
 * the grid, names it with a four-digit prefix that goes down each time, sets it to fade over
 * fadeTime, and repositions the grid. The feed is reached through the static instance.
 */
using UnityEngine;

public class Killzone : GUIWidget {
		public GameObject killIndicator;
		public UIGrid grid; 
		private int deathsCounter;

		public float fadeTime = 10f;
		
		public static Killzone instance = null;
		
		void Awake() {
				instance = this;
				// Redeclares Awake, so it calls base.Awake itself to keep the platform and
				// visibility wiring.
				base.Awake();
		}

		// Use this for initialization
		void Start () {
				// Prefixes go down from here: the first entry is "9999…", the next "9998…", so a
				// name-sorted grid lists newer entries first.
				deathsCounter = 9999;
		}
	
		public void AddKill(KillEvent kill) {
				
				GameObject entryGO = NGUITools.AddChild(grid.gameObject, killIndicator);
				
				entryGO.name = string.Format("{0:0000}", deathsCounter--) + entryGO.name;
				
				KillzoneEntry newEntry = entryGO.GetComponent<KillzoneEntry>();
				newEntry.setup(kill, fadeTime);
				grid.Reposition();
		}

		public void AddSuicide(string idiot) {
				
				GameObject entryGO = NGUITools.AddChild(grid.gameObject, killIndicator);
				
				entryGO.name = string.Format("{0:0000}", deathsCounter--) + entryGO.name;
				
				KillzoneEntry newEntry = entryGO.GetComponent<KillzoneEntry>();
				newEntry.setupSuicide(idiot, fadeTime);
				grid.Reposition();
		}

		public void AddTutorialKill(string killer, string killed, string weapon) {
				GameObject entryGO = NGUITools.AddChild(grid.gameObject, killIndicator);
				
				entryGO.name = string.Format("{0:0000}", deathsCounter--) + entryGO.name;
				
				KillzoneEntry newEntry = entryGO.GetComponent<KillzoneEntry>();
				newEntry.setup(killer, killed, weapon, fadeTime);
				grid.Reposition();
		}
}
