/*
 * Holds a persistent static reference to itself and stamps the version and tag on every
 * GA_Settings asset whenever inspector values change.
 */
using UnityEngine;

public class GameVersion : BaseBehaviour {
	public string version = string.Empty;
	public string tag = string.Empty;
	
	public static GameVersion instance = null;
	
	void Awake () {
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
	void OnValidate () {
		UpdateBuildVersion();
	}
	
	public void UpdateBuildVersion () {
		GA_Settings[] objects = Resources.FindObjectsOfTypeAll(typeof(GA_Settings)) as GA_Settings[];
		foreach (GA_Settings o in objects) {
			// For example, version "1.2" and tag "beta" give "[1.2] beta (" followed by the
			// current short local date and ")".
			o.Build = string.Format ("[{0}] {1} ({2})", version, tag, System.DateTime.Now.ToShortDateString());
		}
	}
}
