namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary> Metadata type </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "Qualified outside of assembly.")]
    public enum MetaDataType
    {
        /// <summary>
        /// The explicit values suggest these numbers are stored, so they should not be renumbered.
        /// </summary>
        Default = 0,
        Custom = 1,
        None = 3,
        Stored = 2,
        // 120's SDL package import: the default SDLXLIFF configuration with empty YAML metadata; 214's SDL package
        // controller: no metadata given for a document. Values of their own after the stored ones.
        Yaml = 4,
        NotSpecified = 5,
        // 132's Word filter: an RTF that it finds to be a Trados bilingual RTF, or a RentaZo bilingual RTF made from a
        // non-bilingual document, and hands on to the matching bilingual import with that filter's default configuration.
        NonBilingualDocumentProcessedAsTradosRtf = 6,
        NonBilingualDocumentProcessedAsBilingualRentaZoRtf = 7,
        // 120's TransPDFDocumentImportJob: the metadata of a translation document imported from a translated PDF.
        TranslationDocument = 8
    }
}
