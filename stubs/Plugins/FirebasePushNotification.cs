// Stand-in for the Plugin.FirebasePushNotification package, not served here: there is no push
// service; the phone delivers a notification's data with Receive, and the user opens one with Open.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public static class CrossFirebasePushNotification
    {
        public static PushNotifications Current { get; } = new PushNotifications();
    }

    public class PushNotifications
    {
        public event EventHandler<PushNotificationEventArgs> OnNotificationReceived;
        public event EventHandler<PushNotificationEventArgs> OnNotificationOpened;

        public void Receive(IDictionary<string, object> data)
        {
            OnNotificationReceived?.Invoke(this, new PushNotificationEventArgs { Data = data });
        }

        public void Open(IDictionary<string, object> data)
        {
            OnNotificationOpened?.Invoke(this, new PushNotificationEventArgs { Data = data });
        }
    }

    public class PushNotificationEventArgs : EventArgs
    {
        public IDictionary<string, object> Data { get; set; }
    }
}
