/*
 * Exposes the scene's crosshair widget through a static instance set in Awake.
 */
using UnityEngine;

public class CrosshairGUI : GUIWidget {
		public Crosshair currentCrosshair;
	
		public static CrosshairGUI instance = null;
		
		void Awake() {
				instance = this;
		}
}
