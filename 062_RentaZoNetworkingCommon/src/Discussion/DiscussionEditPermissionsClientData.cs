using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionEditPermissionsClientData call returns.</summary>
    [Serializable]
    public class DiscussionEditPermissionsClientData
    {
    }
}
