// Missing from the first commit (no part holds it): the base of an entry's history items (VersionControlTypes),
// built from when and by whom the entry changed.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public abstract class TBEntryHistoryBase
    {
        protected DateTime modified;
        protected string modifier;

        public DateTime Modified => modified;
        public string Modifier => modifier;

        protected TBEntryHistoryBase(DateTime modified, string modifier)
        {
            this.modified = modified;
            this.modifier = modifier;
        }
    }
}
