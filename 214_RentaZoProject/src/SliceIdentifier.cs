/*
 * Wraps a document slice so it can serve as a dictionary key, as in SliceResults. Equality and
 * hash code use only SliceId, so wrappers of two different slice objects with the same id count as
 * one key. CreateIfSliceOrNull maps a null slice to a null identifier, which callers pass on as
 * the no-slice case, while the private constructor throws on null.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.Project {
	[Serializable]
	public class SliceIdentifier : IEquatable<SliceIdentifier> {
		public readonly IDocumentSliceInfo SliceInfo;
		public Guid SliceId { get { return SliceInfo.SliceId; } }

		private SliceIdentifier( IDocumentSliceInfo sliceInfo ) {
			if( sliceInfo == null )
				throw new ArgumentNullException();
			this.SliceInfo = sliceInfo;
		}

		public static SliceIdentifier CreateIfSliceOrNull( IDocumentSliceInfo sliceInfo ) {
			if( sliceInfo == null )
				return null;
			else
				return new SliceIdentifier( sliceInfo );
		}

		#region IEquatable<SliceIdentifier> Members

		public bool Equals( SliceIdentifier other ) {
			return !ReferenceEquals( other, null ) && this.SliceId == other.SliceId;
		}

		#endregion

		#region Object overrides

		public override bool Equals( object obj ) {
			return obj is SliceIdentifier && this.Equals( (SliceIdentifier)obj );
		}

		public override int GetHashCode() {
			return this.SliceId.GetHashCode();
		}
		#endregion
	}
}
