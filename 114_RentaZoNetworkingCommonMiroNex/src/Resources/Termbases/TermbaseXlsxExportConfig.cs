/*
 * Serializable wrapper around an array of TermbaseExportFieldInfo. The constructor keeps the
 * caller's array, so later changes to it show through.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseXlsxExportConfig
    {
        [DataMember]
        public TermbaseExportFieldInfo[] Fields { get; private set; }

        public TermbaseXlsxExportConfig(TermbaseExportFieldInfo[] fields)
        {
            Fields = fields;
        }
    }
}
