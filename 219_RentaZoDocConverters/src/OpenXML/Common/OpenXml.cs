namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// Namespace URIs of the OpenXML formats.
    /// </summary>
    public static class OpenXml
    {
        public const string MainDocumentNsUri = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
    }
}
