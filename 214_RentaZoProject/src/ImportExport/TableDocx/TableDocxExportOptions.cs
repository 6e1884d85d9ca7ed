/*
 * Holds eight boolean export switches; each is required, so every one must be set in the object
 * initializer, and none can change afterwards.
 */
using System;

namespace RentaZo.Project.ImportExport.TableDocx;

/// <summary>
/// Marks the type for runtime serialization.
/// </summary>
[Serializable]
public class TableDocxExportOptions
{
    public required bool ExportAllDocToSingleDocx { get; init; }    

    public required bool ExportComment { get; init; }

    public required bool ExportSegStatus { get; init; }

    public required bool ExportLockedSegments { get; init; }

    public required bool FormatTagsWithStyle { get; init; }

    public required bool ExportITagsFullText { get; init; }

    public required bool ExportTwoTargetColumn { get; init; }

    public required bool SecondTargetColumnEmpty { get; init; }
}
