using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>An entry of a termbase.</summary>
    [Serializable]
    public class TBEntryReference : TermbaseReference
    {
        public TBEntryReference(Guid tbGuid, int entryID) : base(tbGuid)
        {
            EntryID = entryID;
        }

        public int EntryID { get; set; }
    }
}
