/*
 * Sends a networked object's rotation and position, each behind its own flag, and eases remote
 * copies toward the last received values. The owner writes one value per enabled flag in a fixed
 * order, and other clients read them back in that same order. The flags must therefore match on
 * every copy.
 */
using UnityEngine;

public class SmoothPositionAndRotation : BaseBehaviour
{
    public float speed = 5f;

    public bool SyncRotation = false;
    public bool SyncRotationEuler = false;
    public bool SyncPosition = false;
    public bool SyncLocalPosition = false;
    public bool SyncRotationByAngle = false;

    private Quaternion correctPlayerRot = Quaternion.identity;
    private Vector3 correctPlayerEuler = Vector3.zero;
    private Vector3 correctPlayerPos = Vector3.zero;
    private Vector3 correctPlayerLocalPos = Vector3.zero;

    /// <summary>
    /// Each frame closes a fraction of the remaining gap. With speed 5 at 60 fps, t is about 0.083,
    /// so roughly 8% per frame.
    /// </summary>
    void Update()
    {
        if (!photonView.isMine)
        {
            if (SyncRotation)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, correctPlayerRot, Time.deltaTime * speed);
            }
            if (SyncRotationEuler)
            {
                transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(correctPlayerEuler), Time.deltaTime * speed);
            }
            if (SyncRotationByAngle)
            {
                // Only the Z angle arrives, because CompressQuaternion keeps just that.
                transform.localRotation = Quaternion.Slerp(transform.localRotation, correctPlayerRot, Time.deltaTime * speed);
            }
            if (SyncPosition)
            {
                transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * speed);
            }
            if (SyncLocalPosition)
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, correctPlayerLocalPos, Time.deltaTime * speed);
            }
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            if (SyncRotation)
            {
                stream.SendNext(Compressor.CompressQuaternion(transform.rotation));
            }
            if (SyncRotationEuler)
            {
                // The Euler angles pass as a Vector2, so only X and Y are sent. They lie in
                // 0..360, inside CompressVelocity's ±500 range, with 0.02-degree steps.
                stream.SendNext(Compressor.CompressVelocity(transform.localRotation.eulerAngles));
            }
            if (SyncRotationByAngle)
            {
                stream.SendNext(Compressor.CompressQuaternion(transform.localRotation));
            }
            if (SyncPosition)
            {
                stream.SendNext(Compressor.CompressPosition(transform.position));
            }
            if (SyncLocalPosition)
            {
                // Local position is sent uncompressed as a full Vector3.
                stream.SendNext(transform.localPosition);
            }
        }
        else
        {
            // Reads follow the write order above, and each cast matches the type written: float
            // for angles, int for packed vectors.
            if (SyncRotation)
            {
                correctPlayerRot = Compressor.DecompressQuaternion((float)stream.ReceiveNext());
            }
            if (SyncRotationEuler)
            {
                // The Z of correctPlayerEuler becomes 0 here.
                correctPlayerEuler = Compressor.DecompressVelocity((int)stream.ReceiveNext());
            }
            if (SyncRotationByAngle)
            {
                correctPlayerRot = Compressor.DecompressQuaternion((float)stream.ReceiveNext());
            }
            if (SyncPosition)
            {
                correctPlayerPos = Compressor.DecompressPosition((int)stream.ReceiveNext());
            }
            if (SyncLocalPosition)
            {
                correctPlayerLocalPos = (Vector3)stream.ReceiveNext();
            }
        }
    }
}
