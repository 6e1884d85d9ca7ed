using System;

namespace RentaZo.Networking.Common.TMRepository
{
    /// <summary>A classification value of a TM repository query attribute.</summary>
    [Serializable]
    public class TMQueryClassificationValue
    {
        public int ClassificationId;
        public string Name;
    }
}
