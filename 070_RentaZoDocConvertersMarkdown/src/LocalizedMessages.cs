using RentaZo.Common;

namespace RentaZo.DocConverters.Markdown
{
    /// <summary>
    /// Accesses localized messages through the resource manager.
    /// </summary>
    internal class LocalizedMessages
    {
        /// <summary>
        /// Returns the message that the underlined text is not handled by the markdown handler.
        /// </summary>
        public static string UnderlinedTextAtExportMessage()
        {
            return RentaZoResourceManager.Instance.GetString("DocConverters.Markdown.UnderlinedTextAtExport");
        }
    }
}
