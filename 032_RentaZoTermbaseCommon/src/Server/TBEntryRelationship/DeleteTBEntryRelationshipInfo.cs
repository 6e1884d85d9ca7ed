/*
 * Serializable request naming one relationship to delete. It holds the termbase GUID, the source
 * and target entry ids and the relationship type. All four fields are set by the constructor and
 * can be reassigned through the properties.
 */
using System;

namespace RentaZo.Termbase.Common.Server.TBEntryRelationship
{
    [Serializable]
    public class DeleteTBEntryRelationshipInfo
    {
        private Guid tbGuid;
        private int sourceEntryID;
        private int targetEntryID;
        private TBEntryRelationshipType relationshipType;

        public Guid TBGuid
        {
            get => tbGuid;
            set => tbGuid = value;
        }

        public int SourceEntryID
        {
            get => sourceEntryID;
            set => sourceEntryID = value;
        }

        public int TargetEntryID
        {
            get => targetEntryID;
            set => targetEntryID = value;
        }

        public TBEntryRelationshipType RelationshipType
        {
            get => relationshipType;
            set => relationshipType = value;
        }

        /// <summary>
        /// sourceEntryId comes before targetEntryId; both are ints, so swapping them compiles but
        /// names the relationship in the other direction.
        /// </summary>
        public DeleteTBEntryRelationshipInfo(Guid tbGuid, int sourceEntryId, int targetEntryId, TBEntryRelationshipType relationshipType)
        {
            this.tbGuid = tbGuid;
            this.sourceEntryID = sourceEntryId;
            this.targetEntryID = targetEntryId;
            this.relationshipType = relationshipType;
        }

    }
}
