/*
 * A pop-up label with an optional sprite that follows a target on screen and replays a position
 * tween on each setup. Start adds the follower and deactivates the object, and OnTweenFinished
 * hides it again.
 */
using UnityEngine;

public class Toast : BaseBehaviour
{
    public UISprite toastSprite;
    public UILabel toastLabel;
    public TweenPosition tweenPosition;

    protected UIFollowTarget follow;

    // Use this for initialization
    public virtual void Start()
    {
        follow = gameObject.AddComponent<UIFollowTarget>();
        follow.target = transform.parent;

        gameObject.SetActive(false);
    }

    public void setup(string label, string sprite, Transform target)
    {
        follow.target = target;

        toastLabel.text = label;

        // An empty sprite name hides the sprite and shows the label alone.
        if(sprite != string.Empty)
        {
            toastSprite.enabled = true;
            toastSprite.spriteName = sprite;
        }
        else
        {
            toastSprite.enabled = false;
        }
            
        gameObject.SetActive(true);

        // Rewinding first replays the slide from its start, even if an earlier toast is still
        // moving.
        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();
    }

    public void OnTweenFinished()
    {
        gameObject.SetActive(false);
    }

}
