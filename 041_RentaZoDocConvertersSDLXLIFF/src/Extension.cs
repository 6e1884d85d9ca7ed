namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// The kind of the original file an SDLXLIFF file was made from, by its extension
    /// (FormatingInfoForExtensions.GetExtension); Other for any extension without format mapping.
    /// </summary>
    public enum Extension
    {
        DOC,
        DOCX,
        RTF,
        PPT,
        PPTX,
        XLS,
        XLSX,
        Other
    }
}
