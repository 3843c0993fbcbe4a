/*
 * Unity component in front of a NotificationPlugin. It makes itself the static Main instance,
 * forwards init, push registration and local scheduling calls to the plugin, and relays the
 * plugin's registration callbacks to its own public delegates. Init has to run before the other
 * calls so the plugin gets its coroutine host. The delegates start as empty lambdas, so invoking
 * them needs no null check.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationManager : MonoBehaviour {
    public static NotificationManager Main;
    private NotificationPlugin mPlugin;
    public delegate void PushNotificationsRegistered();
    public delegate void PushNotificationsRegisterationFailed(string errorMessage);
    public PushNotificationsRegistered onPushNotificationsRegistered = () => { };
    public PushNotificationsRegisterationFailed onPushNotificationsRegisterationFailed = (a) => { };

    private void Awake() {
        // A later instance's Awake replaces Main.
        Main = this;
        // Kept across scene loads, so Main remains usable.
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable() {
        // Handlers are added on enable and removed on disable in matching pairs, so toggling the
        // component does not stack duplicate subscriptions.
        mPlugin.onPushNotificationsRegistered += OnPushNotificationsRegistered;
        mPlugin.onPushNotificationsRegisterationFailed += OnPushNotificationsRegistrationFailed;
        mPlugin.onNotificationRecieved += OnNotificationRecieved;
    }

    private void OnDisable() {
        mPlugin.onPushNotificationsRegistered -= OnPushNotificationsRegistered;
        mPlugin.onPushNotificationsRegisterationFailed -= OnPushNotificationsRegistrationFailed;
        mPlugin.onNotificationRecieved -= OnNotificationRecieved;
    }

    public void Init() {
        mPlugin.coroutineContext = this;
        mPlugin.Init();
    }

    public void RegisterForPushNotifications() {
        mPlugin.RegisterForPushNotifications();
    }

    public void UnregisterForPushNotifications() {
        mPlugin.UnregisterForPushNotifications();
    }

    public void ScheduleLocalNotification(LocalNotification notification, long time) {
        mPlugin.ScheduleLocalNotification(notification, time);
    }

    public void OnNotificationRecieved(Dictionary<string, string> notificationData) {

    }

    private void OnPushNotificationsRegistered() {
        onPushNotificationsRegistered();
    }

    private void OnPushNotificationsRegistrationFailed(string errorMessage) {
        onPushNotificationsRegisterationFailed(errorMessage);
    }

}
