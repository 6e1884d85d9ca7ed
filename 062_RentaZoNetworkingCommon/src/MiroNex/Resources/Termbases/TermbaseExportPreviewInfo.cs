/*
 * Wraps an array of TermbasePreviewItem, each a column header with its list of values, as a
 * readonly data contract.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [DataContract]
    public class TermbaseExportPreviewInfo
    {
        [DataMember]
        public readonly TermbasePreviewItem[] PreviewItems;

        public TermbaseExportPreviewInfo(TermbasePreviewItem[] previewItems)
        {
            this.PreviewItems = previewItems;
        }
    }
}
