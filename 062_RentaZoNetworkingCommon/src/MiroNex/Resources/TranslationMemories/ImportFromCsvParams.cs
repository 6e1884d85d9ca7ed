using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Resources.LiveDocs;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Datacontract that is used in calls of <see cref="ResourceWeb.Execute"/> or <see cref="ResourceWeb.BeginExecute"/>
    /// where only a GUID that points to a TM is required:
    /// ImportFromCsv
    /// </summary>
    [DataContract]
    public class ImportFromCsvParams
    {
        /// <summary>
        /// GUID of the target TM.
        /// </summary>
        [DataMember]
        public readonly Guid TMGuid;

        /// <summary>
        /// GUID of the uploaded CSV/txt file.
        /// </summary>
        [DataMember]
        public readonly Guid UploadedCsvGuid;

        /// <summary>
        /// Import settings.
        /// </summary>
        [DataMember]
        public readonly CsvImportConfiguration ImportConfiguration;
        

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tmGuid">The GUID of the target TM.</param>
        /// <param name="uploadedCsvGuid">GUID of the uploaded CSV/text file.</param>
        /// <param name="importConfiguration">Import settings/</param>
        public ImportFromCsvParams(Guid tmGuid, Guid uploadedCsvGuid, CsvImportConfiguration importConfiguration)
        {
            // The file must already be uploaded; its GUID refers to that upload.
            TMGuid = tmGuid;
            UploadedCsvGuid = uploadedCsvGuid;
            // Null is not rejected. The server's handling of null is not defined here.
            ImportConfiguration = importConfiguration;
        }
    }
}
