using System.Collections.Generic;

using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// Contains termbase importing and helper information
    /// </summary>
    [DataContract]
    public class TermbasePreviewAndFields
    {
        /// <summary>
        /// The fields of importing
        /// </summary>
        [DataMember]
        public TermbaseImportFieldType[] Fields { get; private set; }
        /// <summary>
        /// Termbase import preview data
        /// </summary>
        [DataMember]
        public List<string[]> PreviewData { get; private set; }

        /// <summary>
        /// Fields and PreviewData are stored as given; each PreviewData entry is one row.
        /// </summary>
        public TermbasePreviewAndFields(TermbaseImportFieldType[] fields, List<string[]> previewData)
        {
            Fields = fields;
            PreviewData = previewData;
        }
    }
}
