/*
 * Loads the UserCheckpoint scene once it can be streamed, after logging a page-side value through
 * the web page's JavaScript.
 */
using UnityEngine;

public class Bootstrap : BaseBehaviour {
	
	void Start () {
		Application.ExternalEval("console.log(UnityObject2.instances.length);");
	}
	
	void Update () {
		if (Application.CanStreamedLevelBeLoaded ("UserCheckpoint")) {
			Application.LoadLevel ("UserCheckpoint");
		}
	}
}
