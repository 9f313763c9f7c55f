/*
 * Switches a button between a normal and a highlighted look, with a particle effect, whenever the
 * notification window reports an update. Awake records the button's starting sprite and colour as
 * the look to return to when there are no notifications.
 */
using UnityEngine;

public class NotificationWarning : BaseBehaviour
{
    public ParticleSystem particle;
	public string hasNotificationSpriteName;
	private string noNotificationSpriteName;
	public SetWidgetColorBasedOnButtonState warningSprite;	
	public Color hasNotificationSpriteColor;
	private Color noNotificationSpriteColor;

	private UIButton button;

    private void Awake()
    {
		button=this.GetComponentSafe<UIButton>();
		// The look set in the editor is captured before anything changes it, so it can be restored
		// later.
		noNotificationSpriteName=button.normalSprite;
		noNotificationSpriteColor=warningSprite.normalStyle.color;
        // Awake uses the notification window's instance, so that window must be in the scene.
        LobbyNotificationWindow.instance.onNotificationsUpdate+=OnNotificationsUpdate;
		particle.gameObject.SetActive(false);
    }
    
    private void OnNotificationsUpdate()
    {
		// More than 1 child means at least one notification widget besides the empty-message
		// child.
		if(LobbyNotificationWindow.instance.NotificationCount>1)
		{
			particle.gameObject.SetActive(true);
			particle.Simulate(0);
	        particle.Play();
			button.normalSprite=hasNotificationSpriteName;
			warningSprite.normalStyle.color=hasNotificationSpriteColor;
		}
		else
		{
			particle.gameObject.SetActive(false);
			button.normalSprite=noNotificationSpriteName;
			warningSprite.normalStyle.color=noNotificationSpriteColor;
		}
		// Applies the changed colour to the sprite; setting normalStyle alone does not.
		warningSprite.UpdateStyle();
    }
}
