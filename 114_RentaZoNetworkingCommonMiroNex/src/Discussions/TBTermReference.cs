/*
 * Points to a single term by entry id and term id and carries that term's language and text as a
 * TBTermExtract. The Guid and name pass to TermbaseReference.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TBTermReference : TermbaseReference
    {
        [DataMember]
        public int EntryID { get; private set; }

        [DataMember]
        public int TermID { get; private set; }

        [DataMember]
        public TBTermExtract Term { get; private set; }

        public TBTermReference(Guid tbGuid, string tbName, int entryId, int termId, TBTermExtract term)
            : base(tbGuid, tbName)
        {
            EntryID = entryId;
            TermID = termId;
            Term = term;
        }
    }
}
