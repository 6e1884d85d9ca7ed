using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A new topic about a termbase.</summary>
    [Serializable]
    public class TermbaseRelationCreateInfo : PrimaryRelationCreateInfo
    {
    }
}
