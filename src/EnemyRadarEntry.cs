/*
 * One arrow on the enemy radar that points at its Trackable, shrinks and recolors with distance,
 * and fades unless refreshed. EnemyRadarGUI assigns or clears the target every frame through
 * Setup.
 */
using UnityEngine;

public class EnemyRadarEntry : BaseBehaviour {

    public UISprite radarSprite;
    public TweenAlpha tweenAlpha;
    public Gradient radarGradient;

    private Trackable target;
    private Radar radar;

    void Start()
    {
        // The local player's radar supplies the distance range used for scale and color.
        radar = GameObjectExtensions.GetComponentSafe<Radar>(ServerManager.instance.Player);
    }

    public void Setup(Trackable t) {
        target = t;
    }
    
    // Update is called once per frame
    void Update () {
        if (target != null) {
            radarSprite.enabled = true;
            UpdateRadarArrow();

            // Restarting the tween on every frame the target appears keeps it at the tween's
            // start; the fade only progresses once the target stops appearing.
            if (target.AppearsOnRadar()) {
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();
            }
        }
        else {
            radarSprite.enabled = false;
        }
    }

    private void UpdateRadarArrow() {
        var rotation = Quaternion.FromToRotation(Vector3.up, target.Direction());
        transform.rotation = rotation;

        // Linear evaluates better than the animation curve, evaluating the animation curve can be applied outside the radar though.
        // Color evaluate remains the same,
        // Alpha for the mesh also remains the same.
        float t = Mathf.InverseLerp(radar.minRadius, radar.maxRadius, target.Distance());

        // The size shrinks linearly to half at the maximum radius
        float scale = 1.0f - t * 0.5f;
		
        // Example: with minRadius 10 and maxRadius 50, an enemy at distance 30 gives t 0.5 and
        // scale 0.75; at or beyond 50, t clamps to 1 and the scale is 0.5.
        radarSprite.transform.localScale = new Vector3(scale, scale, scale);

        var color = radarGradient.Evaluate(t);
        // Only the gradient's RGB is used; alpha keeps the sprite's current value, so any fade
        // applied to it is preserved.
        color.a = radarSprite.color.a;
        radarSprite.color = color;
    }
}
