/*
 * Base MonoBehaviour for the game's components. It adds shortcuts to related GameObjects and the
 * Photon view, component lookups that log when nothing is found, layer masks, a browser alert and
 * a raycast wall check.
 */
using UnityEngine;

public class BaseBehaviour : MonoBehaviour
{
    public delegate void SimpleMessageDelegate();
    public delegate void SimpleGameObjectDelegate(GameObject obj);

    public GameObject parentGameObject
    {
        get
        {
            // Throws NullReferenceException when this object has no parent, so use it only on
            // child objects.
            return transform.parent.gameObject;
        }
    }

    public GameObject rootGameObject
    {
        get
        {
            return transform.root.gameObject;
        }
    }

    public PhotonView photonView
    {
        get
        {
            return gameObject.GetPhotonView();
        }
    }

    public T GetComponentSafe<T>() where T : Component
    {
        return gameObject.GetComponentSafe<T>();
    }
    public T GetComponentInChildrenSafe<T>(bool includeInactive = false) where T : Component
    {
        return gameObject.GetComponentInChildrenSafe<T>(includeInactive);
    }

    public static int GetLayerMask(string layerName)
    {
        // Turns the layer index into a single-bit mask; layer 8, for example, gives 1 << 8 = 256.
        return 1 << LayerMask.NameToLayer(layerName);
    }

    public static void Alert(object message)
    {
        object o = message != null ? message.ToString() : "null";
        // Outside the web player the message is converted to text but nothing is shown.
        if (Application.isWebPlayer)
        {
            Application.ExternalCall("alert", o);
        }
    }

    public bool IsBehindAWall(Transform t1, Transform t2)
    {
        var dir = t2.position - t1.position;
        RaycastHit hit;
        float dist = Vector3.Distance(t1.position, t2.position);
        // The ray starts at t1 and stops at t2's distance, so only Environment colliders between
        // the two count and anything beyond t2 is ignored.
        if (Physics.Raycast(t1.position, dir, out hit, dist, 1 << LayerMask.NameToLayer("Environment")))
        {
            // wall is hitted
            return true;
        }
        return false;
    }
}
