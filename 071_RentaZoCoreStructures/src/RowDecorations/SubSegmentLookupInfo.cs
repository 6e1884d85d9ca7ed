/*
 * Describes a piece of a segment, given by start and length, tagged with a string ID. Identity
 * rests on the ID alone: ==, !=, Equals and GetHashCode use only Id, so two infos at different
 * positions with the same ID are equal. Instances round-trip through the compact binary format,
 * where a flag records whether an ID follows the two numbers.
 */
using Bridarix.Utils.Serialization;
using System;


namespace RentaZo.CoreStructures.RowDecorations
{
    public class SubSegmentLookupInfo : ICompactSerializable
    {
        public CharIndex StartPos { get; private set; }
        public int Length { get; private set; }
        public String Id { get; private set; }

        public SubSegmentLookupInfo(
            CharIndex startPos,
            int length,
            String id)
        {
            StartPos = startPos;
            Length = length;
            Id = id;
        }

        public SubSegmentLookupInfo Clone()
        {
            return new SubSegmentLookupInfo(StartPos, Length, Id);
        }

        public void SetIDFromTBNameAndEntryID(String tbName, int entryID)
        {
            // For example, tbName "Main" and entryID 42 give "TB#Main-TB#42".
            Id = "TB#" + tbName + "-TB#" + entryID.ToString();
        }

        public static bool operator ==(SubSegmentLookupInfo a, SubSegmentLookupInfo b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                // ReferenceEquals covers the case where both are null; the casts to object below
                // test for null without calling this operator again.
                return true;
            }

            // If one is null, but not the other, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return a.Id == b.Id;
        }

        public static bool operator !=(SubSegmentLookupInfo a, SubSegmentLookupInfo b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            // A null Id hashes to 0, consistent with two null-ID infos comparing equal.
            return Id == null ? 0 : Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SubSegmentLookupInfo))
                return false;

            return this == (SubSegmentLookupInfo)obj;
        }

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            // Flag 1 is set only for a non-empty ID, so an empty Id is not written and loads back
            // as null.
            if (!String.IsNullOrEmpty(Id))
                helper.SetFlag(1);
            helper.SaveFlags();
            buf.WriteCompactNumber(StartPos.Value);
            buf.WriteCompactNumber(Length);
            if (!String.IsNullOrEmpty(Id))
                buf.WriteString(Id);
        }

        public SubSegmentLookupInfo(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);
            StartPos = buf.ReadCompactNumber();
            Length = buf.ReadCompactNumber();
            // Reads follow the save order: flags in the helper, then start, length and the
            // optional ID.
            if (helper.IsFlagSet(1))
                Id = buf.ReadString();
            else
                Id = null;

            if (helper.GetSkipBytes())
                helper.SkipToEndOfSkipRegion();
        }
        #endregion

    }
}
