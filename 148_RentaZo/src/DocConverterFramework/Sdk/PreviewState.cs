namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Enumeration containing the values describing the state of preview creation.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Not the C# type.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames", Justification = "Not flags.")]
    public enum PreviewState
    {
        /// <summary>
        /// Preview creation is not supported by the converter.
        /// </summary>
        NotSupported = 0,
        /// <summary>
        /// Preview creation failed due to some reason.
        /// </summary>
        Failed = 1,
        /// <summary>
        /// Preview creation was successful.
        /// </summary>
        Succeeded = 2,
        /// <summary>
        /// The newer filters' names (YAML, JSON, PO, SRT, delimited): Success/Ok/ValidPreviewExists are a preview made
        /// (or an import whose missing preview is no failure), Missing a preview not made.
        /// </summary>
        Success = Succeeded,
        Ok = Succeeded,
        ValidPreviewExists = Succeeded,
        Missing = NotSupported,
        /// <summary>
        /// The delimited filter's name for a preview whose creation failed (its error beside it).
        /// </summary>
        ErrorDuringPreviewCreation = Failed
    }
}
