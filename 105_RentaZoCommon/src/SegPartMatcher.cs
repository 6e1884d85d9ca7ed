using System;

namespace RentaZo.Common
{
	//This class "matches" the PartIDs of the source segment and the target segment.
	//
	//The algorithm:
	//We read the parts of the source segment group by group, and paste their IDs (cut at the
	//first 'A' or 'B') into the target segment parts group by group.
	//If we run out of source segment parts, but there are still target segment parts, then we
	//paste the last ID into them.
	//If the last source segment part has "HasFollowingObject" set to true, then we make the last
	//target segment part have also "HasFollowingObject" set to true.
	
	public class SegPartMatcher
	{
		/// <summary>
		/// Both segments need at least one part; empty part arrays would make the indexing below
		/// fail.
		/// </summary>
		public static void MatchSegPartsSourceToTarget ( Segment src, Segment trg )
		{
			SegmentPart[] srcParts = src.SegmentParts;
			SegmentPart[] trgParts = trg.SegmentParts;
			int srcIndex = 0;
			int trgIndex = 0;
			string markX;

			while( true )
			{
				// Moves to the last part of the current source group: the first part with
				// HasFollowingObject set, or the last part overall.
				while( !srcParts[ srcIndex ].HasFollowingObject && srcIndex != srcParts.Length - 1 )
				{
					srcIndex++;
				}
				//set the mark-x
				markX = srcParts[ srcIndex++ ].PartID.ToUpper( System.Globalization.CultureInfo.InvariantCulture );
				//for the QTExport we need to be sure, that the fix is editable
				int i = markX.IndexOf( 'A' );
				// The cut happens only when the letter is past the first character; an ID that
				// starts with 'A' or 'B' is kept whole.
				if( i > 0 )
				{
					markX = markX.Substring( 0, i );
				}
				i = markX.IndexOf( 'B' );//this is plain hack
				if( i > 0 )
				{
					markX = markX.Substring( 0, i );
				}
				//update the target parts
				while( true )
				{
					// Every part in the current target group takes the ID; the group ends at a
					// part with HasFollowingObject set or at the last part.
					trgParts[ trgIndex ].PartID = markX;
					if( trgIndex == trgParts.Length - 1 )
					{
						trgIndex++;
						break;
					}
					if( trgParts[ trgIndex++ ].HasFollowingObject )
					{
						break;
					}
				}

				if( srcIndex >= srcParts.Length || trgIndex >= trgParts.Length )
				{
					break;
				}
			}
			// Target parts left over after the source runs out take the last ID used.
			while( trgIndex < trgParts.Length )
			{
				trgParts[ trgIndex++ ].PartID = markX;
			}
			if( trgParts.Length != 0 && srcParts.Length != 0 && srcParts[ srcParts.Length - 1 ].HasFollowingObject )
			{
				trgParts[ trgParts.Length - 1 ].HasFollowingObject = true;
			}
		}
	}
}
