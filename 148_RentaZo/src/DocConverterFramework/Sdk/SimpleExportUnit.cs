using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// A document that can be exported directly (without unification).
    /// </summary>
    public class SimpleExportUnit : ExportUnitBase
    {
        public SimpleExportUnit(DocumentInfo docInfo, string projectDir, string targetFilePath, IEnumerable<PostProcessAction> postProcessActions ) : base(targetFilePath, postProcessActions)
        {
            // The document's export path is the target file itself, so no merge or copy is needed.
            content.Add(new Document(docInfo, docInfo.GetDocumentStorageDirectoryPath(projectDir)) { ExportPath = targetFilePath });
        }

        public override string TargetFilePath
        {
            get
            {
                return targetFilePath;
            }
            set
            {
                targetFilePath = value;
                // Keeps the single document's ExportPath in step with the target; throws if
                // content does not hold exactly one document.
                content.Single().ExportPath = value;
            }
        }

        public override void Dispose()
        {
            // Do not delete this single file, it is the export target itself
        }
    }
}
