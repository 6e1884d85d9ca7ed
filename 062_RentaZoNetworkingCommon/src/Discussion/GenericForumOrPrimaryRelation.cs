using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A forum or related item that a search found.</summary>
    [Serializable]
    public class GenericForumOrPrimaryRelation
    {
    }
}
