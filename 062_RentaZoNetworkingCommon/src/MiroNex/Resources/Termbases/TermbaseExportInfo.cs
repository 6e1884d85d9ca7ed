/*
 * Collects a termbase's name, its published flag, the available encodings, and separate CSV and
 * XLSX export configurations in one readonly data contract.
 */
using RentaZo.Networking.Common.MiroNex.Resources.Shared;
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseExportInfo
    {
        [DataMember]
        public readonly string TermbaseName;

        [DataMember]
        public readonly bool IsPublished;

        /// <summary>
        /// This is an array of EncodingObject, while TermbaseCsvExportConfig.Encoding is a bare
        /// int, and nothing in this type links the two.
        /// </summary>
        [DataMember]
        public readonly EncodingObject[] SupportedEncodings;

        /// <summary>
        /// The CSV and XLSX configs are separate objects, each with its own TermbaseExportFieldInfo
        /// array, so their field selections can differ.
        /// </summary>
        [DataMember]
        public readonly TermbaseCsvExportConfig CsvConfig;

        [DataMember]
        public readonly TermbaseXlsxExportConfig XlsxConfig;

        public TermbaseExportInfo(
            string termbaseName,
            bool isPublished,
            EncodingObject[] supportedEncodings,
            TermbaseCsvExportConfig csvConfig,
            TermbaseXlsxExportConfig xlsxConfig)
        {
            TermbaseName = termbaseName;
            IsPublished = isPublished;
            SupportedEncodings = supportedEncodings;
            CsvConfig = csvConfig;
            XlsxConfig = xlsxConfig;
        }
    }
}
