using System;

namespace RentaZo.Networking.Common.TMRepository
{
    /// <summary>An attribute of a TM repository query template.</summary>
    [Serializable]
    public class TMQueryAttribute
    {
        public int AttributeId;
        public string Name;
        public string AttributeType;
    }
}
