/*
 * Points to one entry by its integer id and carries an extract of that entry's terms. The Guid and
 * name go to TermbaseReference.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TBEntryReference : TermbaseReference
    {
        [DataMember]
        public int EntryID { get; private set; }

        [DataMember]
        public TBEntryExtract Entry { get; private set; }

        public TBEntryReference(Guid tbGuid, string tbName, int entryId, TBEntryExtract entry) : base(tbGuid, tbName)
        {
            EntryID = entryId;
            Entry = entry;
        }
    }
}
