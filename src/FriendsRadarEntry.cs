/*
 * Places a friend marker at the edge of the screen in the direction of its Trackable and rotates
 * its arrow toward it. FriendsRadarGUI sets the target every frame. While the target is null or
 * not on the radar nothing is updated, so the last started alpha tween runs out.
 */
using UnityEngine;
using System.Linq;

public class FriendsRadarEntry : BaseBehaviour {

    public Transform arrowContainer;
    public TweenAlpha tweenAlpha;

    public Vector3 offset;

    private Trackable target;
    private Radar radar;

    void Start()
    {
        radar = GameObjectExtensions.GetComponentSafe<Radar>(ServerManager.instance.Player);
    }

    public void Setup(Trackable t) {
        target = t;
    }

    // Update is called once per frame
    void Update() {
        if (target != null && target.AppearsOnRadar()) {
            UpdateFriendArrow();

            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }
    }
    
    // This function updates each friend radar node, it displays whether he's on-screen or off-screen.
    void UpdateFriendArrow() {
        arrowContainer.transform.rotation = Quaternion.FromToRotation(Vector3.up, target.Direction());

        // Get native scale for UIRoot, just take the first one, they're all the same value
        float scale = UIRoot.list.First().pixelSizeAdjustment;

        // Screen size in UI units. For example, 1920 by 1080 with a pixelSizeAdjustment of 1 and
        // an offset of (40, 40, 0) gives a box of 1880 by 1040 centered on the origin, which keeps
        // the marker inset from the border.
        Vector3 dimensions = new Vector3(Screen.width, Screen.height, 1);
        dimensions *= scale;

        dimensions -= offset;

        Bounds bounds = new Bounds(Vector3.zero, dimensions);

        Ray posRay = new Ray(Vector3.zero, target.Direction());
        float distance = 0.0f;

        bounds.IntersectRay(posRay, out distance);

        // The marker position is the point where a ray from the center along the target direction
        // meets that box, negated.
        transform.localPosition = -posRay.GetPoint(distance);
    }
}
