/*
 * Checks whether a pattern compiles as a .NET regex after expanding its \itag, \mtag and \tag
 * shorthands into alternations of tag marker characters.
 */
using System;
using System.Text.RegularExpressions;

namespace RentaZo.CoreStructures
{
	public static class RegexHelper
	{	
		public static bool IsValidRegex( string text ) {
			try  {
				var newText = ReplaceTagsToUnicode( text );
				// Matching an empty input only forces parsing; an invalid pattern throws
				// ArgumentException.
				Regex.Match( "", newText );				
			} catch( System.ArgumentException ) {
				return false;
			}
			return true;
		}

		public static string ReplaceTagsToUnicode( string pattern ) {
			return pattern.Replace( "\\itag", "(▸|◂|◆)" )
				.Replace( "\\mtag", "(◉)" )
				.Replace( "\\tag", "(▸|◂|◆|◉)" );
		}

		public  static readonly string  CaseInsensitivityFlag = "(?i)";
	}
}
