/*
 * The owner sends the bullet's rotation; other clients ease toward the last rotation received,
 * closing 10% of the gap each frame.
 */
using UnityEngine;

public class BulletVelocity : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, 0.1f);
	}
	
	private Quaternion correctPlayerRot;
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			// Setting the target to the current rotation on the sender makes the Lerp in Update
			// leave the owner's rotation unchanged.
			correctPlayerRot = transform.rotation;
			stream.SendNext(transform.rotation);
		} else {								        
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
		}
	}
}
