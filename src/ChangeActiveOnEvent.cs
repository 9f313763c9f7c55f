/*
 * Component whose Enable and Disable methods switch its own GameObject on or off.
 */
using UnityEngine;

public class ChangeActiveOnEvent : BaseBehaviour
{
    void Enable()
    {
        gameObject.SetActive(true);
    }
    void Disable()
    {
        gameObject.SetActive(false);
    }
}
