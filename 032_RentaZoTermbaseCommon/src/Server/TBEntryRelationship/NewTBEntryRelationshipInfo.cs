/*
 * Serializable request to create one relationship between two entries of a termbase, with its
 * type. All four fields are set by the constructor.
 */
using System;

namespace RentaZo.Termbase.Common.Server.TBEntryRelationship
{
    [Serializable]
    public class NewTBEntryRelationshipInfo
    {
        private Guid tbGuid;
        private TBEntryRelationshipType relationshipType;
        private int sourceEntryID;
        private int targetEntryID;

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

        /// <summary>
        /// Unlike the delete request, the relationship type comes second here, ahead of the source
        /// and target entry ids.
        /// </summary>
        public NewTBEntryRelationshipInfo(Guid tbGuid, TBEntryRelationshipType relationshipType, int sourceEntryId, int targetEntryId)
        {
            this.tbGuid = tbGuid;
            this.relationshipType = relationshipType;
            this.sourceEntryID = sourceEntryId;
            this.targetEntryID = targetEntryId;
        }
    }
}
