using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A saved topic filter as listed.</summary>
    [Serializable]
    public class TopicFilterNameAndID
    {
    }
}
