using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    /// <summary>
    /// Termbase export preview request parameter
    /// </summary>
    [DataContract]
    public class TermbaseExportPreviewParams
    {
        /// <summary>
        /// Exporting fields. The first string is the field name, and the second one is the field language (or null if it is an independent field)
        /// </summary>
        [DataMember]
        public string[] Fields { get; private set; }
        /// <summary>
        /// True if we want to export the images
        /// </summary>
        [DataMember]
        public bool IncludeImages { get; private set; }

        /// <summary>
        /// Each entry in fields is one field name string; the array is kept as passed, including
        /// null.
        /// </summary>
        public TermbaseExportPreviewParams(string[] fields, bool includeImages)
        {
            Fields = fields;
            IncludeImages = includeImages;
        }
    }
}
