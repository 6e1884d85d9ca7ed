using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// contains termbase importing and helper information
    /// </summary>
    [DataContract]
    public class TermbaseExportPreviewInfo
    {
        /// <summary>
        /// termbase import preview data
        /// </summary>
        [DataMember]
        public TermbasePreviewItem[] PreviewItems { get; private set; }

        /// <summary>
        /// The array reference is stored as given, so a null or empty array reaches the client
        /// unchanged.
        /// </summary>
        public TermbaseExportPreviewInfo(TermbasePreviewItem[] previewItems)
        {
            PreviewItems = previewItems;
        }
    }
}
