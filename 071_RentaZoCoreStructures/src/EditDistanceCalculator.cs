using RentaZo.CoreStructures;

using System;

namespace RentaZo.CoreStructures {

	public static class EditDistanceCalculator {

		public static int EditDistanceOfSegments( Segment a, Segment b ) {
			return EditDistanceOfStrings( a.FinalView.PlainText, b.FinalView.PlainText );
		}

		public static EditDistance EditDistanceResultOfSegments( Segment a, Segment b ) {
			// Example: "kitten" and "sitting" give distance 3 and a maximum length of 7, so 3 / 7
			// ≈ 0.43.
			var maxSegLength = a.FinalView.PlainText.Length > b.FinalView.PlainText.Length ? a.FinalView.PlainText.Length : b.FinalView.PlainText.Length;
			var editDist =  EditDistanceOfStrings( a.FinalView.PlainText, b.FinalView.PlainText );
			EditDistance result = new EditDistance {  AbsoluteEditDistance = editDist,
													  NormalizedEditDistance = editDist <= 0 ? 0.0 : (double)((double)editDist / (double)maxSegLength) };
			return result; 
		}
		public static double NormalizedEditDistanceOfSegments( Segment a, Segment b ) {
			return NormalizedEditDistanceOfStrings( a.FinalView.PlainText, b.FinalView.PlainText );
		}

		public static double NormalizedEditDistanceOfStrings( string a, string b ) {
			double normalized = 0.0;
			var maxStrLength = a.Length > b.Length ? a.Length : b.Length;
			var editDist = EditDistanceOfStrings( a, b );
			if ( editDist > 0.0 )
				normalized = editDist / (double)maxStrLength;
			return normalized;
		}

		/// <summary>
		/// Levenshtein distance with unit costs for insert, delete and substitute. Null is treated
		/// like empty. Memory is (|a|+1)·(|b|+1) ints.
		/// </summary>
		public static int EditDistanceOfStrings( string a, string b )
		{
			// Handle the boundaries of the strings
			if (  string.IsNullOrEmpty( a ) ){
				if ( !String.IsNullOrEmpty( b ) ){										
					return b.Length; //sequence with only insert ops																
				} else {					
					return 0;																
				}
			}

			if ( string.IsNullOrEmpty( b ) ) {
				if ( !String.IsNullOrEmpty( a ) ) {			
					return a.Length; //sequence with only insert ops																								
				} else {					
					return 0;
				}
				
			}

			var indA = a.Length + 1; // first index is for the matrix, while we want the actual length of a substring of a , since strings are zero indexed, we need to add 1, 
									 // so we can store both transformations with a length of 0 for both a and b. Where this transformation is
									 // the empty segment, and the total edit distance is inserting all characters of the one non-empty segment.
			var indB = b.Length + 1; // second index is for the matrix 
			var D = new int[indA, indB];
			int cost; //cost for the subsegment only substitution ops (LevenshteinDistance)
			int costDeletion;
			int costInsertion;
			int costSubstitution;

			// We initialize the matrix with the shortest (empty) string on the remaining 0-th column and the 0-ths row. This is because if one of the substrings
			// has a length of 0 ( no characters at all), then the edit distance is simply inserting all characters of the other substring.
			for ( var i = 0; i < indA; i++ )
				D[i, 0] = i;
			for ( var i = 0; i < indB; i++ )
				D[0, i] = i;

			for ( var ind1 = 1; ind1 < indA; ind1++ ) {
				for ( var ind2 = 1; ind2 < indB; ind2++ ) {	
				
					// Cost is 1 when the characters differ and 0 when they match.
					cost = Convert.ToInt32( a[ind1 - 1] != b[ind2 - 1] );

					costDeletion = D[ind1 - 1, ind2] + 1;
					costInsertion = D[ind1, ind2 - 1] + 1;
					costSubstitution = D[ind1 - 1, ind2 - 1] + cost;

					D[ind1, ind2] = Math.Min(Math.Min( costDeletion, costInsertion), costSubstitution);

				}
			}

			return D[a.Length , b.Length ];
		}
	}
}
