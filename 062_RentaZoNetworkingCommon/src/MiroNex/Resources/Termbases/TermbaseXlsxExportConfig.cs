/*
 * Holds only a TermbaseExportFieldInfo array. Unlike the CSV config, it has no encoding, delimiter
 * or flag members.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseXlsxExportConfig
    {
        [DataMember]
        public readonly TermbaseExportFieldInfo[] Fields;

        public TermbaseXlsxExportConfig(TermbaseExportFieldInfo[] fields)
        {
            Fields = fields;
        }
    }
}
