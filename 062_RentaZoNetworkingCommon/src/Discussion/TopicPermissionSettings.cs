using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Who may reach a topic.</summary>
    [Serializable]
    public class TopicPermissionSettings
    {
    }
}
