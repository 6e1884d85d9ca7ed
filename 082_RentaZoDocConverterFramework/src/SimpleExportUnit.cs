using RentaZo.CoreStructures;
using System.Collections.Generic;
using System.Linq;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older {
  public class SimpleExportUnit : ExportUnitBase {
    /// <summary>
    /// A single document whose export path is the final target file, with no temp file in between.
    /// </summary>
    public SimpleExportUnit(DocumentInfo docInfo, string projectDir, string targetFilePath, IEnumerable<PostProcessAction> postProcessActions)
      : base(targetFilePath, postProcessActions) {
      content.Add(new Document(docInfo, docInfo.GetDocumentStorageDirectoryPath(projectDir)) {
        ExportPath = targetFilePath,
      });
    }

    /// <summary>
    /// Reads and writes the document's export path, so the unit and its document can never
    /// disagree.
    /// </summary>
    public override string TargetFilePath {
      get { return content.Single().ExportPath; }
      set { content.Single().ExportPath = value; }
    }

    /// <summary>
    /// The file at the export path is the final result, so it must survive disposal.
    /// </summary>
    public override void Dispose()
    {
      // We do not remove the export file path in a destructor.
    }
  }
}
