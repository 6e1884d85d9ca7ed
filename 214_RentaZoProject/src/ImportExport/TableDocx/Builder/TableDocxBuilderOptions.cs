/*
 * Settings for one table docx export. The output path, version and source language are required;
 * the flags add optional columns and decide whether locked segments are written.
 */
using RentaZo.Activator.Common;

namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal record TableDocxBuilderOptions
{
    public required string FilePath { get; init; }
    public required RentaZoVersion CurrentVersion { get; init; }
    public required string SourceLangCode { get; init; }

    public bool ExportComments { get; init; }
    public bool ExportSegmentStatus { get; init; }
    public bool ExportTwoTargetColumns { get; init; }
    /// <summary>
    /// Has an effect only together with ExportTwoTargetColumns, because the second target column is
    /// created only then.
    /// </summary>
    public bool LeaveSecondTargetColumnEmpty { get; init; }
    public bool ExportAllDocsToSingleDocx { get; init; }
    public bool ExportLockedSegments { get; init; }
}
