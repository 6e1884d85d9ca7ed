/*
 * Describes a CSV export for one termbase GUID, with an integer encoding, a delimiter, three flags
 * and the chosen field names, as a data contract.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseCsvExportOptions
    {
        [DataMember]
        public readonly System.Guid TermbaseGuid;

        [DataMember]
        public readonly int Encoding;

        [DataMember]
        public readonly char Delimiter;

        [DataMember]
        public readonly bool IncludeImages;

        [DataMember]
        public readonly bool WriteHeader;

        [DataMember]
        public readonly bool ExportWildcards;

        /// <summary>
        /// Unlike the other members, this field is not readonly, so code that holds the object can
        /// replace the array after construction.
        /// </summary>
        [DataMember]
        public string[] Fields; // field names

        /// <summary>
        /// Differs from TermbaseCsvExportConfig by adding the termbase GUID and by listing fields
        /// as plain names instead of TermbaseExportFieldInfo objects. All arguments are stored
        /// without checks.
        /// </summary>
        public TermbaseCsvExportOptions(
            System.Guid termbaseGuid,
            int encoding,
            char delimiter,
            bool includeImages,
            bool writeHeader,
            bool exportWildcards,
            string[] fields
        )
        {
            this.TermbaseGuid = termbaseGuid;
            this.Encoding = encoding;
            this.Delimiter = delimiter;
            this.IncludeImages = includeImages;
            this.WriteHeader = writeHeader;
            this.ExportWildcards = exportWildcards;
            this.Fields = fields;
        }
    }
}
