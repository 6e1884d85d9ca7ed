using RentaZo.Networking.Common.MiroNex.Resources.Shared;

using System.Collections.Generic;

using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// contains termbase importing and helper information
    /// </summary>
    [DataContract]
    public class TermbaseImportInfo
    {
        /// <summary>
        /// name of the termbase
        /// </summary>
        [DataMember]
        public string TermbaseName { get; private set; }
        /// <summary>
        /// true if the selection bom is valid
        /// </summary>
        [DataMember]
        public bool HasBom { get; private set; }
        /// <summary>
        /// supported encodings
        /// </summary>
        [DataMember]
        public EncodingObject[] SupportedEncodings { get; private set; }
        /// <summary>
        /// the codepage of the selected encoding
        /// </summary>
        [DataMember]
        public int Encoding { get; private set; }
        /// <summary>
        /// selected delimiter
        /// </summary>
        [DataMember]
        public char Delimiter { get; private set; }
        /// <summary>
        /// Header exist or not
        /// </summary>
        [DataMember]
        public bool FirstRowContainsFields { get; private set; }
        /// <summary>
        /// the fields of importing
        /// </summary>
        [DataMember]
        public TermbaseImportFieldType[] Fields { get; private set; }
        /// <summary>
        /// termbase import preview data
        /// </summary>
        [DataMember]
        public List<string[]> PreviewData { get; private set; }

        /// <summary>
        /// Encoding holds a code page number, and the same value should appear among the CodePage
        /// values of supportedEncodings. PreviewData holds one string array per previewed row.
        /// Every argument is stored without checks.
        /// </summary>
        public TermbaseImportInfo(string termbaseName, bool hasBom, EncodingObject[] supportedEncodings, int encoding, char delimiter,
            bool firstRowContainsFields, TermbaseImportFieldType[] fields, List<string[]> previewData)
        {
            TermbaseName = termbaseName;
            HasBom = hasBom;
            SupportedEncodings = supportedEncodings;
            Encoding = encoding;
            Delimiter = delimiter;
            FirstRowContainsFields = firstRowContainsFields;
            Fields = fields;
            PreviewData = previewData;
        }
    }
}
