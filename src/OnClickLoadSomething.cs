/*
 * On click, either loads a scene or opens a web address, depending on the selected resource type.
 */
using UnityEngine;

public class OnClickLoadSomething : MonoBehaviour
{

    /// <summary>
    /// Scene passes ResourceToLoad to LoadLevel, and Web passes it to OpenURL.
    /// </summary>
    public enum ResourceTypeOption : byte { Scene, Web }

    public ResourceTypeOption ResourceTypeToLoad;
    public string ResourceToLoad;

    public void OnClick()
    {
        switch (this.ResourceTypeToLoad)
        {
            case ResourceTypeOption.Scene:
                Application.LoadLevel(this.ResourceToLoad);
                break;
            case ResourceTypeOption.Web:
                Application.OpenURL(this.ResourceToLoad);
                break;
        }
    }

}
