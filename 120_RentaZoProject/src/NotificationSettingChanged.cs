using RentaZo.Common;

namespace RentaZo.Project
{
    /// <summary>
    /// Reports that the user switched a notification type on or off in the notification settings view.
    /// </summary>
    public delegate void NotificationSettingChanged(NotificationMessageTypes messageType, bool value);
}
