/*
 * Sets the local position to offset in Update, LateUpdate and FixedUpdate.
 */
using UnityEngine;

public class bugFixMecanimBugado : BaseBehaviour {

	public Vector3 offset = new Vector3 (0, -2f, 0);

	void LateUpdate () {
				transform.localPosition = offset;
	}

	void Update () {

				transform.localPosition = offset;
		}

	void FixedUpdate () {
				transform.localPosition = offset;
		}
}
