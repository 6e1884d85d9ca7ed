using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionEditPermissionsClientData.</summary>
    [Serializable]
    public class DiscussionEditPermissionsParam
    {
    }
}
