/*
 * Holds a boolean visibility state whose setter runs OnOpen or OnClose only when the value
 * actually changes.
 */
using UnityEngine;

public class GUIStatePopup : BaseBehaviour {

    bool currentState = false;

    public bool State
    {
        get { return currentState; }
        set
        {
            if (value != currentState)
            {
                // The hook runs before currentState is stored, so State still returns the old
                // value inside it.
                if (value)
                    OnOpen();
                else
                    OnClose();

                currentState = value;
            }
        }
    }

    protected virtual void OnOpen() { }

    protected virtual void OnClose() { }
}
