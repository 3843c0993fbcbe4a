/*
 * Abstract base for a platform notification backend: four operations that the manager calls and
 * three callback delegates. The delegates start as empty lambdas, so raising them with no
 * subscribers needs no null check.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class NotificationPlugin {
    public delegate void OnNotificationRecieved(Dictionary<string, string> notificationData);

    public MonoBehaviour coroutineContext;
    public NotificationManager.PushNotificationsRegistered onPushNotificationsRegistered = () => { };
    public NotificationManager.PushNotificationsRegisterationFailed onPushNotificationsRegisterationFailed = (a) => { };
    public OnNotificationRecieved onNotificationRecieved = (a) => { };

    public abstract void Init();
    public abstract void RegisterForPushNotifications();
    public abstract void UnregisterForPushNotifications();
    public abstract void ScheduleLocalNotification(LocalNotification notification, long time);
}
