using RentaZo.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.QA.QAAddins
{
    /// <summary>
    /// The rows of one document handed to QA add-ins, with what an exporter needs to write them out.
    /// </summary>
    public class DocumentToExport
    {
        public readonly Guid DocumentGuid;
        public readonly string DocumentName;
        public readonly LanguagePair LangPair;
        public readonly string FilterName;
        public readonly string SkeletonStorageDir;
        public readonly Guid BirthId;
        public readonly List<TranslationRowToExport> Rows = new List<TranslationRowToExport>();

        public DocumentToExport(Guid documentGuid, string documentName, LanguagePair langPair, string filterName, string skeletonStorageDir, Guid birthId)
        {
            DocumentGuid = documentGuid;
            DocumentName = documentName;
            LangPair = langPair;
            FilterName = filterName;
            SkeletonStorageDir = skeletonStorageDir;
            BirthId = birthId;
        }
    }
}
