using System;


namespace RentaZo.CoreStructures
{
	// Return type for a Segment method that attempts to perform a string operation with a greater class member string (e.g. replace, remove or insert...) on a Segment, 
	// but the result of the method may contain corrupted tag formings in either markup or plain segments
	public class SegmentReplaceResult
	{
		/// <summary>
		/// Shared failure instance: spoiled formatting, no segment, length -1.
		/// </summary>
		public static readonly SegmentReplaceResult Unsuccessful = new SegmentReplaceResult( true, null, -1, -1 );

		// The bool value will always be true if the Segment field is null. 
		// The bool value will be false if the Segment does not contain tag formatting in its markup or plain segment.
		// If there are tag parts in the plain text, then the bool value is true if and only if the replace fails, or creates bad tag formatting.
		// This indicates that the tags did not align perfectly with what we are trying to replace, now we are warning the caller code.
		public readonly bool FormattingSpoiled;

		// If the replace is performed without corrupting tag formattings, the field contains the replaced segment. If the operation failed, then the Segment is null
		public readonly Segment Segment;

		public bool Succeeded { get { return Segment != null; } }

		// field value indicates the length of the replaced string , -1 if the operation failed
		public readonly int Length;
		public readonly int ExpandedLength;

		/// <summary>
		/// A successful result needs a non-negative length; a failed one may carry any length.
		/// </summary>
		public SegmentReplaceResult( bool formattingSpoiled, Segment segment, int length, int expandedLength = -1 )
		{
			if ( ( segment != null ) && ( length < ( int )0 ) )
				throw new ArgumentOutOfRangeException( "length", "Length cannot be less than 0 when segment is not null" );

			FormattingSpoiled = formattingSpoiled;
			Segment = segment;
			Length = length;
			ExpandedLength = expandedLength;
		}

		public bool Equals( SegmentReplaceResult obj ) {
			if ( obj == null ) {
				return false;
			}
			// Segment.Equals(object, object) is the static object equality, so two null segments
			// compare equal.
			return ( this.FormattingSpoiled.Equals( obj.FormattingSpoiled ) && Segment.Equals( this.Segment, obj.Segment ) && this.Length.Equals( obj.Length ) && this.ExpandedLength.Equals( obj.ExpandedLength ) );
		}

		public override bool Equals( object obj ) {
			return this.Equals( obj as SegmentReplaceResult );
		}

		public override int GetHashCode() {
			int hash = 19;
			hash = hash * 31 + this.FormattingSpoiled.GetHashCode();
			// A null segment adds nothing to the hash, keeping it consistent with Equals on failed
			// results.
			if ( Segment != null )
				hash = hash * 31 + this.Segment.GetHashCode();
			hash = hash * 31 + this.Length.GetHashCode();
			hash = hash * 31 + this.ExpandedLength.GetHashCode();
			return hash;
		}
	}
}
