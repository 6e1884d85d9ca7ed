using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The item a topic is primarily about.</summary>
    [Serializable]
    public class PrimaryRelationReference
    {
    }
}
