/*
 * Builds a ray burst in Awake by spreading awesomeEffectCount sprite copies evenly around a
 * circle. It then sets the rotation tween to turn by exactly one gap between rays.
 */
using UnityEngine;

public class ShareWinAwesomeEffect : BaseBehaviour
{
    public GameObject awesomeEffectSpritePrefab;

    public GameObject container;

    public TweenRotation tweenRotation;
    public bool playForward;

    public int awesomeEffectCount = 16;

    void Awake()
    {
        for (int i = 0; i < awesomeEffectCount; i++)
        {
            // InverseLerp gives i / count: with 16 sprites, sprite 4 sits at 0.25 * 360 = 90
            // degrees.
            float rotation = Mathf.InverseLerp(0, awesomeEffectCount, i) * 360;
            GameObject sprite = NGUITools.AddChild(container, awesomeEffectSpritePrefab);
            sprite.transform.rotation = Quaternion.Euler(0, 0, rotation);
        }

        // With 16 sprites the gap is 360 / 16 = 22.5 degrees, and after turning one gap the burst
        // looks as it did at the start; playForward decides whether this angle is the tween's end
        // or its start.
        Vector3 finalRotation = new Vector3(0, 0, 360f / awesomeEffectCount);

        if (playForward)
        {
            tweenRotation.to = finalRotation;
        }
        else
        {
            tweenRotation.from = finalRotation;
        }
    }
}
