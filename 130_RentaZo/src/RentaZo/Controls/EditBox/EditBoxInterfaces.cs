/*
 * Declares the contracts an edit box uses beyond its main interface. The first is a test-facing
 * extension with timing meters, caret movement and tag helpers. The others are a source the box
 * queries for autocomplete items, and a handler it looks up per autopick source and drives with
 * start, index and stop calls. Spelling is a two-way link: the box, as sink, sends items to a
 * provider and gets results back through ResultsReady.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.EditBox;
using System.Threading.Tasks;

namespace RentaZo.Controls.EditBox
{
	/// <summary>
	/// Maps an autopick source to its handler; IEditBox.QueryAutoPickHandler holds an instance of
	/// this delegate.
	/// </summary>
	public delegate IAutoPickHandler QueryAutoPickHandlerDelegate(AutoPickSources source);

	public interface IEditBoxTest : IEditBox
	{
		#region Meters

		Meter MDraw { get; set; }
		Meter MPaint { get; set; }
		Meter MAnalyse { get; set; }

		#endregion

		#region Caret Interface

		void CaretNextChar();
		void CaretPrevChar();
		void CaretNextWord();
		void CaretPrevWord();
		void CaretLineDown();
		void CaretLineUp();
		void CaretLineStart();
		void CaretLineEnd();
		void CaretDocumentStart();
		void CaretDocumentEnd();
		bool LineEnd { get; }
		int LastX { get; }

		#endregion

		#region Testing Helpers

		void InsertTag(string name, EbTag.OpeningType open);
		void SetRangeCurly1(int effS, int effE, bool set);
		void SetRangeCurly2(int effS, int effE, bool set);

		#endregion
	}

	public interface IAutoCompleteSource
	{
		System.Collections.ObjectModel.ReadOnlyCollection<AutoCompleteItem> GetAutoCompleteItems(string text, int caretPos, char[] triggerChars);
		ACConfirmKeys ACConfirmKey { get; set; }
		AutoCompleteBehavior AutoCompleteBehavior { get; set; }
	}

	public interface IAutoPickHandler
	{
		/// <summary>
		/// The starting active index and the item list both come back through out parameters of
		/// this one call.
		/// </summary>
		void APStart(int insPos, EditContent original, string filter, AutopickAppearances state, out int activeIX, 
			out List<AutoPickItem> autoPickItems);
		void APStop(bool confirm);
		void APIndex(int newIX);

		bool HasFilter { get; }
	}

	public delegate System.Nullable<bool> HiddenCursorDelegate(System.Nullable<bool> val);
	public delegate bool HLTooltipsForMarkedTextDelegate();


	public interface IEditSpellingSink
	{
		IEditSpellingProvider SpellingProvider { get; set; }
		void ResultsReady(SpellingResult[] results, GrammarResult grammarResult);
	}

	public interface IEditSpellingProvider
	{
		/// <summary>
		/// The sink is passed as sender so a provider knows whose ResultsReady to call; grammarItem
		/// defaults to null in both overloads.
		/// </summary>
		void Analyze(IEditSpellingSink sender, SpellingItem item, GrammarItem grammarItem = null);
		void Analyze(IEditSpellingSink sender, SpellingItem[] items, GrammarItem grammarItem = null);
		Task<bool> HasGrammar();
	}
}
