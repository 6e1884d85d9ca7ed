using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The item HasTopic asks about.</summary>
    [Serializable]
    public class PrimaryRelationReferenceWrapper
    {
    }
}
