/*
 * Collects the auto-correct entry lists of the open resources and, for typed text ending in a
 * separator, finds the longest entry that matches the word before it; a static helper carries the
 * typed word's capitalisation over to a replacement. It also applies per-language smart-quote
 * rules read from one shared XML file. The base class keeps autoCorrectData in step through the
 * four on-resource hooks, and LongestRightSideMatch reads that list under lockObject.
 * InitializeSupportedLangList must run before any controller is built, since the constructor calls
 * SmartQuoteSupported, which throws while the language list is null.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Resources;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Doc;
using RentaZo.Common.Utils;
using RentaZo.Common.ResFx;
using Language = RentaZo.Languages.Language; // the older RentaZo.Common.Language (MajorLang, ShortName, GetMajorLang) is 001's
using StringPair = Bridarix.Utils.StringPair;
using SafeSaveLoadFileStream = Bridarix.Utils.SafeSaveLoadFileStream;
using SerializationHelper = Bridarix.Utils.SerializationHelper;
using CharType = RentaZo.CoreStructures.CharType;
using ResourceManager = System.Resources.ResourceManager;

namespace RentaZo.TranslationEnvironment.AutoCorrect.Legacy
{
	public class AutoCorrectController : ResourceInProjectManager<AutoCorrectData> // , RentaZo.Common.Doc.IAutoCorrectController: in no part (a RentaZo.Common.Doc one would make the IAutoCorrectController of 183's TranslationEnvironment, 130's, ambiguous)
	{
		/// <summary>
		/// One entry per open resource; the update and removal hooks address it by the index the
		/// base class passes, so entries must stay in the order they were added.
		/// </summary>
		private List<AutoCorrectData> autoCorrectData = new List<AutoCorrectData>();
		/// <summary>
		/// Major language codes with smart-quote support, shared by every controller; null until
		/// InitializeSupportedLangList runs.
		/// </summary>
		private static List<string> smartQuoteLanguages = null;
		public static string SmartQuoteFileName;
		private Language myLanguage;
		/// <summary>
		/// Stays empty when no rule set is found for the target language, so the quote methods then
		/// match nothing.
		/// </summary>
		private List<CharReplacement> smartquotationList = new List<CharReplacement>();

		/// <summary>
		/// Static constructor, initializes SmartQuoteFileName.
		/// </summary>
		static AutoCorrectController()
		{
			// Fixed once per process, under the folder that Windows shares between all users.
			SmartQuoteFileName=
				Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData )+
				@"\RentaZo\AutoCorrect\SmartQuotes.xml";
		}
		
		/// <summary>
		/// Throws ApplicationException if InitializeSupportedLangList hasn't run yet.
		/// </summary>
		public AutoCorrectController( Language language ) : base( "AutoCorrect" )
		{
			this.myLanguage = language;
			if ( SmartQuoteSupported( myLanguage ) )
				ReadSmartQuoteReplaceRules( language.LangCode, ref smartquotationList );
		}

		protected override void onAllResourcesClosed() 
		{
			this.autoCorrectData.Clear();
		}

		protected override void onNewResourceAvailable( String objectId, AutoCorrectData data )
		{
			this.autoCorrectData.Add( data );
		}

		protected override void onResourceDataUpdated( String objectId, int index, AutoCorrectData data )
		{
			this.autoCorrectData[index] = data;
		}

		protected override void onResourceNoLongerAvailable( String objectId, int index )
		{
			this.autoCorrectData.RemoveAt( index );
		}


		public StringPair LongestRightSideMatch( string source )
		{
			if ( source.Length < 2 )
				return null;
			char lastChar = source[source.Length - 1];
			if ( ! Char.IsSeparator( lastChar ) )
				return null;
			source = source.Substring(0, source.Length-1);

			lock ( this.lockObject )
			{
				StringPair result = null;
				char sourceLastChar = Char.ToLower( source[source.Length-1] );
				foreach ( AutoCorrectData data in this.autoCorrectData )
				{
					// Only the entries stored under the lowercased final character are scanned.
					if ( ! data.ContainsKey( sourceLastChar ) )
						continue;
					var items = data[sourceLastChar];
					foreach ( var item in items )
					{
						StringPair pair = (StringPair)item;
						if ( source.Length >= pair.S1.Length && source.Substring( source.Length - pair.S1.Length ).ToLower() == pair.S1.ToLower() )
						{	//Match
							bool match = false;
							if ( source.Length == pair.S1.Length )
								match = true;
							else
							{
								// The character before the match must be whitespace or
								// punctuation, so "xteh" doesn't match "teh".
								char prevSourceChar = source[source.Length - pair.S1.Length-1];
								if ( CharType.isWhiteSpace( prevSourceChar ) || CharType.isPunctuation( prevSourceChar ) )
									match = true;
							}

							if ( match )
							{
								// The longest left side wins; on equal lengths the first one found
								// is kept.
								if ( null == result )
									result = pair;
								else if ( result.S1.Length < pair.S1.Length )
									result = pair;
							}

						}
					}
				}

				// The separator is appended to both sides so the caller replaces the word and its
				// separator together.
				if ( null != result )
					result = new StringPair( result.S1 + lastChar, result.S2 + lastChar );
				return result;
			}
		}

		private static bool HasUpperCaseLetter( string s )
		{
			foreach ( char c in s )
			{
				if ( char.IsUpper( c ) )
					return true;
			}

			return false;
		}

		private static bool HasLowerCaseLetter( string s )
		{
			foreach ( char c in s )
			{
				if ( char.IsLower( c ) )
					return true;
			}

			return false;
		}

		/// <summary>
		/// Examples with newValue "the": toReplace "teh" gives "the", "TEH" gives "THE", "Teh"
		/// gives "The", and "tEh" keeps "the"; a newValue with any capital is returned as it is.
		/// When toReplace is capitalised, newValue must not be empty, as its first character is
		/// read.
		/// </summary>
		public static string ApplyUpperLowerTransformationRules( string toReplace, string newValue )
		{
			if ( HasUpperCaseLetter( newValue ) )
				return newValue;
			if ( !HasUpperCaseLetter(toReplace) )
				return newValue;
			if ( !HasLowerCaseLetter(toReplace) )
				return newValue.ToUpper();
			if ( char.IsUpper( toReplace[0] ) && !HasUpperCaseLetter(toReplace.Substring(1)) )
			{
				return char.ToUpper(newValue[0])+newValue.Substring(1);
			}
			return newValue;
		}

		public static bool SmartQuoteSupported( Language language )
		{
			if ( smartQuoteLanguages == null )
			{
				throw new ApplicationException( "The Smart-Quote languages have not been initialized yet. Call InitializeSupportedLangList() first." );
			}

			return smartQuoteLanguages.Contains( language.MajorLang );
		}

		/// <summary>
		/// An exact match on the language code wins; otherwise the rule set of its major language
		/// is used, and with neither the passed list is left as it was. When the file doesn't
		/// exist, a new SmartQuoteData is searched instead.
		/// </summary>
		public static void ReadSmartQuoteReplaceRules( string language, ref List<CharReplacement> smartquotationList )
		{
            SmartQuoteData smartQuoteData;
            if (SafeSaveLoadFileStream.FileExists(SmartQuoteFileName) )
                smartQuoteData = (SmartQuoteData)SerializationHelper.DeserializeXML(typeof(SmartQuoteData), SmartQuoteFileName);
            else smartQuoteData = new SmartQuoteData();
			bool isFound = false;

			foreach (SmartQuoteLanguageData smartQuoteLanguageData in smartQuoteData.AllData )
			{
				if ( smartQuoteLanguageData.LangCode == language )
				{
					smartquotationList = smartQuoteLanguageData.Replacements;
					isFound = true;
					break;
				}
			}
			if (!isFound)
				foreach ( SmartQuoteLanguageData smartQuoteLanguageData in smartQuoteData.AllData )
				{
					string majorLang = Language.GetMajorLang( language );
					if ( smartQuoteLanguageData.LangCode == majorLang )
					{
						smartquotationList = smartQuoteLanguageData.Replacements;
						break;
					}
				}
		}
		private int isQuotationMatch( char c )
		{
			for ( int i = 0; i < smartquotationList.Count; i++ )
				if ( smartquotationList[i].original == c )
					return i;
			return -1;
		}

		/// <summary>
		/// True when c is a one-character left or right replacement defined for the straight
		/// apostrophe.
		/// </summary>
		private bool isReplacedApos( char c )
		{
			for ( int i = 0; i < smartquotationList.Count; i++ )
			{
				if ( smartquotationList[i].rightReplacer.Length == 1 && smartquotationList[i].rightReplacer[0] == c &&
					smartquotationList[i].original == '\'' )
					return true;
				if ( smartquotationList[i].leftReplacer.Length == 1 && smartquotationList[i].leftReplacer[0] == c &&
					smartquotationList[i].original == '\'' )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Scans the last word from its end and returns the index of a replaced apostrophe that has
		/// punctuation right after it and a non-punctuation character before it in the same word,
		/// else -1. With Q a one-character left replacer for the apostrophe: "word" + Q + "." gives
		/// 4; "word" + Q gives -1, as nothing follows Q; "a " + Q + "." gives -1, as only a space
		/// precedes it.
		/// </summary>
		public int GetAposToFix( string source )
		{
			bool hasSpacesOrPunct = false;
			bool result = false;
			int aposCount = -1;
			for ( int index = source.Length-1; index >= 0; index-- )
			{
				char c = source[index];
				if ( char.IsWhiteSpace(c) )
					break;
				else if ( aposCount != -1 && !char.IsPunctuation(c) )
				{
					result = true;
					break;
				}
				else if ( isReplacedApos(c) )
				{
					if ( hasSpacesOrPunct && index-1 >= 0 && !isReplacedApos( source[index-1] ) )
						aposCount = index;
					else
						break;
				}
				else if ( aposCount == -1 )
					hasSpacesOrPunct = char.IsPunctuation( c );
			}
			if ( result )
				return aposCount;
			else return -1;
		}

		private static char[] leftParentheses = { '(', '{', '[' };

		private static bool isLeftParenthesis( char c )
		{
			foreach ( char leftParen in leftParentheses )
				if ( leftParen == c )
					return true;
			return false;
		}

		/// <summary>
		/// Only the text after the last whitespace or U+FFFC (the object replacement character) is
		/// searched, though the final character is checked even when it is whitespace. The
		/// rightmost character with a rule is replaced: by its left replacer at the start, after
		/// whitespace, U+FFFC or a left parenthesis, otherwise by its right one. For the text say
		/// "hi the result is ("hi, left replacer + hi). Empty text or no match gives null.
		/// </summary>
		public StringPair ReplaceSmartQuotes( string source )
		{
			if ( !UserApplicationData.Instance.SmartQuotesEnabled )
				return null;
			for( int i = source.Length-1; i >= 0; i-- )
			{
				if ( i < source.Length-1 && ( char.IsWhiteSpace( source[i] ) || source[i] == '\uFFFC' ) )
				{
					break;
				}
				else
				{
					int result = isQuotationMatch( source[i] );
					if ( result > -1 )
					{
						string start = source.Substring( i );
						string end;
						if ( i == 0 || char.IsWhiteSpace(source[i-1]) || source[i-1] == '\uFFFC' || isLeftParenthesis( source[i-1] ) )
						{
							end = smartquotationList[result].leftReplacer +
								source.Substring( i+1 );
						}
						else
						{
							end = smartquotationList[result].rightReplacer +
								source.Substring( i+1 );
						}
						return new StringPair( start, end );						
					}
				}
			}
			return null;
		}

		public static void InitializeSupportedLangList( System.Collections.Specialized.StringCollection languages )
		{
			// Languages whose major code has a resource entry get smart quotes. The major code is
			// stored, as SmartQuoteSupported looks up MajorLang.
			Assembly execAssem = Assembly.Load( "RentaZo.Resources" );
			// Only whether an entry exists for the major code matters; its value isn't used. Each
			// call builds a new list in place of the earlier one.
			ResourceManager resMan = new ResourceManager( "RentaZo.Resources.AutoCorrectLanguages", execAssem );
			smartQuoteLanguages = new List<string>();

			foreach ( string language in languages )
			{
				string majorLang = Language.GetMajorLang( language );
				string hasSmartQuote = resMan.GetString( majorLang );
				if ( hasSmartQuote != null )
					smartQuoteLanguages.Add( majorLang );
			}
		}
	}
}
