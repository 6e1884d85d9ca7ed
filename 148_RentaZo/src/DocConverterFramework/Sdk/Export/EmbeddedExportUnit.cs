/*
 * Groups a parent document with its embedded child documents for one export. AddParent records the
 * parent and gives it the unit's target path. AddChild gives each child a temporary export path.
 * AddParent must be called before exporting, reading or setting TargetFilePath, or disposing,
 * since those members read ParentDocument. Export order puts every child before the parent, and
 * Dispose deletes only the children's export files.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using RentaZo.CoreStructures;
using RentaZo.Common;
using System.IO;

using Bridarix.Utils;
using System.Linq;

namespace RentaZo.DocConverterFramework.Sdk.Export
{
    public class EmbeddedExportUnit : ExportUnitBase
    {
        public DocumentInfo ParentDocument;

        public EmbeddedExportUnit(string targetFilePath, IEnumerable<PostProcessAction> postProcessActions)
            : base(targetFilePath, postProcessActions)
        {
        }

        public void AddParent(DocumentInfo docInfo, string skeletonDir)
        {
            // A second call throws, so a unit has at most one parent.
            if (ParentDocument != null)
                throw new InvalidOperationException();

            content.Add(new Document(docInfo, skeletonDir)
            {
                ExportPath = targetFilePath
            });

            ParentDocument = docInfo;
        }

        public void AddChild(DocumentInfo docInfo, string skeletonDir)
        {
            string ext = null;
            // Only the extension of the child's ExportPath is passed on; ext stays null when there
            // is none.
            if (docInfo.ExportPath != null)
                ext = Path.GetExtension(docInfo.ExportPath);

            content.Add(new Document(docInfo, skeletonDir)
            {
                ExportPath = TempPathHelper.GetTempFileNameC(ext)
            });
        }

        public override int ProgressCost
        {
            get
            {
                // Cost is one per document, parent included.
                return content.Count;
            }
        }


        public override IEnumerable<Document> ContentInDesiredOrderOfExport()
        {
            foreach (Document doc in content)
                if (doc.DocId != ParentDocument.DocumentGuid)
                    yield return doc;

            // Single throws unless exactly one document has the parent's id, so the parent is
            // yielded last.
            yield return content.Single(x => x.DocId == ParentDocument.DocumentGuid);
        }

        public override string TargetFilePath
        {
            get
            {
                if (!content.Exists(c => c.DocId == ParentDocument.DocumentGuid))
                    throw new Exception("No parent document.");

                return targetFilePath;
            }

            set
            {
                // The field is updated before the search, so it keeps the new value even when the
                // throw below fires.
                targetFilePath = value;

                foreach (Document doc in content)
                    if (doc.DocId == ParentDocument.DocumentGuid)
                    {
                        doc.ExportPath = value;
                        return;
                    }

                throw new Exception("No parent document.");
            }
        }

        public IEnumerable<Document> GetChildDocuments()
        {
            foreach (Document doc in content)
                if (doc.DocId != ParentDocument.DocumentGuid)
                    yield return doc;
        }

        public override void Dispose()
        {
            foreach (Document doc in content)
                if (doc.DocId != ParentDocument.DocumentGuid)
                    doc.DeleteExportFile();
        }
    }
}
