/*
 * Holds a user notification with a category and an optional numeric parameter, plus static fetch
 * and delete actions.
 */
using UnityEngine;

using JsonFx.Json;

public class NotificationModel : Model
{
    public static ModelAction GetUserNotifications = new ModelAction("user_id");
    public static ModelAction DeleteNotification = new ModelAction("notification_id");
    
    public int user_id;
    public string category;
    /// <summary>
    /// Nullable, so a notification without a parameter keeps null instead of 0.
    /// </summary>
    public int? parameter;
}
