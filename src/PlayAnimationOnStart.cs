using UnityEngine;

public class PlayAnimationOnStart : BaseBehaviour {

    public string animationName;

	// Use this for initialization
	void Start () {
        // Uses the legacy Animation component; it must be on the same object.
        animation.Play(animationName);
	}
}
