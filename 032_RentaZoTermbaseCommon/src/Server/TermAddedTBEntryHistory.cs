// Missing from the first commit (VersionControlTypes.cs holds only the entry-created/-deleted items): an item of an
// entry's history. Fields from 167's protobuf registration, constructor from 044's TBEntryHistoryFactory,
// properties from 032's TBEntryHtmlFormatterBase.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class TermAddedTBEntryHistory : TBEntryHistoryBase
    {
        private string langCode;
        private string term;

        public TermAddedTBEntryHistory(DateTime modified, string modifier, string langCode, string term)
            : base(modified, modifier)
        {
            this.langCode = langCode;
            this.term = term;
        }

        public string LangCode => langCode;
        public string Term => term;
    }
}
