/*
 * Defines the sort orders for translation rows, three one-method visitor interfaces for acting on,
 * filtering and comparing rows, and a three-level setting for how much information to provide. The
 * sort enum holds two sets of names that share the numbers 0 to 12, so either name of a pair gives
 * the same stored value.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
	/// <summary>
	/// Apart from 0, odd values are the ascending or forward order and the following even value is
	/// its reverse. For example, 9 is match rate ascending and 10 is match rate descending.
	/// </summary>
	public enum DocumentSortingOptions
	{
		NoSorting = 0,
		AlphabeticBySource_Ascending = 1,
		AlphabeticBySource_Descending = 2,
		AlphabeticByTarget_Ascending = 3,
		AlphabeticByTarget_Descending = 4,
		SourceTextLength_Ascending = 5,
		SourceTextLength_Descending = 6,
		TargetTextLength_Ascending = 7,
		TargetTextLength_Descending = 8,
		MatchRate_Ascending = 9,
		MatchRate_Descending = 10,
		Frequency_Ascending = 11,
		Frequency_Descending = 12,
		// 022's TranslationDocument/TranslationControl (stored by number, not by name): the newer
		// names of the options above, and the last-modified and status sortings (13-16, 177's order).
		None = NoSorting,
		OriginalSorting = NoSorting,
		SourceTextAlphabetical = AlphabeticBySource_Ascending,
		SourceTextReverseAl = AlphabeticBySource_Descending,
		TargetTextAlphabetical = AlphabeticByTarget_Ascending,
		TargetTextReverse = AlphabeticByTarget_Descending,
		SourceTextLength = SourceTextLength_Ascending,
		SourceTextLengthReverse = SourceTextLength_Descending,
		TargetTextLength = TargetTextLength_Ascending,
		TargetTextLengthReverse = TargetTextLength_Descending,
		FinalMatchrate = MatchRate_Ascending,
		FinalMatchrateReverse = MatchRate_Descending,
		RepetitionCount = Frequency_Ascending,
		RepetitionCountReverse = Frequency_Descending,
		LastModified = 13,
		LastModifiedReverse = 14,
		Status = 15,
		StatusReverse = 16,
	}

	public interface IConstRowPredicate
	{
		/// <summary>
		/// Returns nothing, so an implementation can only act on or read the row it is given.
		/// </summary>
		void Visit(TranslationRow trd);
	}

	public interface IFilterPredicate
	{
		/// <summary>
		/// Gets an accessor and a row index rather than a row, and returns one bool for each index
		/// it is called with.
		/// </summary>
		bool Visit(DocumentAccessor acc, int rowIndex);
	}

	public interface ISortPredicate
	{
		/// <summary>
		/// Has the same shape as Comparison&lt;TranslationRow&gt;, so it can be wrapped as one for
		/// list sorting.
		/// </summary>
		int Compare(TranslationRow rX, TranslationRow rY);
	}

	public enum InfoProvisionType
	{
		None = 0,
		OnlyFast = 1,
		FastAndSlow = 2,
	}
}
