/*
 * Finds words of two or more characters in which every character is an uppercase letter. Each one
 * becomes an acronym hit whose source and target are the same subsegment.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using Bridarix.Utils;

namespace RentaZo.Translation
{
	/// <summary>
	/// This class recognizes acronyms in the source segment.
	/// </summary>
	public class AcronymRecognizer
	{
		/// <summary>
		/// Runs the private lookup through ChangeTrackedLookupExecuter and passes
		/// performOnOriginalView on to it.
		/// </summary>
		public static AcronymHit[] Lookup( Segment sourceSegment, bool performOnOriginalView = false )
		{
			return ChangeTrackedLookupExecuter.Instance.Lookup<RentaZo.TranslationEnvironment.Common.AcronymHit>(
				sourceSegment, lookup, performOnOriginalView );
		}

		private static AcronymHit[] lookup( Segment sourceSegment )
		{
			List<AcronymHit> hits = new List<AcronymHit>();

			//kereses szavakra
			int i;
			bool allUpper = true;
			AnalyzedSegment aSegment = AnalyzedSegment.BuildWords( sourceSegment );
			foreach( AnalyzedSegment.Word w in aSegment.Words )
			{
				allUpper = true;
				if( w.Length >= 2 )
				{
					// char.IsUpper is false for digits and punctuation, so a word such as "A1" is
					// not taken as an acronym.
					for( i = w.Start; w.Start + w.Length <= sourceSegment.FinalView.PlainText.Length && i < w.Start + w.Length && allUpper; i++ )
					{
						if( !char.IsUpper( sourceSegment.FinalView.PlainText[ i ] ) )
							allUpper = false;
					}

					if( allUpper )
					{
						// Word positions are in the final plain text, so they are mapped to
						// final-view positions before the subsegment is cut.
						IntRange range = sourceSegment.FinalPlainTextRange2FinalRange( IntRange.CreateFromStartLength( w.Start, w.Length ) );
						Segment subsegment = sourceSegment.Subsegment( range.Start, range.Length );

						hits.Add( new AcronymHit( subsegment, subsegment, (CharIndex)range.Start, range.Length ) );
					}
				}
			}

			return hits.ToArray();
		}
	}
}
