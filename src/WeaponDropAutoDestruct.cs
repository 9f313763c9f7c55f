/*
 * Once destroyTime seconds pass, the owner destroys the dropped weapon over the network, while
 * other clients send DisableObject to hide their copy.
 */
using UnityEngine;

public class WeaponDropAutoDestruct : BaseBehaviour {
	public float destroyTime = 10;
	private float time = 0;
	
	void Update () {
		time += Time.deltaTime;
		if (time > destroyTime) {
			if (photonView.isMine) {
				PhotonNetwork.Destroy(gameObject);
			}
			else {
				gameObject.SendMessage("DisableObject");
			}
		}
	}
}
