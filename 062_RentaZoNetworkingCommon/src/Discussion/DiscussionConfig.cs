using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The server's discussion settings as the admin page shows and saves them.</summary>
    [Serializable]
    public class DiscussionConfig
    {
        public bool EnableDiscussions { get; set; }
        public bool EnableGenericDiscussions { get; set; }
        public bool EnableQTermDiscussions { get; set; }
        public bool EnableEmailNotifications { get; set; }
    }
}
