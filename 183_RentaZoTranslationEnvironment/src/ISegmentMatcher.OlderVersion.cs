/*
 * Declares a segment matcher: ParagraphSplit returns the split strings and passes further results
 * back through ref lists and an int array, and two members deal with whitespace.
 */
using System.Collections;
using System.Text;
using RentaZo.TranslationEnvironment.SegmentationRules;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment
{
	public interface ISegmentMatcher
	{
		string[] ParagraphSplit( string input, bool removeWhiteSpace, 
			ref ArrayList startArray, ref ArrayList endArray, ref int[] positions, bool source );
		
		bool IsOnlyWhiteSpace( string input );

		void WhiteSpaceCount( ref int startCount, ref int endCount, StringBuilder buffer );
	}
}
