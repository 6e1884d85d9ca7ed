/*
 * Requests an import preview for a termbase and an uploaded file, with an integer encoding, a
 * delimiter, a header-row flag, a KeepConfig flag and optional field mappings, as a readonly data
 * contract.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseImportPreviewOptions
    {
        [DataMember]
        public readonly System.Guid TermbaseGuid;

        [DataMember]
        public readonly System.Guid FileId;

        [DataMember]
        public readonly int Encoding;

        [DataMember]
        public readonly char Delimiter;

        [DataMember]
        public readonly bool FirstRowContainsFields;

        [DataMember]
        public readonly bool KeepConfig;

        [DataMember]
        public readonly TermbaseImportFieldType[] Fields;

        /// <summary>
        /// The fields parameter defaults to null, so callers can omit it, and a receiver must cope
        /// with a null Fields array. DataContractSerializer does not run this constructor, so
        /// deserialized objects get whatever the payload holds.
        /// </summary>
        public TermbaseImportPreviewOptions(
            System.Guid termbaseGuid,
            System.Guid fileId,
            int encoding,
            char delimiter,
            bool firstRowContainsFields,
            bool keepConfig,
            TermbaseImportFieldType[] fields = null
        )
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
