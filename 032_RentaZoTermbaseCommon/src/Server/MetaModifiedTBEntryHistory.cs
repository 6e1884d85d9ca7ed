// Missing from the first commit (VersionControlTypes.cs holds only the entry-created/-deleted items): an item of an
// entry's history. Fields from 167's protobuf registration, constructor from 044's TBEntryHistoryFactory,
// properties from 032's TBEntryHtmlFormatterBase.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class MetaModifiedTBEntryHistory : TBEntryHistoryBase
    {
        private string langCode;
        private string term;
        private string metaName;
        private object metaOldValue;
        private object metaNewValue;
        private MetaLevel level;

        public MetaModifiedTBEntryHistory(DateTime modified, string modifier, string langCode, string term, string metaName, object metaOldValue, object metaNewValue, MetaLevel level)
            : base(modified, modifier)
        {
            this.langCode = langCode;
            this.term = term;
            this.metaName = metaName;
            this.metaOldValue = metaOldValue;
            this.metaNewValue = metaNewValue;
            this.level = level;
        }

        public string LangCode => langCode;
        public string Term => term;
        public string MetaName => metaName;
        public object MetaOldValue => metaOldValue;
        public object MetaNewValue => metaNewValue;
        public MetaLevel Level => level;
    }
}
