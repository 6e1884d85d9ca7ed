/*
 * Collects documents added through AddDocument into one export unit with an empty target path,
 * counted as a single progress step whatever its size, whose Dispose deletes nothing.
 */
using System.IO.Abstractions;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.BilingualFormat;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Sdk.Export
{
    public class TwoColumnRtfSingleFileExportUnit : ExportUnitBase
    {
        public TwoColumnRtfSingleFileExportUnit()
            : base("", null)
        {
        }

        public void AddDocument(DocumentInfo docInfo)
        {
            // Each document gets no skeleton directory and a null export path.
            content.Add(
                new Document(docInfo, null)
                {
                    ExportPath = null
                });
        }

        public override bool CanBeExported => true;

        public override bool HasSkeletonFilesPhysically => true;

        public override int ProgressCost => 1;

        public override void Dispose()
        {
        }
    }
}
