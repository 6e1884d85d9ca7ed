/*
 * Value object that pairs a change-tracking range with two flags: whether the tag marks a deletion
 * and whether it opens or closes the range. Two instances are equal when the range and both flags
 * match, and the hash combines the same three values so that equal instances hash alike.
 */
using RentaZo.CoreStructures;
using System;

namespace RentaZo.DocConverters.XML
{
	public class ChangeTrackTagInfo
	{
		public readonly RentaZo.CoreStructures.ChangeTrackRange ChangeTrackRange;

		public readonly bool IsDeletion;
		public readonly bool IsOpen;

		public ChangeTrackTagInfo(RentaZo.CoreStructures.ChangeTrackRange changeTrackRange, bool isDeletion, bool isOpen)
		{
			this.ChangeTrackRange = changeTrackRange;
			this.IsDeletion = isDeletion;
			this.IsOpen = isOpen;
		}

		public bool Equals(ChangeTrackTagInfo obj)
		{
			if (obj == null)
			{
				return false;
			}

			return RentaZo.CoreStructures.ChangeTrackRange.Equals(this.ChangeTrackRange, obj.ChangeTrackRange)
				&& this.IsDeletion == obj.IsDeletion
				&& this.IsOpen == obj.IsOpen;
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as ChangeTrackTagInfo);
		}

		public override int GetHashCode()
		{
			// http://stackoverflow.com/a/1646913
			int hash = 19;
			// A null range is skipped, so hashing never dereferences it.
			if (ChangeTrackRange != null)
			{
				hash = hash * 31 + ChangeTrackRange.GetHashCode();
			}
			hash = hash * 31 + IsDeletion.GetHashCode();
			hash = hash * 31 + IsOpen.GetHashCode();
			return hash;
		}
	}
}
