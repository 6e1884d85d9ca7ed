using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Datacontract that is used in calls of <see cref="ResourceWeb.Execute"/> or <see cref="ResourceWeb.BeginExecute"/>
    /// where only a GUID that points to a TM is required:
    /// ImportFromTmx
    /// </summary>
    [DataContract]
    public class ImportFromTmxParams
    {
        /// <summary>
        /// GUID of the target TM.
        /// </summary>
        [DataMember]
        public readonly Guid TMGuid;

        /// <summary>
        /// GUID of the uploaded TMX file.
        /// </summary>
        [DataMember]
        public readonly Guid UploadedTmxGuid;

        /// <summary>
        /// Import settings.
        /// </summary>
        [DataMember]
        public readonly TmxImportConfiguration ImportConfiguration;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tmGuid">GUID of the target TM.</param>
        /// <param name="uploadedTmxGuid">GUID of the uploaded TMX file.</param>
        /// <param name="importConfiguration">Settings for importing.</param>
        public ImportFromTmxParams(Guid tmGuid, Guid uploadedTmxGuid, TmxImportConfiguration importConfiguration)
        {
            // The TMX file must already be uploaded; UploadedTmxGuid refers to it.
            TMGuid = tmGuid;
            UploadedTmxGuid = uploadedTmxGuid;
            // Null is not rejected here.
            ImportConfiguration = importConfiguration;
        }
    }
}
