/*	
	Aim.cs
	
	Uses the current user's mouse position to derive its direction and aim
*/

using UnityEngine;

public class Aim : BaseBehaviour {
	
	// Where the bullets will spawn from
	public Transform startPosition;
	public bool lockMouse = false;
	
	// The direction will be a vector between the current mouse position and the center of the player	
	public Vector3 direction = Vector3.right;
	public Vector3 mousePosition = Vector3.right;

	/// <summary>
	/// Aims at the point where the mouse ray crosses the z = 0 plane.
	/// </summary>
	private void FixedUpdate () {
		if (!lockMouse) {
			Ray mRay = Camera.main.ScreenPointToRay(Input.mousePosition);
	        
			// Solves origin.z + t * direction.z = 0; a camera looking parallel to that plane gives
			// infinite distance.
			float rayDistance = -mRay.origin.z / mRay.direction.z;
	        
			mousePosition = mRay.origin + (mRay.direction*rayDistance);
			direction 	= (mousePosition - transform.position).normalized;
		}
	}
	
	private void Update() {
		if (EnableCheats.useCheats == false) {
			return;
		}

		// Shift+L freezes aim, only with cheats on.
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.L)) {
			lockMouse = !lockMouse;
		}
	}
}
