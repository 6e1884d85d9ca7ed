/*
 * Pairs a relationship type with the entry it points to. Because the class is [Serializable],
 * binary serialization of it also serializes the referenced TBEntry.
 */
using System;

namespace RentaZo.Termbase.Common
{
    [Serializable()]
    public class TBEntryRelationshipInfo
    {
        private TBEntryRelationshipType relationshipType;

        public TBEntryRelationshipType RelationshipType
        {
            get { return relationshipType; }
            set { relationshipType = value; }
        }

		private TBEntry targetEntry;

		public TBEntry TargetEntry
		{
			get { return targetEntry; }
			set { targetEntry = value; }
		}

        public TBEntryRelationshipInfo(TBEntryRelationshipType relationshipType, TBEntry taretEntry)
        {
            this.relationshipType = relationshipType;
            this.targetEntry = taretEntry;
        }
    }
}
