using System;
using Bridarix.Utils;
using System.Text;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using System.Runtime.Serialization;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Represents a term in a TB. A term may have an example text as well.
	/// This is the higher level representation of a term. It is the one that can be
	/// loaded from the database and used by the UI.
	/// </summary>
	[Serializable( )]
	public class TBTerm
	{
		private string text;
		private TBCaseSense caseSense;
		private readonly int id;
		private TBPartialMatch partialMatch;
		[OptionalField( VersionAdded = 2 )]
		private int[] prefixBoundaries;
		[OptionalField( VersionAdded = 3 )]
		private TBMetaData customMetaData;

		private bool isForbidden;

		#region Constructors

		public TBTerm()
		{
			// An id of -1 marks a term that did not come from a TB.
			this.id = -1;
			this.text = "";
			this.example = "";
			this.grammarPartOfSpeech = "";
			this.grammarNumber = "";
			this.grammarGender = "";
			this.isForbidden = false;
			this.caseSense = TBCaseSense.Near;
			this.partialMatch = TBPartialMatch.Half;
			this.prefixBoundaries = null;
			this.customMetaData = new TBMetaData( TBMetaScope.Term );
		}

		public TBTerm( string text )
		{
			this.id = -1;
			this.text = text;
			this.example = "";
			this.grammarPartOfSpeech = "";
			this.grammarNumber = "";
			this.grammarGender = "";
			this.isForbidden = false;
			this.caseSense = TBCaseSense.Near;
			this.partialMatch = TBPartialMatch.Half;
			this.prefixBoundaries = null;
			this.customMetaData = new TBMetaData( TBMetaScope.Term );
		}
		/// <summary>
		/// Creates a new instance of the TBTerm class. Not to instantiate, used to extract terms from a TB instance.
		/// </summary>
		public TBTerm( int id, string text, string example, string grammarPartOfSpeech, string grammarNumber,
			 string grammarGender, bool isForbidden, TBCaseSense caseSense, TBPartialMatch partialMatch, int[] prefixBoundaries, List<TBMetaInfo> customMetaInfos )
		{
			this.id = id;
			this.text = text;
			this.example = example;
			this.grammarPartOfSpeech = grammarPartOfSpeech;
			this.grammarNumber = grammarNumber;
			this.grammarGender = grammarGender;
			this.isForbidden = isForbidden;
			this.caseSense = caseSense;
			this.partialMatch = partialMatch;
			// The boundaries array is copied so later changes by the caller do not affect the
			// term.
			this.prefixBoundaries = prefixBoundaries != null ? (int[])prefixBoundaries.Clone( ) : null;
			this.customMetaData = new TBMetaData( TBMetaScope.Term, customMetaInfos ?? new List<TBMetaInfo>( ) );
		}

		/// <summary>
		/// Create a new instance of this class, with prefix boundaries specifying partial matching.
		/// </summary>
		/// <param name="text">The term text</param>
		/// <param name="prefixBoundaries">Character positions that divide the term for partial matching. May be null for non-partial term.</param>
		public TBTerm( string text, int[] prefixBoundaries )
		{
			this.id = -1;
			this.text = text;
			this.example = "";
			this.grammarPartOfSpeech = "";
			this.grammarNumber = "";
			this.grammarGender = "";
			this.isForbidden = false;
			this.caseSense = TBCaseSense.Near;
			this.partialMatch = TBPartialMatch.Half;
			this.prefixBoundaries = prefixBoundaries != null ? (int[])prefixBoundaries.Clone() : null;
			this.customMetaData = new TBMetaData( TBMetaScope.Term );
		}

		private TBTerm( int id, string text, string example, string grammarPartOfSpeech, string grammarNumber,
			string grammarGender, bool isForbidden, TBCaseSense caseSense, TBPartialMatch partialMatch, int[] prefixBoundaries, TBMetaData customMetaData )
		{
			this.id = id;
			this.text = text;
			this.example = example;
			this.grammarPartOfSpeech = grammarPartOfSpeech;
			this.grammarNumber = grammarNumber;
			this.grammarGender = grammarGender;
			this.isForbidden = isForbidden;
			this.caseSense = caseSense;
			this.partialMatch = partialMatch;
			this.prefixBoundaries = prefixBoundaries;
			this.customMetaData = customMetaData ?? new TBMetaData( TBMetaScope.Term );
			// This reads the parameter, not the field, so a null customMetaData throws
			// NullReferenceException despite the fallback above.
			if ( customMetaData.MetaScope != TBMetaScope.Term )
			{
				throw new ArgumentException( "Custom meta tank must store metas for the term level." );
			}
		}
		#endregion

		[OnDeserialized]
		public void OnDeserialized( StreamingContext sc )
		{
			// Data serialized before VersionAdded 3 has no metadata; this restores the invariant
			// that CustomMetas is never null.
			if ( this.customMetaData == null )
			{
				this.customMetaData = new TBMetaData( TBMetaScope.Term );
			}
		}

		#region Properties

		/// <summary>
		/// Gets or sets the text of the term.
		/// </summary>
		public string Text
		{
			get
			{
				return this.text;
			}

			set
			{
				// A null value throws NullReferenceException rather than this message.
				if ( value.Length == 0 )
				{
					throw new Exception( "Empty terms are not permitted" );
				}
				this.text = value;
			}
		}

		/// <summary>
		/// Gets or sets the case sensivity of the term.
		/// </summary>
		public TBCaseSense CaseSense
		{
			get
			{
				return this.caseSense;
			}

			set
			{
				this.caseSense = value;
			}
		}

		/// <summary>
		/// Gets the ID of the term in the TB.
		/// </summary>
		public int ID
		{
			get
			{
				return this.id;
			}
		}

		/// <summary>
		/// Example text for the translation of this term.
		/// </summary>
		private string example;
		public string Example
		{
			get
			{
				return this.example;
			}

			set
			{
				this.example = value;
			}
		}

		/// <summary>
		/// Wether the term is forbidden.
		/// </summary>
		public virtual bool IsForbidden
		{
			get { return isForbidden; }
			set { isForbidden = value; }
		}

		/// <summary>
		/// Grammar gender.
		/// </summary>
		private string grammarGender;
		public string GrammarGender
		{
			get
			{
				return this.grammarGender;
			}

			set
			{
				this.grammarGender = value;
			}
		}

		/// <summary>
		/// Grammar number (singular, plural).
		/// </summary>
		private string grammarNumber;
		public string GrammarNumber
		{
			get
			{
				return this.grammarNumber;
			}

			set
			{
				this.grammarNumber = value;
			}
		}

		/// <summary>
		/// Grammar part of speech.
		/// </summary>
		private string grammarPartOfSpeech;
		public string GrammarPartOfSpeech
		{
			get
			{
				return this.grammarPartOfSpeech;
			}

			set
			{
				this.grammarPartOfSpeech = value;
			}
		}

		/// <summary>
		/// Partial match type of the term.
		/// </summary>
		public TBPartialMatch PartialMatch
		{
			get { return this.partialMatch; }
			set { this.partialMatch = value; }
		}

		/// <summary>
		/// Partial match directions of the term. Only if the partial match is set to TBPartialMatch.Custom, these will be counted.
		/// </summary>
		public int[] PrefixBoundaries
		{
			get
			{
				return this.prefixBoundaries;
			}
			set
			{
				// A non-empty array switches matching to Custom; clearing reverts to Half only if
				// boundaries were set before, otherwise the mode stays as it was.
				if ( value != null && value.Length != 0 )
				{
					this.partialMatch = TBPartialMatch.Custom;
				}
				else
				{
					if ( this.prefixBoundaries != null && this.prefixBoundaries.Length != 0 )
					{
						this.partialMatch = TBPartialMatch.Half;
					}
				}
				this.prefixBoundaries = value;
			}
		}

		/// <summary>
		/// The term text with the wildcard markups included.
		/// </summary>
		public string WildText
		{
			get
			{
				if ( this.prefixBoundaries == null || this.prefixBoundaries.Length == 0 )
				{
					return this.text;
				}
				return CreateWildTextFromBoundaries( this.prefixBoundaries, this.text );
			}
		}

		public TBMetaData CustomMetas
		{
			get {
				return customMetaData;
			}
		}
		
		#endregion

		#region methods

		/// <summary>
		/// Clones the term.
		/// </summary>
		public TBTerm Clone( )
		{
			return new TBTerm( this.id, this.text, this.example, this.grammarPartOfSpeech, this.grammarNumber,
				this.grammarGender, this.isForbidden, this.caseSense, this.partialMatch, this.prefixBoundaries!=null ? (int[])this.prefixBoundaries.Clone( ):null, this.customMetaData.Clone() );
		}

		public override string ToString()
		{
			return this.WildText;
		}

		public static string CreateWildTextFromBoundaries( int[ ] prefixBoundaries, string termText )
		{
			if ( prefixBoundaries == null || prefixBoundaries.Length == 0 )
			{
				return termText;
			}
			if ( ( termText == null ) || ( termText == "" ) )
			{
				return termText;
			}

			StringBuilder result = new StringBuilder( termText );

			// Inserts from the last boundary backwards so earlier positions are not shifted;
			// boundaries should be in ascending order.
			for ( int i = prefixBoundaries.Length - 1; i >= 0; i-- )
			{
				int iBoundaryCh = prefixBoundaries[ i ];
				// Out-of-range boundaries are skipped without any error.
				if ( ( iBoundaryCh > termText.Length ) || ( iBoundaryCh < 0 ) )
				{
					continue;
				}
				// A boundary at the end or before whitespace gets '*', others '|'; for "data base"
				// with boundaries {4, 7} the result is "data* ba|se".
				bool bBoundaryIsWordBegin = iBoundaryCh == termText.Length || char.IsWhiteSpace( termText[ iBoundaryCh ] );
				result.Insert( iBoundaryCh, bBoundaryIsWordBegin ? '*' : '|' );
			}

			return result.ToString( );
		}
		#endregion
	}
}
