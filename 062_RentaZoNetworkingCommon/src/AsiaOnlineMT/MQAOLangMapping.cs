using System;

namespace RentaZo.Networking.Common.AsiaOnlineMT
{
    /// <summary>One language of the online machine-translation service paired with its RentaZo code (the fields the protobuf registration names).</summary>
    [Serializable]
    public class MQAOLangMapping
    {
        public string MQLangCode;
        public string MQLangName;
        public int AOLangID;
        public string AOLangName;
    }
}
