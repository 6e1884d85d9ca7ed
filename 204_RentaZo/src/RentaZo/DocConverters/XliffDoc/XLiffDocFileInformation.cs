/*
 * Pairs a target language, built from its code, with a read-only snapshot of original names whose
 * count is the file tag number.
 */
using RentaZo.Common;
using RentaZo.DocConverters.XliffDoc.Properties;
using RentaZo.Languages;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RentaZo.DocConverters.XliffDoc
{
    class XLiffDocFileInformation
    {
        public ReadOnlyCollection<string> OriginalNames;
        public Language TargetLanguage;
        public int FileTagNumber
        {
            get { return OriginalNames.Count; }
        }
        public XLiffDocFileInformation(string targetLangCode, IEnumerable<string> originalNames)
        {
            TargetLanguage = new Language(targetLangCode);
            // The List copy keeps later changes to the passed sequence from showing through.
            OriginalNames = new ReadOnlyCollection<string>(new List<string>(originalNames));
        }
    }
}
