/*
 * Bundles CSV export settings into a readonly data contract: an integer encoding, a delimiter
 * character, three flags and an array of field descriptions.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseCsvExportConfig
    {
        /// <summary>
        /// This is a plain int rather than an EncodingObject, and this type does not tie it to any
        /// EncodingObject code page.
        /// </summary>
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
        /// Each TermbaseExportFieldInfo carries its own Selected flag, so the array can list fields
        /// that are not chosen. The array is shared with the caller, so its slots can still be
        /// replaced.
        /// </summary>
        [DataMember]
        public readonly TermbaseExportFieldInfo[] Fields;

        public TermbaseCsvExportConfig(
                int encoding,
                char delimiter,
                bool includeImages,
                bool writeHeader,
                bool exportWildcards,
                TermbaseExportFieldInfo[] fields
            )
        {
            this.Encoding = encoding;
            this.Delimiter = delimiter;
            this.IncludeImages = includeImages;
            this.WriteHeader = writeHeader;
            this.ExportWildcards = exportWildcards;
            this.Fields = fields;
        }

    }
}
