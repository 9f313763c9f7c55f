/*
 * On the owning client, turns the head about the vertical axis toward the side of the aim point.
 * Yaw moves by timeToRotate degrees per frame and stays between 0, used when the aim point is to
 * the right, and 180.
 */
using UnityEngine;

public class HeadRotationController : BaseBehaviour {

	public GameObject head;
	
	public int orientation;
	float timer;
	public int timeToRotate = 1;
	
	Aim aim;

	void Start () {
		aim = GetComponentSafe<Aim>();
	}
	
	int yaw;
	
	void Update () {
		if (gameObject.GetPhotonView().isMine && head) {
			// With timeToRotate 1, a full turn from 180 to 0 takes 180 frames.
			if (aim.mousePosition.x > transform.position.x) {
				if (yaw>0)
				yaw-=timeToRotate;
				
				yaw = Mathf.Clamp(yaw, 0, 180);
				orientation = 1;
				timer += Time.deltaTime * timeToRotate;
				head.transform.rotation = Quaternion.Euler(new Vector3(0, yaw, 0));
				
			} else {
				if (yaw<180)
				yaw+=timeToRotate;

				yaw = Mathf.Clamp(yaw, 0, 180);
				orientation = -1;
				timer += Time.deltaTime * timeToRotate;
				head.transform.rotation = Quaternion.Euler(new Vector3(0, yaw, 0));
			}
		}	
	}
}
