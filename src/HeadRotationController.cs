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
	
	int test;
	
	void Update () {
		if (gameObject.GetPhotonView().isMine && head) {
			// Yaw steps timeToRotate degrees per frame toward 0 when aiming right or 180 when
			// aiming left, e.g. a full turn takes 180 frames at 1.
			if (aim.mousePosition.x > transform.position.x) {
				if (test>0)
				test-=timeToRotate;
				
				test = Mathf.Clamp(test, 0, 180);
				orientation = 1;
				timer += Time.deltaTime * timeToRotate;
				head.transform.rotation = Quaternion.Euler(new Vector3(0, test, 0));
				
			} else {
				if (test<180)
				test+=timeToRotate;

				test = Mathf.Clamp(test, 0, 180);
				orientation = -1;
				timer += Time.deltaTime * timeToRotate;
				head.transform.rotation = Quaternion.Euler(new Vector3(0, test, 0));
			}
		}	
	}
}
