/*
 * Queues in-game notifications and releases at most one every two seconds. Local notifications go
 * straight to onFiredNotification subscribers. Networked ones are sent by RPC to their targets,
 * and each target rebuilds a local copy and fires it. The fireNext flag controls the pacing: it is
 * cleared on each release and set again by a delayed Invoke.
 */
using System.Collections.Generic;
using UnityEngine;

public class Notification
{
    public string message;
    public bool error;
    public PhotonTargets targets;
    /// <summary>
    /// True only when the constructor that takes targets is used. It decides whether Update sends
    /// an RPC or fires locally.
    /// </summary>
    public bool networked;

    public Notification(string text, bool isError)
    {
        message = text;
        error = isError;
        // These targets are ignored, because networked is false.
        targets = PhotonTargets.All;
        networked = false;
    }
    public Notification(string text, bool isError, PhotonTargets targets)
    {
        message = text;
        error = isError;
        this.targets = targets;
        networked = true;
    }
}

public class InGameNotification : BaseBehaviour
{
    public delegate void NotificationDelegate(Notification n);
    public NotificationDelegate onFiredNotification;

    private Queue<Notification> notifications = new Queue<Notification>();
    private bool fireNext = true;

    public static InGameNotification instance = null;

    void Awake()
    {
        instance = this;
    }

    public void NotifyMessage(string text)
    {
        notifications.Enqueue(new Notification(text, false));
    }

    public void NotifyMessage(PhotonTargets targets, string text)
    {
        notifications.Enqueue(new Notification(text, false, targets));
    }

    public void NotifyError(string text)
    {
        notifications.Enqueue(new Notification(text, true));
    }

    void Update()
    {
        if (notifications.Count > 0 && fireNext)
        {
            Notification n = notifications.Dequeue();
            if (n.networked)
            {
                // The RPC carries only the message and the error flag, so receivers don't see the
                // targets.
                photonView.RPC("FireRemoteNotification", n.targets, n.message, n.error);
            }
            else
            {
                FireNotification(n);
            }
            fireNext = false;
            // The flag is set again after 2 seconds, so a burst of five notifications releases at
            // 0, 2, 4, 6 and 8 seconds.
            Invoke("EnableNextNotification", 2);
        }
    }

    void FireNotification(Notification notification)
    {
        if (onFiredNotification != null)
            onFiredNotification(notification);

    }

    [RPC]
    void FireRemoteNotification(string message, bool isError)
    {
        // The rebuilt copy is local, so a receiver never sends it on again.
        FireNotification(new Notification(message, isError));
    }

    void EnableNextNotification()
    {
        fireNext = true;
    }
}
