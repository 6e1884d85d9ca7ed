/*
 * Describes an XLSX export for one termbase GUID, with field names as plain strings. Here Fields
 * is readonly, unlike in TermbaseCsvExportOptions.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseXlsxExportOptions
    {
        [DataMember]
        public readonly System.Guid TermbaseGuid;

        [DataMember]
        public readonly string[] Fields; // field names

        public TermbaseXlsxExportOptions(
            System.Guid termbaseGuid,
            string[] fields
        )
        {
            this.TermbaseGuid = termbaseGuid;
            this.Fields = fields;
        }
    }
}
