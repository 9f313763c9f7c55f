/*
 * Slides a notification banner in when InGameNotification fires. The banner is colored by whether
 * the notification is an error, and it slides back out after timeToRead seconds.
 */
using UnityEngine;

public class InGameNotificationGUI : GUIWidget {
    public UISprite background;
    public UILabel notificationText;
    public TweenPosition tweenPosition;

    public Color messageBackgroundColor;
    public Color errorBackgroundColor;

    public float timeToRead = 3;

    void Start()
    {
        tweenPosition.ResetToBeginning();
        InGameNotification.instance.onFiredNotification += TriggerNotification;
    }

    void TriggerNotification(Notification n)
    {
        notificationText.text = n.message;
        background.color = n.error ? errorBackgroundColor : messageBackgroundColor;
        ShowNotification();
        // Hiding is scheduled by method name through Invoke, so HideNotification must keep this
        // exact name.
        Invoke("HideNotification", timeToRead);
    }

    void HideNotification()
    {
        tweenPosition.PlayReverse();
    }

    void ShowNotification()
    {
        tweenPosition.PlayForward();
    }
}
