/*
 * Requests an export preview by field names and an image flag. Both fields are readonly, but the
 * contents of the Fields array can still change.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseExportPreviewParams
    {
        [DataMember]
        public readonly string[] Fields;

        [DataMember]
        public readonly bool IncludeImages;

        public TermbaseExportPreviewParams(string[] fields, bool includeImages)
        {
            Fields = fields;
            IncludeImages = includeImages;
        }
    }
}
