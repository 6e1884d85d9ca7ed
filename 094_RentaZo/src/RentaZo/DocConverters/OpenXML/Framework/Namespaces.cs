namespace RentaZo.DocConverters.OpenXML.Framework
{
    /// <summary>Namespace URIs of the OpenXML parts (no part held the class; the DOCX converter names this one).</summary>
    public static class Namespaces
    {
        public const string WordML2006_main = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
    }
}
