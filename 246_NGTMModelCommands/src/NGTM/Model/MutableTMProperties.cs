using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    /// <summary>
    /// The properties of a memory that can change; a null member is left as it is by SetProperties.
    /// </summary>
    public class MutableTMProperties
    {
        [JsonProperty("metaData")]
        public Dictionary<string, MetaSchemeItem> MetaScheme { get; private set; }
        [JsonProperty("isReadOnly")]
        public bool? IsReadOnly { get; private set; }
        [JsonProperty("description")]
        public string Description { get; private set; }
        [JsonProperty("clientID")]
        public string ClientID { get; private set; }
        [JsonProperty("projectID")]
        public string ProjectID { get; private set; }
        [JsonProperty("defaultDomain")]
        public string DefaultDomain { get; private set; }
        [JsonProperty("defaultSubject")]
        public string DefaultSubject { get; private set; }
        [JsonProperty("storeDocumentName")]
        public bool? StoreDocumentName { get; private set; }
        [JsonProperty("storeFullPath")]
        public bool? StoreFullPath { get; private set; }

        public MutableTMProperties(Dictionary<string, MetaSchemeItem> metaData, bool? IsReadOnly = null, string Description = null, string ClientID = null, string ProjectID = null,
            string DefaultDomain = null, string DefaultSubject = null, bool? StoreDocumentName = null, bool? StoreFullPath = null)
        {
            MetaScheme = metaData;
            this.IsReadOnly = IsReadOnly;
            this.Description = Description;
            this.ClientID = ClientID;
            this.ProjectID = ProjectID;
            this.DefaultDomain = DefaultDomain;
            this.DefaultSubject = DefaultSubject;
            this.StoreDocumentName = StoreDocumentName;
            this.StoreFullPath = StoreFullPath;
        }
    }
}
