namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// A normalization action awaiting to take place.    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames", Justification = "Not flags.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1027:MarkEnumsWithFlags", Justification = "Not flags.")]
    public enum NormalizationDirection
    {
        /// <summary>No action will take place.</summary>
        NoNormalization = 2,
        /// <summary>The document will be migrated to JC2 from a lower prelim version.</summary>
        FromNonJC2JC = 1,
        /// <summary>The document will be migrated to a lower prelim version from JC2.</summary>
        FromJC2NonJC = 0
    }    
}
