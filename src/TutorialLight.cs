/*
 * Keeps the attached light off from Start until Enable is called, either directly or by
 * DelayedEnable after delayTime seconds.
 */
using UnityEngine;

public class TutorialLight : BaseBehaviour 
{
    public float delayTime = 0f;

    private void Start()
    {
        this.Disable();
    }

    public void Enable()
    {
        this.gameObject.light.enabled = true;
    }

    public void DelayedEnable()
    {
        // Invoke finds Enable by name, so the name must not change.
        this.Invoke("Enable", this.delayTime);
    }

    public void Disable()
    {
        this.gameObject.light.enabled = false;
    }
}
