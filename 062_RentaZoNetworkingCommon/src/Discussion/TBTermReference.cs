using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A term of a termbase entry.</summary>
    [Serializable]
    public class TBTermReference : TBEntryReference
    {
        public TBTermReference(Guid tbGuid, int entryID, int termID) : base(tbGuid, entryID)
        {
            TermID = termID;
        }

        public int TermID { get; set; }
    }
}
