/*
 * Holds per-widget flags that decide whether a widget exists on Facebook or standalone builds; any
 * other target always keeps it.
 */
using System;
using UnityEngine;

[Serializable]
public class WidgetPlatforms
{
	public bool facebook = true;
	public bool standalone = true;
	
	public bool ShouldAppearInCurrentPlatform() {
			switch (Platform.instance.target) {
			case Platform.Target.Facebook:
					return facebook;
				
			case Platform.Target.Standalone:
					return standalone;
					
			default:
					return true;
			}
	}
}
