/*
 * Puts every given document into one export unit with an empty target path and no post-process
 * actions. Each document gets a null skeleton directory and a null export path. The unit counts as
 * one progress step however many documents it holds.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.BilingualFormat;
using RentaZo.Common;
using System.IO.Abstractions;

namespace RentaZo.DocConverterFramework.Sdk.Export
{
    public class TableDocxSingleFileExportUnit : ExportUnitBase
    {
        public TableDocxSingleFileExportUnit(IReadOnlyCollection<DocumentInfo> documentInfos)
            : base(string.Empty, null)
        {
            content.AddRange(
                documentInfos.Select(
                    info => new Document(info, null)
                            {
                                ExportPath = null
                            }));
        }

        public override bool CanBeExported => true;

        public override bool HasSkeletonFilesPhysically => true;

        public override int ProgressCost => 1;

        public override void Dispose()
        {
        }
    }
}
