// Stand-in for the app's in-house push notification library (namespace Push, not in the tree). There is no
// push service here: the host delivers notifications and token refreshes through the Raise methods.
using System;
using System.Collections.Generic;

namespace Push
{
    public class PushNotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public IDictionary<string, object> Data { get; set; } = new Dictionary<string, object>();
        public string IdNotificacionHistorial { get; set; }
    }

    public class PushTokenEventArgs : EventArgs
    {
        public PushTokenEventArgs(string token) => Token = token;

        public string Token { get; }
    }

    public class PushNotification
    {
        public static PushNotification Current { get; } = new PushNotification();

        public event EventHandler<PushNotificationEventArgs> OnReceived;
        public event EventHandler<PushTokenEventArgs> OnTokenRefresh;
        public event EventHandler<PushNotificationEventArgs> OnOpened;

        /// <summary>A notification arrives while the app runs.</summary>
        public void RaiseReceived(PushNotificationEventArgs e) => OnReceived?.Invoke(this, e);

        /// <summary>The user opens a notification.</summary>
        public void RaiseOpened(PushNotificationEventArgs e) => OnOpened?.Invoke(this, e);

        /// <summary>Forgets every handler, as a new process of the app starts with none (the host's restarts).</summary>
        public void Reset()
        {
            OnReceived = null;
            OnTokenRefresh = null;
            OnOpened = null;
        }

        /// <summary>The push service hands the device a new token.</summary>
        public void RaiseTokenRefresh(string token) => OnTokenRefresh?.Invoke(this, new PushTokenEventArgs(token));
    }
}
