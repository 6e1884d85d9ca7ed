/*
 * Holds facts about a termbase import file: the termbase name, a byte-order-mark flag, the
 * encodings on offer alongside the chosen integer encoding, the delimiter, the header-row flag,
 * the column-to-field mappings and the preview data. It is a readonly data contract.
 */
using RentaZo.Networking.Common.MiroNex.Resources.Shared;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseImportInfo
    {
        [DataMember]
        public readonly string TermbaseName;

        [DataMember]
        public readonly bool HasBom;

        [DataMember]
        public readonly EncodingObject[] SupportedEncodings;

        [DataMember]
        public readonly int Encoding;

        [DataMember]
        public readonly char Delimiter;

        [DataMember]
        public readonly bool FirstRowContainsFields;

        [DataMember]
        public readonly TermbaseImportFieldType[] Fields;

        /// <summary>
        /// A list of string arrays, so this type ties neither the number of arrays nor their
        /// lengths to Fields.
        /// </summary>
        [DataMember]
        public readonly List<string[]> PreviewData;

        /// <summary>
        /// Stores the eight arguments as given. The list and arrays are shared with the caller, and
        /// readonly only stops the fields being reassigned, not the list being changed.
        /// </summary>
        public TermbaseImportInfo(string termbaseName, bool hasBom, EncodingObject[] supportedEncodings, int encoding, char delimiter, bool firstRowContainsFields, TermbaseImportFieldType[] fields, List<string[]> previewData)
        {
            TermbaseName = termbaseName;
            HasBom = hasBom;
            this.SupportedEncodings = supportedEncodings;
            Encoding = encoding;
            Delimiter = delimiter;
            FirstRowContainsFields = firstRowContainsFields;
            Fields = fields;
            this.PreviewData = previewData;
        }
    }
}
