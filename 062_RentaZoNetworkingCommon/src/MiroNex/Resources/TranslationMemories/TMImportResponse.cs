using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Datacontract that is returned by <see cref="ResourceWeb.BeginExecute"/> or <see cref="ResourceWeb.EndExecute"/>
    /// after calling the ImportFromCsv or ImportFromTmx procedures.
    /// </summary>
    [DataContract]
    [Serializable]
    public class TMImportResponse
    {
        /// <summary>
        /// Number of imported entries.
        /// </summary>
        [DataMember]
        public readonly int ImportedEntries;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="entries">Number of imported entries.</param>
        public TMImportResponse(int entries)
        {
            // The count of imported entries, as reported by the server.
            ImportedEntries = entries;
        }
    }
}
