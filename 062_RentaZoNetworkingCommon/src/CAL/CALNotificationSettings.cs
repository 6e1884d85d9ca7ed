using System;

namespace RentaZo.Networking.Common.CAL
{
    /// <summary>Licence notification settings of the server, read and written whole; its callers read no members of it.</summary>
    [Serializable]
    public class CALNotificationSettings
    {
    }
}
