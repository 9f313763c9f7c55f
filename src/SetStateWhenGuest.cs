/*
 * Shows or hides its game object by account type and checks again whenever UserManager reports a
 * user update. Subclasses can react through the three hooks.
 */
using UnityEngine;

public class SetStateWhenGuest : BaseBehaviour {

    public bool stateWhenGuest;
    public bool stateWhenNotVerified;
    public bool stateWhenFull;

	// Use this for initialization
	void Start () {
        Singleton<UserManager>.instance.onUserUpdate += OnUserUpdate;
	    // Also runs once now, so the state is set before any update event arrives.
	    OnUserUpdate();
	}

    void OnDestroy()
    {
        Singleton<UserManager>.instance.onUserUpdate -= OnUserUpdate;
    }

    /// <summary>
    /// Guest takes priority over an unverified email, and a null user falls through to the
    /// full-account branch. Hiding the object keeps the subscription, so a later update can show it
    /// again.
    /// </summary>
    private void OnUserUpdate()
    {
        if (Singleton<UserManager>.instance.user != null && Singleton<UserManager>.instance.user.is_guest)
        {
            gameObject.SetActive(stateWhenGuest);
            IsGuest();
        }
        else if (Singleton<UserManager>.instance.user != null && !Singleton<UserManager>.instance.user.verified_email)
        {
            gameObject.SetActive(stateWhenNotVerified);
            IsNotVerified();
        }
        else
        {
            gameObject.SetActive(stateWhenFull);
            IsFullAccount();
        }
    }
    protected virtual void IsGuest() { }
    protected virtual void IsNotVerified() { }
    protected virtual void IsFullAccount() { }
}
