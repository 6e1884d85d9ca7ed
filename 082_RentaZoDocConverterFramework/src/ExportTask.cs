/*
 * Bundles everything one export run needs, namely the rows, filter name, target path, skeleton
 * folder, export info, tag definition and unfinished-document options, into one object. Status and
 * ExportError are left for the exporter to fill in afterwards.
 */
using System;
using RentaZo.CoreStructures;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older {
  public class ExportTask {

    public enum ExportStatus { Successful, Error}
    public enum SourceExportModes { Target, Source }

    public readonly ReadOnlyRowCollection Rows;
    public readonly string FilterName;
    public readonly string TargetPath;
    public readonly string SkeletonDir;
    public readonly DocumentExportInfo DocumentExportInfo;
    public readonly SourceExportModes SourceExportMode;
    /// <summary>
    /// The constructor does not set this, so a new task starts as Successful, the enum's zero
    /// value, until the exporter records otherwise.
    /// </summary>
    public ExportStatus Status;
    public Exception ExportError;

    public TagDefinition TagDefinition;
    /// <summary>
    /// Declared with the Sdk type, not the same-named options class in this namespace.
    /// </summary>
    public Sdk.ExportUnfinishedDocumentOptions UnfinishedDocumentOptions;

    public ExportTask(ReadOnlyRowCollection rows, string filterName, string targetPath, string skeletonDir, DocumentExportInfo documentExportInfo, TagDefinition tagDefinition, Sdk.ExportUnfinishedDocumentOptions unfinishedDocumentOptions, SourceExportModes sourceExportMode = SourceExportModes.Target) {
      Rows = rows;
      TargetPath = targetPath;
      SkeletonDir = skeletonDir;
      this.DocumentExportInfo = documentExportInfo;
      FilterName = filterName;
      TagDefinition = tagDefinition;
      UnfinishedDocumentOptions = unfinishedDocumentOptions;
      SourceExportMode = sourceExportMode;
    }
  }
}
