/*
 * Destroys the networked object on click, either with PhotonNetwork.Destroy or, when DestroyByRpc
 * is set, through a buffered RPC to all clients.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class OnClickDestroy : Photon.MonoBehaviour
{
    public bool DestroyByRpc;

    void OnClick()
    {
        if (!this.DestroyByRpc)
        {
            PhotonNetwork.Destroy(this.gameObject);
        }
        else
        {
            photonView.RPC("DestroyRpc", PhotonTargets.AllBuffered);
        }
    }

    [RPC]
    public void DestroyRpc()
    {
        Destroy(this.gameObject);

        // The view ID is released after the object is destroyed, so it can be allocated again.
        PhotonNetwork.UnAllocateViewID(photonView.viewID);
    }
}
