/*
 * Moves the object on the XZ plane with the W, A, S and D keys, but only on the client that owns
 * its PhotonView.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class MoveByKeys : Photon.MonoBehaviour
{
    public float speed = 10.0f;

    void Update()
    {
        // Each held key adds its own step, so opposite keys cancel. At speed 10 and 60 frames per
        // second, each frame moves about 0.17 units.
        if (Input.GetKey(KeyCode.A))
        {
            this.transform.position += Vector3.left * (this.speed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.D))
        {
            this.transform.position += Vector3.right * (this.speed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.W))
        {
            this.transform.position += Vector3.forward * (this.speed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.S))
        {
            this.transform.position += Vector3.back * (this.speed * Time.deltaTime);
        }
    }

    void Start()
    {
        // Disabling the component on non-owners stops Update there, so only the owner reacts to
        // keys.
        this.enabled = photonView.isMine;
    }
}
