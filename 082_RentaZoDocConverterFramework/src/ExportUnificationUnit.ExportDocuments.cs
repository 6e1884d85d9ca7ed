using System;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// What the unit's file (of the older IMultiDocConfig contract, which took its FileLangPair list) lacks for
    /// 148's IMultiDocConfig.UniteExports: the exported documents as ExportUnitBase.Document. Each is a local
    /// document record holding the pair's document id, target language and name, with the exported file as its
    /// export path (what the filters' merges read: the path and the language).
    /// </summary>
    public partial class ExportUnificationUnit
    {
        private static ExportUnitBase.Document toExportDocument(FileLangPair pair)
        {
            var staticInfo = new DocumentStaticInfo(pair.DocId, pair.LangCode, DocumentTypes.Local, null, Guid.Empty, Guid.Empty,
                null, null, pair.SkeletonStorageDir != null, Guid.Empty, Guid.Empty, null, null, TimeStamp.MinValue);
            var docInfo = new DocumentInfo(staticInfo, new DocumentDynamicInfo(pair.DocumentName), new SegmentCounts(), new DocumentComments(), null, null);
            return new ExportUnitBase.Document(docInfo, pair.SkeletonStorageDir) { ExportPath = pair.FilePath };
        }
    }
}
