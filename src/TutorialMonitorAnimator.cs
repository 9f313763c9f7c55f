/*
 * Starts the child Animation's object at zero scale, then plays the TutorialMonitor clip forward
 * to turn the monitor on or backward to turn it off.
 */
using UnityEngine;

public class TutorialMonitorAnimator : MonoBehaviour {

	private Animation animation;

	// Use this for initialization
	void Start () {
		animation = GetComponentInChildren<Animation>();
		animation.transform.localScale = Vector3.zero;
	}

	public void MonitorOn(){
		animation["TutorialMonitor"].speed = 1.0f;
		animation.Play();
	}


	public void MonitorOff(){
		animation["TutorialMonitor"].speed = -1.0f;
		// Reverse play has to start at the clip's end.
		animation["TutorialMonitor"].normalizedTime = 1.0f;
		animation.Play("TutorialMonitor");
	}
}
