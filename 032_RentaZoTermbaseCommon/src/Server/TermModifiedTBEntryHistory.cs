// Missing from the first commit (VersionControlTypes.cs holds only the entry-created/-deleted items): an item of an
// entry's history. Fields from 167's protobuf registration, constructor from 044's TBEntryHistoryFactory,
// properties from 032's TBEntryHtmlFormatterBase.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class TermModifiedTBEntryHistory : TBEntryHistoryBase
    {
        private string langCode;
        private string termOld;
        private string termNew;

        public TermModifiedTBEntryHistory(DateTime modified, string modifier, string langCode, string termOld, string termNew)
            : base(modified, modifier)
        {
            this.langCode = langCode;
            this.termOld = termOld;
            this.termNew = termNew;
        }

        public string LangCode => langCode;
        public string TermOld => termOld;
        public string TermNew => termNew;
    }
}
