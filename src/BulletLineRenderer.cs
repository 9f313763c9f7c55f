/*
 * Every frame draws a short line from the bullet backward along its flight direction.
 */
using UnityEngine;

public class BulletLineRenderer : BaseBehaviour {
	
	public LineRenderer lr;
	public float lenght = 0.5f;
			
	void Update () {
		lr.SetPosition(0, transform.position);
		lr.SetPosition(1, transform.position - rigidbody.velocity.normalized * lenght);
	}
}
