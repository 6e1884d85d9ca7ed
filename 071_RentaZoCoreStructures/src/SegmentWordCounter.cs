using System;
using System.Linq;

using RentaZo.CoreStructures.Statistics;

namespace RentaZo.CoreStructures {

	/// <summary>
	/// Provides word count functionality for machine analysis
	/// </summary>
	public static class WordCounter 
	{

		/// <summary>
		/// Always uses rentaZo options and counts whitespace as characters.
		/// </summary>
		public static void CountSegmentWordsAndCharsForDocumentSize( Segment segment, out int wordCount, out int charCount ) {
			var options = WordCountOptions.CreateRentaZo();
			var counts = CountSegmentWordsForStatistics( segment, options , true);
			wordCount = counts.WordCount;
			charCount = counts.CharCount;
		}


		/// <summary>
		/// Count words with a specific word count mode in a segment
		/// </summary>
		public static WordCounts CountSegmentWordsForStatistics( Segment segment, WordCountOptions options, bool includeWhitespacesInCharCount = true ) {
			// Segments rejected by the filter yield all-zero counts.
			if ( !WordCounterHelper.FilterSegment( segment, options ) )
			  return new WordCounts();

			var counts = countWords( segment , options );
			counts.CharCount = countCharacters( segment , includeWhitespacesInCharCount);				
			return counts;
		}

		/// <summary>
		/// Count the words in the segment using rentaZo mode word count.
		/// </summary>
		/// <param name="segment">Segment to count</param>
		/// <returns>Number of words in the segment</returns>
		public static int CountNrOfWordsInSegment(Segment segment) {
			if ( !WordCounterHelper.FilterSegment( segment, WordCountOptions.CreateRentaZo() ) )
			   return 0;

			//We are not filtering for words, just returning the total count
			return AnalyzedSegment.BuildWords( segment ).Words.Count( ( word ) => word.Length != 0 );
		}

		/// <summary>
		/// Count the number of characters in a qualified segment using rentaZo word count mode. 
		/// The result will not include the whitespaces only if includeWhitespacesInCharCount is set to false. 
		/// </summary>
		/// <param name="segment">Segment to count.</param>
		/// <param name="includeWhitespacesInCharCount">Include whitespaces in the char count.</param>
		/// <returns>Total number of characters in the segment</returns>
		public static int  CountNrOfCharactersInSegment(Segment segment, bool includeWhitespacesInCharCount) {
			if ( !WordCounterHelper.FilterSegment( segment, WordCountOptions.CreateRentaZo() ) )
				return 0;

			return countCharacters( segment, includeWhitespacesInCharCount );
		}

		static WordCounts countWords( Segment segment, WordCountOptions options ) {
			WordCounts result = WordCounts.Empty;

			foreach (var word in AnalyzedSegment.BuildWords(segment).Words) {
				if ( !WordCounterHelper.FilterWord( segment, word, options ) )
					continue;

				result.WordCount++;
				// Asian words add their character length; others add one word. Both add one to
				// WordCount.
				if (word.Asian ) {
					result.AsianCharCount += word.Length;
				} else {
					result.NonAsianWordCount++;
				}
			}
			return result;
		}

		// Count the characters up in the segment, essentially converting all markup and locked contents into unicode
		static int countCharacters( Segment segment, bool includeWhitespacesInCharCount ) {
			int result = 0;
			string segmentPlainText = segment.FinalView.PlainText;

			if ( includeWhitespacesInCharCount ) {
				result = segmentPlainText.Length;
			} else {
				for ( int i = 0; i < segmentPlainText.Length; i++ ) {
					if ( !CharType.IsWhiteSpace( segmentPlainText[i] ) )
						result++;
				}
			}
			return result;
		}
	}

	public class WordCountModes {
		public const short RentaZo = 1;
		public const short Trados = 2;

		public static string GetWordCountModeString( short wordCountMode ) {
			// Every mode other than Trados, including unknown values, reports as rentaZo.
			if ( wordCountMode == Trados ) return "TRADOS 2007-like";
			return "rentaZo";
		}

	}

	public class WordCountOptions {
		public bool IsRentaZoOptions;
		public bool CountStandaloneNumbersAsWord;
		public bool CountStandaloneSymbolsAsWord;
		public bool CountSymbolsAsSeparateWord;
		public bool CountNumbersAsSeparateWord;      
		public bool CountAlphanumericAsWord;    
		public bool CountPunctuationAsWord;             
		public bool CountDateAsSingleWord;
		public bool CountMeasurementAsSingleWord;

		public static WordCountOptions CreateRentaZo(  ) {
			return new WordCountOptions {	CountStandaloneNumbersAsWord = true,
											CountStandaloneSymbolsAsWord = true,
			    							CountSymbolsAsSeparateWord = true,
			    							CountNumbersAsSeparateWord = true,
			    							CountAlphanumericAsWord = true,
			    							CountPunctuationAsWord = false,
			    							CountDateAsSingleWord = false,
											CountMeasurementAsSingleWord = false,
											IsRentaZoOptions = true
			};		              
	        
		}

		public static WordCountOptions CreateTrados( ) {
			// IsRentaZoOptions stays false for Trados options.
			return new WordCountOptions {	CountStandaloneNumbersAsWord = false,
											CountStandaloneSymbolsAsWord = false,
											CountSymbolsAsSeparateWord = false,
											CountNumbersAsSeparateWord = true,
											CountAlphanumericAsWord = true,
											CountPunctuationAsWord = false,
											CountDateAsSingleWord = true,
											CountMeasurementAsSingleWord = true
			                            
			};
		}

	} 

	/// <summary>
	/// represents the result of a rentaZo word count (or Trados-like) analysis of a segment
	/// </summary>
	public class WordCounts {
		/// <summary>
		/// Returns a new instance each time, so callers can change it without affecting others.
		/// </summary>
		public static WordCounts Empty { get { return new WordCounts(); } }
		
		public int AsianCharCount;
		public int CharCount;
		public int NonAsianWordCount;
		public int WordCount;
	}
}
