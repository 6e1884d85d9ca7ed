using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A forum as listed.</summary>
    [Serializable]
    public class ForumEntry
    {
    }
}
