using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// The termbases preview request
    /// </summary>
    [DataContract]
    public class TermbaseImportPreviewOptions
    {
        /// <summary>
        /// This tells which termbase do we need to modify
        /// </summary>
        [DataMember]
        public Guid TermbaseGuid { get; private set; }
        /// <summary>
        /// Contains the uploaded file
        /// </summary>
        [DataMember]
        public Guid FileId { get; private set; }
        /// <summary>
        /// The csv file encoding
        /// </summary>
        [DataMember]
        public int Encoding { get; private set; }
        /// <summary>
        /// The csv file delimiter
        /// </summary>
        [DataMember]
        public char Delimiter { get; private set; }
        /// <summary>
        /// Contains the import will start from the first row or not
        /// </summary>
        [DataMember]
        public bool FirstRowContainsFields { get; private set; }
        /// <summary>
        /// Indicates if we keep the current config for predefined fields (keeping the hidden settings)
        /// </summary>
        [DataMember]
        public bool KeepConfig { get; private set; }

        /// <summary>
        /// Termbase fields
        /// </summary>
        [DataMember]
        public TermbaseImportFieldType[] Fields { get; private set; }

        /// <summary>
        /// Fields defaults to null, so a caller can ask for a preview before any field mapping is
        /// chosen.
        /// </summary>
        public TermbaseImportPreviewOptions(Guid termbaseGuid, Guid fileId, int encoding, char delimiter,
                                bool firstRowContainsFields, bool keepConfig, TermbaseImportFieldType[] fields = null)
        {
            TermbaseGuid = termbaseGuid;
            FileId = fileId;
            Encoding = encoding;
            Delimiter = delimiter;
            FirstRowContainsFields = firstRowContainsFields;
            KeepConfig = keepConfig;
            Fields = fields;
        }
    }
}
