/*
 * Scrolls its UIScrollView every frame until CenterOnPowerUp stops it. That method then sends
 * OnClick to the child at "Wrap/" plus the given name, if such a child exists.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
public class MarioKartPowerUPEffect : BaseBehaviour {

    UIScrollView scroll;
    public float scrollSpeed = 2;

	void Start () 
    {
        scroll = this.GetComponentSafe<UIScrollView>();
	}
	
	void Update () 
    {
        scroll.Scroll(scrollSpeed * Time.deltaTime);
	}

    public void CenterOnPowerUp(string powerUpName)
    {
        Transform powerUp = transform.Find("Wrap/" + powerUpName);
        // Disabling stops Update's scrolling even when no child matches; PowerUPHUD re-enables it
        // while randomizing.
        this.enabled = false;
        if (powerUp != null)
        {
            powerUp.SendMessage("OnClick");
        }
    }
}
