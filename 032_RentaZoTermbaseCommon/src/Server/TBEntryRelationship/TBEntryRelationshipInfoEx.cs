/*
 * Serializable relationship record that carries the full target entry object instead of its id,
 * together with the termbase GUID and relationship type.
 */
using System;

namespace RentaZo.Termbase.Common.Server.TBEntryRelationship
{
    [Serializable]
    public class TBEntryRelationshipInfoEx
    {
        private Guid tbGuid;
        private TBEntryRelationshipType relationshipType;
        private TBEntry targetEntry;

        public Guid TBGuid
        {
            get => tbGuid;
            set => tbGuid = value;
        }

        public TBEntryRelationshipType RelationshipType
        {
            get => relationshipType;
            set => relationshipType = value;
        }

        public TBEntry TargetEntry
        {
            get => targetEntry;
            set => targetEntry = value;
        }

        /// <summary>
        /// taretEntry is stored by reference, so changes to that entry object are visible through
        /// TargetEntry.
        /// </summary>
        public TBEntryRelationshipInfoEx(Guid tbGuid, TBEntryRelationshipType relationshipType, TBEntry taretEntry)
        {
            this.tbGuid = tbGuid;
            this.relationshipType = relationshipType;
            this.targetEntry = taretEntry;
        }
    }
}
