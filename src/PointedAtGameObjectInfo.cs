/*
 * Shows a label next to the mouse with the PhotonView details of the object under the pointer,
 * when that object has a view.
 */
using UnityEngine;

[RequireComponent(typeof(InputToEvent))]
public class PointedAtGameObjectInfo : MonoBehaviour
{
    void OnGUI()
    {
        if (InputToEvent.goPointedAt != null)
        {
            PhotonView view = InputToEvent.goPointedAt.GetPhotonView();
            if (view != null)
            {
                // Mouse y counts from the bottom and GUI y from the top, so the height is
                // subtracted. The last field reads scene, mine, or the owner id.
                GUI.Label(new Rect(Input.mousePosition.x + 5, Screen.height - Input.mousePosition.y - 15, 300, 30), string.Format("ViewID {0} InstID {1} Lvl {2} {3}", view.viewID, view.instantiationId, view.prefix, view.isSceneView ? "scene" : (view.isMine ? "mine" : "owner: " + view.ownerId)));
            }
        }
    }
}
