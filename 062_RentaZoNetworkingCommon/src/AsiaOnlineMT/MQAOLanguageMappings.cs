using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.AsiaOnlineMT
{
    /// <summary>Passed through by the online machine-translation contract; its callers read no members of it.</summary>
    [Serializable]
    public class MQAOLanguageMappings
    {
        public List<MQAOLangMapping> langMappins = new List<MQAOLangMapping>();
    }
}
