// Stand-in for Microsoft.Toolkit.Uwp.Notifications' ToastNotificationManagerCompat. No Windows
// notification shell exists here: toasts are handed to a notifier that cannot display them, and
// OnActivated (raised by the shell when a toast is clicked) never fires.
using System;
using Windows.UI.Notifications;

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public static class ToastNotificationManagerCompat
    {
        public static event Action<ToastNotificationActivatedEventArgsCompat> OnActivated;

        public static ToastNotifierCompat CreateToastNotifier() => new ToastNotifierCompat();
    }

    public class ToastNotifierCompat
    {
        internal ToastNotifierCompat() { }

        public void Show(ToastNotification notification)
        {
        }
    }

    public class ToastNotificationActivatedEventArgsCompat
    {
        internal ToastNotificationActivatedEventArgsCompat() { }

        public string Argument { get; }
    }
}
