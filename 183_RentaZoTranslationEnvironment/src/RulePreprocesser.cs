/*
 * Turns segmentation rules held as nested ListContainers into compiled Regex objects, and converts
 * rule lists between split items and pipe-joined text. In CreateRegexList each rule text first
 * gets parentheses around its #...# pairs (insertBrackets), then preProcess expands extension
 * names into variants with replaceAll or removeAll, and each variant is compiled through
 * CreateRegexOrThrowException. SplitTransform and the ConcatTransform methods convert between one
 * item per piece and one '|'-joined string, with literal pipes written as \|. The remaining public
 * methods reject or drop rules whose name puts * or + after a group that already holds one.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using RentaZo.TranslationEnvironment.SegmentationRules;

namespace RentaZo.TranslationEnvironment.Legacy
{
	[ Serializable ]
	public class RulePreprocesser
	{
		/// <summary>
		/// Indices of an unescaped '(' (pos1) and its matching ')' (pos2), filled in by findPairs.
		/// </summary>
		private struct pair
		{
			public int pos1;
			public int pos2;
		}

		/// <summary>
		/// With no extension names, each rule's Name and items are compiled as they are. Otherwise
		/// every variant of the Name is paired with all variants of one item at a time, giving one
		/// entry per combination of item and name variant, and a rule with no items gives one entry
		/// per name variant. Each entry keeps the rule's original Name text as its name.
		/// </summary>
		public ListContainer CreateRegexList( ListContainer matchPatterns, ListContainer regexExtensionNames, bool caseSensitiveAbbr, RegexOptions regexOptions )
		{
			ListContainer newRegexList = new ListContainer();
			newRegexList.Name = matchPatterns.Name;
			if ( regexExtensionNames.Names.Count == 0 )
			{
				for ( int i = 0; i < matchPatterns.List.Count; i++ )
				{
					ListContainer tmpList = ( ListContainer ) matchPatterns.List[i];
					ListContainer tmpList1 = new ListContainer();
					tmpList1.Name = CreateRegexOrThrowException( tmpList.Name.ToString(), regexOptions );
					for ( int j = 0; j < tmpList.List.Count; j++ )
					{
						tmpList1.Add( CreateRegexOrThrowException( tmpList.List[j].ToString(), regexOptions ) );
					}
					newRegexList.Add( tmpList1, tmpList.Name );
				}
				return newRegexList;
			}
			ArrayList arlPreprocessed = new ArrayList();
			ArrayList arlPreBehind = new ArrayList();
			ListContainer tmpListInList1 = new ListContainer();
			for ( int i = 0; i < matchPatterns.List.Count; i++ )
			{
				ListContainer tmpList = ( ListContainer ) matchPatterns.List[i];
				// Only fully expanded, deduplicated variants come back, so a rule that yields none
				// adds no entries.
				arlPreprocessed = preProcess( insertBrackets( tmpList.Name.ToString() ), regexExtensionNames, caseSensitiveAbbr );
				if ( tmpList.List.Count != 0 )
				{
					for ( int j = 0; j < tmpList.List.Count; j++ )
					{
						arlPreBehind = preProcess( insertBrackets( tmpList.List[j].ToString() ), regexExtensionNames, caseSensitiveAbbr );
						for ( int k = 0; k < arlPreprocessed.Count; k++ )
						{
							tmpListInList1 = new ListContainer();
							tmpListInList1.Name = CreateRegexOrThrowException( arlPreprocessed[k].ToString(), regexOptions );
							for ( int l = 0; l < arlPreBehind.Count; l++ )
							{
								tmpListInList1.Add( CreateRegexOrThrowException( arlPreBehind[l].ToString(), regexOptions ) );
							}
							newRegexList.Add( tmpListInList1, tmpList.Name );
						}
					}
				}
				else 
				{
					for ( int k = 0; k < arlPreprocessed.Count; k++ )
					{
						tmpListInList1 = new ListContainer();
						tmpListInList1.Name = CreateRegexOrThrowException( ( string ) arlPreprocessed[k], regexOptions );
						newRegexList.Add( tmpListInList1, tmpList.Name );
					}
				}
			}
			return newRegexList;
		}

		private Regex CreateRegexOrThrowException( string pattern, RegexOptions options )
		{
			try
			{
				Regex regex = new Regex( pattern, options );
				return regex;
			}
			catch
			{
				// Any failure while building the Regex, such as a malformed pattern, surfaces as
				// InvalidSegmentationException and the original exception is not kept.
				throw new InvalidSegmentationException();
			}
		}

		private ArrayList preProcess( string expression, ListContainer regexExtensionNames, bool caseSensAbbr )
		{
			ArrayList retList = new ArrayList();
			ArrayList tmpBuffer = new ArrayList();
			ArrayList divided = new ArrayList();
			// Both helpers modify and return this same list, so tmpBuffer is divided itself and
			// each extension works on the variants left by the earlier ones. After each extension,
			// strings that hold no extension name are collected once each into retList.
			divided.Add( expression );
			for ( int i = 0; i < regexExtensionNames.List.Count; i++ )
			{
				ListContainer curList = ( ListContainer ) regexExtensionNames.List[i];
				if ( curList.List.Count != 0 ) 
				{ 
					tmpBuffer = replaceAll( divided, ( string ) curList.Name, curList.List, caseSensAbbr ); 
				}
				else 
				{ 
					tmpBuffer = removeAll( divided, ( string ) curList.Name ); 
				}
				for ( int j = 0; j < tmpBuffer.Count; j++ )
				{
					if ( isFullyPreProcessed( ( string ) tmpBuffer[j], regexExtensionNames ) && !retList.Contains( tmpBuffer[j] ) )
					{
						retList.Add( tmpBuffer[j] );
					}
				}
			}
			return retList;
		}

		private ArrayList removeAll( ArrayList expressions, string regexName )
		{
			for ( int i = 0; i < expressions.Count; i++ )
			{
				string tmpExpress = ( string ) expressions[i];
				// Only the name wrapped in parentheses is removed, and a bare occurrence stays in
				// the string.
				tmpExpress = tmpExpress.Replace( "(" + regexName + ")", "" );
				expressions[i] = tmpExpress;
			}
			return expressions;
		}

		private ArrayList replaceAll( ArrayList expressions, string oldValue, ArrayList newValues, bool caseSensAbbr )
		{
			string replaceString;
			string tmpString;
			string newString;
			int pos = 0;
			// The list grows while it is scanned and Count is read on every pass, so appended
			// variants are scanned as well and have their next occurrence replaced. Each scanned
			// string itself stays in the list. Example with oldValue "N", newValues {"x","y"},
			// caseSensAbbr true and expressions {"aNb"}: "axb" and "ayb" are appended, then "axb"
			// has no N, so {"aNb","axb","ayb"} is returned.
			for ( int i = 0; i < expressions.Count; i++ )
			{
				tmpString = ( string ) expressions[i];
				for ( int j = 0; j < newValues.Count; j++ )
				{
					replaceString = ( string ) newValues[j];
					replaceString = replaceRegex( replaceString );
					if ( !caseSensAbbr ) { replaceString = "(?i)" + replaceString + "(?-i)"; }
					pos = tmpString.IndexOf( oldValue );
					// Scanning stops at the first string without oldValue and returns the whole
					// list, so strings after that one are not expanded.
					if ( pos == -1 ) { return expressions; }
					newString = tmpString.Substring( 0, pos ) + replaceString + tmpString.Substring( pos + oldValue.Length, tmpString.Length - ( pos + oldValue.Length ) );
					expressions.Add( newString );
				}
			}
			// Reached only when every scanned string held oldValue. The call repeats with
			// caseSensAbbr true, so no further (?i) wrapping is added.
			return replaceAll( expressions, oldValue, newValues, true );
		}

		private bool isFullyPreProcessed( string processionResult, ListContainer regexExtensionNames )
		{
			for ( int i = 0; i < regexExtensionNames.List.Count; i++ )
			{
				ListContainer curList = ( ListContainer ) regexExtensionNames.List[i];
				// A plain substring test, so an extension name anywhere, bracketed or not, counts
				// as not yet processed.
				if ( processionResult.IndexOf( ( string ) curList.Name ) != -1 ) { return false; }
			}
			return true;
		}
		/// <summary>
		/// Transforms regular expression rules by making a list of all segment breaks.
		/// </summary>
		/// <param name="mainList">The main list of LIST1 and LIST2-items</param>
		public ListContainer SplitTransform( ListContainer mainList, bool brackets )
		{
			ListContainer mLC = new ListContainer();
			ListContainer clcInMLC = new ListContainer();
			// Each child keeps its Name, and the pieces of all its items are added in order to
			// that child's single output container.
			for ( int i = 0; i < mainList.List.Count; i++ )
			{
				ListContainer tmpLC = ( ListContainer ) mainList.List[i];
				clcInMLC = new ListContainer();
				clcInMLC.Name = tmpLC.Name;
				for ( int j = 0; j < tmpLC.List.Count; j++ )
				{
					string tmpLCElement = tmpLC.List[j].ToString();
					ArrayList last = new ArrayList();
					if ( brackets )
					{
						for ( int k = 1; k < tmpLCElement.Length; k++ )
						{
							// The sequence ')' '|' '(' marks the boundary between bracketed
							// pieces, with k at the pipe. A pipe escaped by EscapePipes has a
							// backslash before it, so it never forms this sequence.
							if ( tmpLCElement[ k - 1 ] == ')' && tmpLCElement[ k ] == '|' && tmpLCElement[ k + 1 ] == '(' ) { last.Add( k ); }
						}
						if ( last.Count > 0 )
						{
							int start = -1;
							for ( int k = 0; k < last.Count; k++ )
							{
								int end = ( int ) last[k];
								// Each piece loses its outer parentheses: in "(a)|(b)" the pipe is
								// at 3, the first piece is Substring(1, 1) = "a" and the last is
								// Substring(5, 1) = "b".
								clcInMLC.Add( DeescapePipes( tmpLCElement.Substring( start + 2, end - start - 3 ) ) );
								start = end;
							}
							clcInMLC.Add( DeescapePipes( tmpLCElement.Substring( start + 2, tmpLCElement.Length - start - 3 ) ) );
						}
						else
						{
							// With no boundary the item is kept whole, matching ConcatTransform,
							// which writes a single item without parentheses.
							clcInMLC.Add( DeescapePipes( tmpLCElement ) );
						}
					}
					else
					{
						for ( int k = 1; k < tmpLCElement.Length - 1; k++ )
						{
							// Splits at each '|' that has no backslash before it, and the first
							// and last characters are never taken as separators; "a|b" gives "a"
							// and "b".
							if ( tmpLCElement[ k ] == '|' && tmpLCElement[ k - 1 ] != '\\' ) { last.Add( k ); }
						}

						if ( last.Count > 0 )
						{
							int start = -1;
							for ( int k = 0; k < last.Count; k++ )
							{
								int end = ( int ) last[k];
								clcInMLC.Add( DeescapePipes( tmpLCElement.Substring( start + 1, end - start - 1 ) ) );
								start = end;
							}
							clcInMLC.Add( DeescapePipes( tmpLCElement.Substring( start + 1, tmpLCElement.Length - start - 1 ) ) );
						}
						else
						{
							clcInMLC.Add( DeescapePipes( tmpLCElement ) );
						}
					
					}
					
				}
				mLC.Add( clcInMLC, clcInMLC.Name );
			}
			return mLC;
		}

		string DeescapePipes(string input)
		{
			// in the rule engine, "\|" means "|"
			return input.Replace("\\|", "|");
		}

		string EscapePipes(string input)
		{
			// in languages with preprocessor macros, we write "|" as "\|"
			return input.Replace("|", "\\|");
		}
		/// <summary>
		/// Transforms regular expression rules by concatenating all child list items.
		/// </summary>
		/// <param name="childList">The child list.</param>
		public ListContainer ConcatTransformChildList( ListContainer childList, bool brackets )
		{
			// Example with brackets true and items {"a","b|c"}: the output holds the single item
			// (a)|(b\|c). A single item gets no parentheses, and no items gives an output with no
			// items.
			ListContainer outList = new ListContainer();
			outList.Name = childList.Name;
			string brokenUp = "";
			for ( int i = 0; i < childList.List.Count; i++ )
			{
				string originalItem = EscapePipes(childList.List[i].ToString());
				if ( childList.List.Count >= 2 & brackets ) { brokenUp = brokenUp + "(" + originalItem + ")|"; }
				else { brokenUp = brokenUp + originalItem + "|"; }
			}
			if ( brokenUp.Length != 0 )
			{
				brokenUp = brokenUp.Substring( 0, brokenUp.Length - 1 );
				outList.Add( brokenUp );
			}
			return outList;
		}

		/// <summary>
		/// Same join for each child container; every child yields an entry, even when empty. Here
		/// too, pipes in items are escaped in both forms.
		/// </summary>
		public ListContainer ConcatTransform( ListContainer mainList, bool brackets )
		{
			ListContainer outList = new ListContainer();
			ListContainer tmpListInList = new ListContainer();
			for ( int i = 0; i < mainList.List.Count; i++ )
			{
				ListContainer tmpList = ( ListContainer ) mainList.List[i];
				tmpListInList = new ListContainer();
				tmpListInList.Name = tmpList.Name;
				string brokenUp = "";
				for ( int j = 0; j < tmpList.List.Count; j++ )
				{
					string originalItem = tmpList.List[j].ToString();
					if ( tmpList.List.Count >= 2 & brackets ) { brokenUp = brokenUp + "(" + EscapePipes(originalItem) + ")|"; }
					else { brokenUp = brokenUp + EscapePipes(originalItem) + "|"; }
				}
				if ( brokenUp.Length != 0 )
				{
					brokenUp = brokenUp.Substring( 0, brokenUp.Length - 1 );
					tmpListInList.Add( brokenUp );
				}
				// Every child gets an entry named like it, so output entries line up index for
				// index with mainList.
				outList.Add( tmpListInList, tmpListInList.Name );
			}
			return outList;
		}
		/// <summary>
		/// Regex replacement.
		/// </summary>
		/// <param name="input">Input value.</param>
		/// <returns>Output value.</returns>
		private string replaceRegex( string input )
		{
			// Each listed character gets a backslash, except that a character written as #c# comes
			// out as a bare c with its regex meaning. For "." on "a.b#.#", the first step gives
			// "a\.b#\.#", the second turns "#\.#" back into "#.#", and the third turns "#.#" into
			// ".", so the result is "a\.b.".
			string retValue = input;
			ArrayList reservedCharacters = new ArrayList();
			reservedCharacters.Add( "+" );
			reservedCharacters.Add( "-" );
			reservedCharacters.Add( "." );
			reservedCharacters.Add( "?" );
			reservedCharacters.Add( "!");
			reservedCharacters.Add( "*" );
			reservedCharacters.Add(":");
			reservedCharacters.Add(",");
			reservedCharacters.Add(";");
			reservedCharacters.Add( "$" );
			reservedCharacters.Add( ")" );
			reservedCharacters.Add( "(" );
			reservedCharacters.Add( "}" );
			reservedCharacters.Add( "{" );
			reservedCharacters.Add( "]" );
			reservedCharacters.Add( "[" );
			foreach ( string s in reservedCharacters )
			{
				retValue = retValue.Replace( s, "\\" + s );
				retValue = retValue.Replace( "#\\" + s + "#", "#" + s + "#" );
				retValue = retValue.Replace( "#" + s + "#", s );
			}
			return retValue;
		}

		private string replaceHashAt( string input, int pos, bool start )
		{
			string retValue = input;
			if ( start ) 
			{
				retValue = input.Substring( 0, pos ) + "(" + input.Substring( pos, retValue.Length - pos );
			}
			else
			{
				retValue = input.Substring( 0, pos + 1 ) + ")" + input.Substring( pos + 1, retValue.Length - pos - 1 );
			}
			return retValue;
		}

		private void findHashPairs( string input, ref ArrayList startList, ref ArrayList endList )
		{
			bool start = true;
			for ( int i = 0; i < input.Length; i++ )
			{
				// The # characters alternate between opening and closing, so the start and end
				// lists pair up by position. A final unpaired # throws.
				if ( input[i] == '#' & start ) { startList.Add( i );  start = !start; }
				else if ( input[i] == '#' && !start ) { endList.Add( i ); start = !start; }
			}
			if ( !start ) { throw new System.Exception( "Invalid segmentation rule, even number of # characters occur." ); }

		}

		private string insertBrackets( string input )
		{
			string retValue = input;
			ArrayList s = new ArrayList();
			ArrayList e = new ArrayList();
			findHashPairs( input, ref s, ref e );
			int add = 0;
			// Indices come from the unchanged input, so add counts the characters already inserted
			// into retValue. A pair that already sits directly inside '(' and ')' is left alone.
			// For "a#X#b", "(" goes in at 1, giving "a(#X#b", then ")" goes after 3+1, giving
			// "a(#X#)b".
			for ( int i = 0; i < s.Count; i++ )
			{
				int startIndex = ( int ) s[i];
				int endIndex = ( int ) e[i];
				if ( startIndex == 0 || endIndex == input.Length - 1 || input[ startIndex - 1 ] != '(' || input[ endIndex + 1 ] != ')' )
				{
					retValue = replaceHashAt( retValue, startIndex + add, true ); 
					add++;
					retValue = replaceHashAt( retValue, endIndex + add, false );
					add++;
				}
			}
			return retValue;
		}

		/// <summary>
		/// Matches unescaped parentheses with a stack. Scanning starts at index 0; the preceding
		/// character, if any, is checked for a backslash. A ')' with no open '(' is ignored.
		/// </summary>
		private void findPairs( string input, ArrayList pairs )
		{
			ArrayList starters = new ArrayList();
			for( int i = 0; i < input.Length; i++ )
			{
				if ( input[i] == '(' )
				{
					if ( i == 0 || input[ i - 1 ].ToString() != "\\" ) { starters.Add( i ); }
				}
				if ( input[i] == ')' )
				{
					if ( i == 0 || input[ i - 1 ].ToString() != "\\" )
					{
						// Each ')' closes the most recent open '(', so pairs are recorded in
						// closing order, innermost first.
						int ind = starters.Count - 1;
						pair tmpPair = new pair();
						if ( ind >= 0 && ind <= starters.Count - 1 ) 
						{
							tmpPair.pos1 = ( int ) starters[ind];
							tmpPair.pos2 = i;
							pairs.Add( tmpPair );
							starters.RemoveAt( ind ); 
						}
					}
				}
			}

		}

		private void findNotAllowed( string input, string[] notAllowed, ArrayList notAllowedList )
		{
			for ( int i = 0; i < input.Length; i++ )
			{
				for ( int j = 0; j < notAllowed.Length; j++ )
				{
					// Single characters are compared case-insensitively under the invariant
					// culture, and an index is added once for each matching entry of notAllowed.
					if ( input[i].ToString().ToLower(CultureInfo.InvariantCulture) == notAllowed[j].ToLower(CultureInfo.InvariantCulture) )
					{
						notAllowedList.Add( i );
					} 
				}
			}
		}

		private bool isSegmentationRuleAllowed( string input, string[] notAllowed )
		{
			if ( !SegmentationRule.IsValidExpression( input ) )
			{
				return false;
			}
			// A * or + placed directly after a group's ')' is rejected when the text inside that
			// group holds * or + itself, and a quantifier anywhere else passes. For "(a+)+", the
			// '+' at 4 follows the group (0,3), whose text "a+" holds '+', so the rule fails,
			// while "(ab)+" passes.
			ArrayList pairs = new ArrayList();
			pair p = new pair();
			ArrayList g = new ArrayList();
			findNotAllowed( input, notAllowed, g );
			findPairs( input, pairs );
			bool inAbrs;
			string tmpString;
			for ( int i = 0; i < g.Count; i++ )
			{
				int ind = ( int ) g[i];
				inAbrs = false;
				for ( int j = 0; j < pairs.Count && !inAbrs; j++ )
				{
					p = ( pair ) pairs[j];
					if ( p.pos2 == ind - 1 ) { inAbrs = true; }
				}
				if ( inAbrs )
				{
					tmpString = input.Substring( p.pos1 + 1, p.pos2 - p.pos1 - 1 );
					for ( int j = 0; j < notAllowed.Length; j++ )
					{
						if ( tmpString.IndexOf( notAllowed[j] ) != -1 ) { return false;}
					}
				}

			}
			return true;
		}

		public bool IsEverySegmentationRuleAllowed( ListContainer input )
		{
			string [] notAllowed = new string [] {"*", "+"};
			for ( int i = 0; i < input.List.Count; i++ )
			{
				ListContainer tmpList = ( ListContainer ) input.List[i];
				// Only each child's Name is checked, not its items. The first failing rule returns
				// false, and an empty input returns true.
				if ( !isSegmentationRuleAllowed( tmpList.Name.ToString(), notAllowed ) ) { return false; }
			}
			return true;
		}

		public void RemoveNotAllowedSegmentationRules( ListContainer input )
		{
			string[] notAllowed = new string[ ] { "*", "+" };
			// Walks backwards so RemoveAt does not shift entries that are still to be visited.
			for ( int i = input.List.Count - 1; i >= 0; i--)
			{
				ListContainer tmpList = ( ListContainer ) input.List[i];
				if ( !isSegmentationRuleAllowed( tmpList.Name.ToString(), notAllowed ) ) { input.List.RemoveAt(i); }
			}
		}
	}
}
