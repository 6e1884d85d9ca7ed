using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Import information that the client shows in the import wizard for TMX.
    /// </summary>
    [DataContract]
    public class TmxImportClientData
    {
        /// <summary>
        /// Suggested name.
        /// </summary>
        [DataMember]
        public readonly String Name;
        /// <summary>
        /// First source language code found in the TMX data.
        /// </summary>
        [DataMember]
        public readonly String SourceLangCode;
        /// <summary>
        /// First target language code found in the TMX data.
        /// </summary>
        [DataMember]
        public readonly String TargetLangCode;
        /// <summary>
        /// Creation tool. Can be "Trados".
        /// </summary>
        [DataMember]
        public readonly String CreationTool;
        /// <summary>
        /// Default configuration for the import.
        /// </summary>
        [DataMember]
        public readonly TmxImportConfiguration DefaultConfiguration;

        /// <summary>
        /// Creates then instance of the object.
        /// </summary>
        /// <param name="name">The name of the TM.</param>
        /// <param name="sourceLangCode">First source language found in the TMX data.</param>
        /// <param name="targetLangCode">First target language found in the TMX data.</param>
        /// <param name="creationTool">First found creation tool: "Trados" if Trados data is found.</param>
        /// <param name="defaultConfiguration">Default import configuration created by the server.</param>
        public TmxImportClientData(String name, String sourceLangCode, String targetLangCode, String creationTool, 
            TmxImportConfiguration defaultConfiguration)
        {
            // These values are suggestions built from the TMX data for the import wizard. The
            // client may change them.
            Name = name;
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            // May be "Trados" when Trados data is found. It can then be used to set
            // ProcessTradosTmx.
            CreationTool = creationTool;
            DefaultConfiguration = defaultConfiguration;
        }
    }
}
