// Stand-in for the OneSignal push SDK: Init, settings and tags are kept and logged; the ids are a
// user id generated once per run (no push token); posted notifications are kept in
// PostedNotifications, logged, and answered on the next frame with a generated notification id.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
    public delegate void IdsAvailable(string playerID, string pushToken);
    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    public static string AppId { get; private set; }
    public static NotificationReceived NotificationHandler { get; private set; }
    public static bool Vibrate, Sound, NotificationsWhenActive, InAppAlertNotification;
    public static readonly string UserId = Guid.NewGuid().ToString();
    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
    public static readonly List<Dictionary<string, object>> PostedNotifications = new List<Dictionary<string, object>>();

    /// <summary>
    /// autoRegister is ignored and nothing is registered for push here, whereas the SDK's Init
    /// registers the device with the push service.
    /// </summary>
    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate, bool autoRegister)
    {
        AppId = appId;
        NotificationHandler = inNotificationDelegate;
        Debug.Log("OneSignal: init " + appId + " (project " + googleProjectNumber + ")");
    }

    public static void EnableVibrate(bool enable) { Vibrate = enable; }
    public static void EnableSound(bool enable) { Sound = enable; }
    public static void EnableNotificationsWhenActive(bool enable) { NotificationsWhenActive = enable; }
    public static void EnableInAppAlertNotification(bool enable) { InAppAlertNotification = enable; }

    public static void SendTag(string tagName, string tagValue)
    {
        Tags[tagName] = tagValue;
        Debug.Log("OneSignal: tag " + tagName + " = " + tagValue);
    }

    public static void GetIdsAvailable(IdsAvailable inIdsAvailableDelegate)
    {
        Engine.Later(() => inIdsAvailableDelegate(UserId, null));
    }

    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess inOnPostNotificationSuccess, OnPostNotificationFailure inOnPostNotificationFailure)
    {
        PostedNotifications.Add(data);
        Debug.Log("OneSignal: post notification " + JsonSerializer.Serialize(data));
        Dictionary<string, object> response = new Dictionary<string, object>();
        response["id"] = Guid.NewGuid().ToString();
        // The failure callback is never called here, whatever the data; the SDK calls it when the
        // post is rejected.
        Engine.Later(() => { if (inOnPostNotificationSuccess != null) inOnPostNotificationSuccess(response); });
    }
}
