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
        NotSpecified = 5
    }
}
