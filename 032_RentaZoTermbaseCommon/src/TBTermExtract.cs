/*
 * Carries one term of an entry together with its translations as flat, serializable fields, and
 * derives display text with wildcard marks from the stored prefix boundaries. Fields marked
 * optional deserialize to null or false when they are absent from older data, so the wildcard
 * getters then return plain text.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Helper class to enable the transfer of lists of terms between
	/// server and client.
	/// </summary>
	[Serializable( )]
	public class TBTermExtract
	{
		public int entryId;
		public DateTime entryLastModified;
		/// <summary>
		/// See TBTerm.ID ;
		/// </summary>
		public int termId;
		/// <summary>
		/// See TBTerm.Text ;
		/// </summary>
		public string termText;
		/// <summary>
		/// See TBTerm.PrefixBoundaries ;
		/// </summary>
		[OptionalField]
		private int[] prefixBoundaries;
		public bool termIsForbidden;
		/// <summary>
		/// See TBTranslation.Text ;
		/// </summary>
		public string[] translationTexts;
		/// <summary>
		/// See prefixBoundaries ;
		/// </summary>
		[OptionalField]
		private int[][] translationPrefixBoundaries;
		/// <summary>
		/// See TBTranslation.IsForbidden ;
		/// </summary>
		public bool[] translationIsForbiddens;
		/// <summary>
		/// See TBEntry.NeedsModeration;
		/// </summary>
		[OptionalField]
		private bool entryNeedsModeration;

		# region Properties
		public Int32 EntryId
		{
			get
			{
				return this.entryId;
			}
			set
			{
				this.entryId = value;
			}
		}

		public DateTime EntryLastModified
		{
			get
			{
				return this.entryLastModified;
			}
			set
			{
				this.entryLastModified = value;
			}
		}

		public Int32 TermId
		{
			get
			{
				return this.termId;
			}
			set
			{
				this.termId = value;
			}
		}

		public String TermText
		{
			get
			{
				return this.termText;
			}
			set
			{
				this.termText = value;
			}
		}

		public Int32[] PrefixBoundaries
		{
			get
			{
				return this.prefixBoundaries;
			}
			set
			{
				this.prefixBoundaries = value;
			}
		}

		/// <summary>
		/// Delegates to TBTerm.CreateWildTextFromBoundaries, which inserts marks from the last
		/// boundary to the first so that earlier inserts don't shift later positions. For example,
		/// "data base" with [4] gives "data* base" because position 4 is whitespace, while
		/// "database" with [4] gives "data|base". Positions outside 0..length are skipped.
		/// </summary>
		public String WildText
		{
			get
			{
				if ( this.prefixBoundaries == null || this.prefixBoundaries.Length == 0 )
				{
					return this.termText;
				}
				return TBTerm.CreateWildTextFromBoundaries( this.prefixBoundaries, this.termText );
			}
		}

		public Boolean TermIsForbidden
		{
			get
			{
				return this.termIsForbidden;
			}
			set
			{
				this.termIsForbidden = value;
			}
		}

		public String[] TranslationTexts
		{
			get
			{
				return this.translationTexts;
			}
			set
			{
				this.translationTexts = value;
			}
		}

		public Int32[][] TranslationPrefixBoundaries
		{
			get
			{
				return this.translationPrefixBoundaries;
			}
			set
			{
				this.translationPrefixBoundaries = value;
			}
		}

		/// <summary>
		/// Returns the translationTexts array itself when no boundaries are set. Otherwise the
		/// result has one slot per boundary array and reads translationTexts at the same index, so
		/// the two arrays must be parallel; a null inner array yields that text unmarked.
		/// </summary>
		public String[] TranslationWildtexts
		{
			get
			{
				if ( this.translationPrefixBoundaries == null || this.translationPrefixBoundaries.Length == 0 )
				{
					return this.translationTexts;
				}
				String[] result = new String[ this.translationPrefixBoundaries.Length ];
				for ( int i = 0; i < this.translationPrefixBoundaries.Length; i++ )
				{
					result[ i ] = TBTerm.CreateWildTextFromBoundaries( this.translationPrefixBoundaries[ i ], this.translationTexts[ i ] );
				}
				return result;
			}
		}

		public Boolean[] TranslationIsForbiddens
		{
			get
			{
				return this.translationIsForbiddens;
			}
			set
			{
				this.translationIsForbiddens = value;
			}
		}

		/// <summary>
		/// This is an optional field, so it is false for data serialized without it.
		/// </summary>
		public bool EntryNeedsModeration
		{
			get
			{
				return this.entryNeedsModeration;
			}
			set
			{
				this.entryNeedsModeration = value;
			}
		}
		#endregion
	}
}
