/*
 * Syncs which way a player faces. The owner sends a single bool, and other clients snap the
 * player's local yaw to 0 or 180 degrees.
 */
using UnityEngine;

public class PlayerFacingSync : BaseBehaviour {

    private bool facing = true;

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo netInfo) {

        if (photonView) {

            if (stream.isWriting) {
                // A yaw of up to 90 degrees counts as facing; 180 or 270 sends false.
                facing = transform.localRotation.eulerAngles.y <= 90;
                stream.Serialize(ref facing);
            } else {
                facing = false;
                stream.Serialize(ref facing);
                // Receivers keep only the two yaws, so a sent yaw of 45 shows as 0.
                transform.localRotation = Quaternion.Euler(0, facing ? 0 : 180, 0);
            }
        }
    }
}
