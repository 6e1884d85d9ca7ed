using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Datacontract that is used in calls of <see cref="ResourceWeb.Execute"/> or <see cref="ResourceWeb.BeginExecute"/>
    /// where the GUID of the target TM is provided:
    /// ExportTranslationMemory
    /// </summary>
    [DataContract]
    public class ExportTranslationMemoryParams
    {

        /// <summary>
        /// A single TM. Use BulkExportTranslationMemoryParams for several TMs.
        /// </summary>
        [DataMember]
        public readonly Guid TranslationMemoryGuid;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="translationMemoryGuid">GUID of the target TM.</param>
        public ExportTranslationMemoryParams(Guid translationMemoryGuid)
        {
            // The GUID is not validated.
            TranslationMemoryGuid = translationMemoryGuid;
        }
    }
}
