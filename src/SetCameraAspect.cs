/*
 * Sets the attached camera's aspect ratio to desiredAspect once, at start.
 */
using UnityEngine;

public class SetCameraAspect : BaseBehaviour {
	public float desiredAspect;
	void Start () {
		camera.aspect = desiredAspect;
	}
}
