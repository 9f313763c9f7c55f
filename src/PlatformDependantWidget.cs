/*
 * Destroys its game object on Start unless the flag for the current platform target is set.
 */
using UnityEngine;

public class PlatformDependantWidget : BaseBehaviour {

    public bool facebook;
    public bool standalone;

	void Start () {
        if (!ShouldAppearInCurrentPlatform())
        {
            Destroy(gameObject);
        }
	}

    public bool ShouldAppearInCurrentPlatform()
    {
        switch (Singleton<Platform>.instance.target)
        {
            case Platform.Target.Facebook: return facebook;
            case Platform.Target.Standalone: return standalone;
            // Targets other than Facebook and Standalone always keep the widget.
            default: return true;
        }
    }
}
