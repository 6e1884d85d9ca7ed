// Stand-in for the Windows SDK's Windows.UI.Notifications.ToastNotification and NotificationData
// (WinRT types that Microsoft.Toolkit.Uwp.Notifications brings; no registry here serves them).
using System.Xml;

namespace Windows.UI.Notifications
{
    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content)
        {
        }

        public string Tag { get; set; }
        public string Group { get; set; }
        public NotificationData Data { get; set; }
    }

    public sealed class NotificationData
    {
        public uint SequenceNumber { get; set; }
    }
}
