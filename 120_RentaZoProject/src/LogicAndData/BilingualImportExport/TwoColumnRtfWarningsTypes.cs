namespace RentaZo.Project.LogicAndData.BilingualImportExport
{
    /// <summary>
    /// (In no part; written from its caller, TwoColumnRtfImporterUpdater.) The problems the two-column RTF update records on a
    /// row, each a problem code of its warning provider (TwoColumnRtfImporterUpdater.TwoColumnRtfWarningProviderId) registered
    /// with its name and text in TwoColumnRtfWarningRegistry: tag text without the internal tag format, a tag whose content
    /// could not be resolved, a locked row, a project target that differs from the exported original target, a source that
    /// differs from the project's, and a tag the project source does not hold (or one used twice).
    /// </summary>
    public enum TwoColumnRtfWarningsTypes
    {
        SuspiciousTagTextWithoutProperFormatting = 1,
        InvalidTagContent,
        SegmentLocked,
        OriginalTargetMismatch,
        SourceMismatch,
        ExtraTag
    }
}
