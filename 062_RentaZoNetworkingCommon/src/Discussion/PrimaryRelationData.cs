using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The data of the item a topic is primarily about, shown with the topic (its subtypes by kind of item).</summary>
    [Serializable]
    public abstract class PrimaryRelationData
    {
    }
}
