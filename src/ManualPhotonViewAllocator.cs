/*
 * Holds two components. The first keeps its object alive across scene loads. The second reserves a
 * Photon view ID locally and sends it in a buffered RPC. Every client, including late joiners,
 * then creates the prefab and gives it that shared ID.
 */
using UnityEngine;

public class TestDontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}

[RequireComponent(typeof(PhotonView))]
public class ManualPhotonViewAllocator : MonoBehaviour
{
    public GameObject Prefab;

    public void AllocateManualPhotonView()
    {
        PhotonView photonView = gameObject.GetPhotonView();
        if (photonView == null)
        {
            Debug.LogError("Can't do manual instantiation without PhotonView component.");
            return;
        }

        int manualId = PhotonNetwork.AllocateViewID();
        // AllBuffered runs the RPC on the sender too and replays it to clients who join later.
        photonView.RPC("InstantiateRpc", PhotonTargets.AllBuffered, new object[] { manualId });
    }

    [RPC]
    public void InstantiateRpc(int viewID)
    {
        // The spawn point is five units above the current input hit position.
        GameObject cube = Instantiate(Prefab, InputToEvent.inputHitPos + new Vector3(0, 5, 0), Quaternion.identity) as GameObject;
        cube.GetPhotonView().viewID = viewID;

        OnClickDestroy ocd = cube.GetComponent<OnClickDestroy>();
        // The spawned object is marked so that OnClickDestroy removes it through an RPC.
        ocd.DestroyByRpc = true;
    }

}
