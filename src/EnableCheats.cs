/*
 * Sets the shared useCheats flag while this component is enabled and clears it when disabled.
 */
using UnityEngine;

public class EnableCheats : BaseBehaviour {
	public static bool useCheats = false;
	
	void Start () {
		useCheats = true;
	}
	
	void OnEnable () {
		useCheats = true;
	}
	
	void OnDisable () {
		useCheats = false;
	}
}
