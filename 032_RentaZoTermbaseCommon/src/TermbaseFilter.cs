using System;
using System.Runtime.Serialization;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// A text criterion
	/// </summary>
	[Serializable]
	public class TBTextCriterion
	{
		/// <summary>
		/// Null means the criterion applies to all languages. The parameterless constructor leaves
		/// all three fields at null or false.
		/// </summary>
		private string language;
		private string text;
		/// <summary>
		/// False selects partial matching, the "*" form.
		/// </summary>
		private bool exactMatch;

		/// <summary>
		/// Construct a text criterion
		/// </summary>
		/// <param name="language">Language, or null for all languages</param>
		/// <param name="text">the text</param>
		/// <param name="exactMatch">exact match, or partial ("*" version)</param>
		public TBTextCriterion(string language, string text, bool exactMatch)
		{
			// Stored as given, without validation.
			this.language = language;
			this.text = text;
			this.exactMatch = exactMatch;
		}

		/// <summary>
		/// Default constructor for serialization
		/// </summary>
		public TBTextCriterion()
		{ }

		/// <summary>
		/// Get or set the language
		/// </summary>
		public string Language
		{
			get { return language; }
			set { language = value; }
		}

		/// <summary>
		/// Get or set the text
		/// </summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Get or set whether the match should be exact
		/// </summary>
		public bool ExactMatch
		{
			get { return exactMatch; }
			set { exactMatch = value; }
		}
	}

	/// <summary>
	/// A termbase filter
	/// </summary>
	[Serializable()]
	public class TBFilter
	{
		/// <summary>
		/// Text criteria. Outer for loop (say, for i) has to be processed with And, inner for loop (say, for j with value 1 and 2)
		/// with Or. Example: "Agree" OR ("I" AND "love" AND "you")
		/// </summary>
		public TBTextCriterion[][] TextCriteria;
		/// <summary>
		/// Authors of the entries
		/// Empty (null) means all authors.
		/// </summary>
		public string[] Authors;
		/// <summary>
		/// Domain of the entries
		/// Empty (null) means all.
		/// </summary>
		public string[] Domain;
		/// <summary>
		/// Subject of the entries
		/// Empty (null) means all.
		/// </summary>
		public string[] Subject;
		/// <summary>
		/// Client of the entries
		/// Empty (null) means all.
		/// </summary>
		public string[] ClientID;
		/// <summary>
		/// Project of the entries
		/// Empty (null) means all.
		/// </summary>
		public string[] ProjectID;
		/// <summary>
		/// Modified after this date/time
		/// Min date means all
		/// </summary>
		public DateTime ModifiedAfter = DateTime.MinValue;
		/// <summary>
		/// Modified before this date/time
		/// Max date means all
		/// </summary>
		public DateTime ModifiedBefore = DateTime.MaxValue;
		/// <summary>
		/// true: entries that need moderation should show up as search result
		/// false: moderation is not taken into account
		/// </summary>
		public bool NeedsModeration = false;
		/// <summary>
		/// True if we only want forbidden terms
		/// </summary>
		[OptionalField(VersionAdded = 3)]
		public bool ForbiddenTerm = false;
		/// <summary>
		/// A custom criterion. If this is set, other fields are ignored.
		/// Sent by null to server otherwise (mstar serialization)
		/// </summary>
		[OptionalField(VersionAdded = 2)]
		public TBFilterCriterion<TBFilterContext.Entry> CustomCriterion;
		/// <summary>
		/// Note matching mode. Meaningful only if NoteFilter is not set.
		/// </summary>
		[OptionalField(VersionAdded = 3)]
		public TBNoteFilterMode NoteFilterMode;
		/// <summary>
		/// Note text to filter the search results to. This is an EUTB- and MStar-specific feature, and only
		/// takes effect in those termbases. It's an OR'ed set of words, optionally with asterisks,
		/// separated by semicolons.
		/// </summary>
		[OptionalField(VersionAdded = 3)]
		public string NoteFilter;
	}

	/// <summary>
	/// Termbase find options. Useful for the find first/next/all operations 
	/// </summary>
	[Serializable()]
	public class TBFindOptions
	{
		/// <summary>
		/// Case matching policy
		/// </summary>
		public TBCaseMatchingPolicy CaseMatch;
		/// <summary>
		/// Fuzzy matching policy
		/// </summary>
		public TBManualMatchingPolicy MatchType;
		/// <summary>
		/// If true, search goes forward in the termbase.
		/// </summary>
		public bool SearchForward;
		/// <summary>
		/// If true, when search goes out of the boundaries of the termbase, 
		/// it is wrapped around.
		/// </summary>
		public bool WrapAround; 

		/// <summary>
		/// Initialize the find options instance with the default values: forward search, no wrap around, match as specified, exact match only.
		/// </summary>
		public TBFindOptions()
		{
			// These are the values find first, next and all get unless a caller overwrites them:
			// exact match, case as specified for the term, forward, no wrap.
			CaseMatch = TBCaseMatchingPolicy.MatchAsSpecifiedForTerm;
			MatchType = TBManualMatchingPolicy.ExactOnly;
			// With WrapAround false, a search is not wrapped around when it goes out of the
			// boundaries of the termbase.
			WrapAround = false;
			SearchForward = true;
		}
	}

	/// <summary>
	/// A result of the search in the termbase
	/// </summary>
	[Serializable()]
	public class TBSearchResult
	{
		/// <summary>
		/// Number of entry in the termbase
		/// </summary>
		public int ItemPosition;
		/// <summary>
		/// Language - the hit can be inside of a term or metadatum of one language
		/// </summary>
		public string Language;
		/// <summary>
		/// Term ID - both terms and metadata have IDs. Note that a hit may point to the subterm of a 
		/// term! Since IDs are sorted, it can be easily figured out whether a hit inside an entity is a
		/// subentity.
		/// </summary>
		public int TermID;
		/// <summary>
		/// Where the hit begins, in characters
		/// </summary>
		public int StartPos;
		/// <summary>
		/// Length of the hit, in characters
		/// </summary>
		public int Length;

		/// <summary>
		/// Creates a new TBSearchResult.
		/// </summary>
		/// <param name="itemPos">Position of the entry that contains the match.</param>
		/// <param name="language">Language where the match was.</param>
		/// <param name="termID">Entry or term ID of the match.</param>
		/// <param name="startPos">Start character position of the match.</param>
		/// <param name="length">Length of the match, in characters.</param>
		public TBSearchResult(int itemPos, string language, int termID, int startPos, int length)
		{
			// No range checks. StartPos and Length are character counts as given; a hit at 4 with
			// length 3 covers characters 4 to 6.
			ItemPosition = itemPos;
			Language = language;
			TermID = termID;
			StartPos = startPos;
			Length = length;
		}
	} // class TBSearchResult
}
