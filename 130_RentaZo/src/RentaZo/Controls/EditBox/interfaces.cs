/*
 * Declares the edit box control contract together with the enums, delegates and small interfaces
 * it relies on. Hosts hand it texts, colors and graphics through set-only properties. They read
 * and change its content through int positions and tracked CharIndex positions, and they learn of
 * changes through events. The Getter events use delegates that return values, so the box can ask
 * its host for state such as tag insertion mode or whether tracked changes are on. Undo and redo
 * pass IUndoRedo items between box and host. A second namespace declares the mouse routing
 * interface the box also implements, with its message kinds and drag handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Uniscribe;

using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RowDecorations = RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.Controls.EditBox
{
	public delegate bool ShowSuggestionsForToggleCaseDelegate();

	/// <summary>
	/// Through IEditSpellingSink every edit box can receive spelling and grammar results; through
	/// MouseSB.ISB mouse messages can be routed to it.
	/// </summary>
	public interface IEditBox : IDisposable, IEditSpellingSink, MouseSB.ISB
	{
		bool Test { get; set; }
		int VPos { get; set; } // Vertical position relative to parent control bounds.
		EditBoxOptions Options { get; }
		void SetOption(string name, object value);
		/// <summary>
		/// These three are set-only, so a host can hand them in but cannot read them back through
		/// this interface.
		/// </summary>
		ITextProvider TextProvider { set; }
		IAppearanceOptions AppearanceOptions { set; }
		IGraphicsProvider GraphicsProvider { set; }

		event ItemSizeChangedHandler ItemSizeChanged;
		bool ExternalItemSizeRequest { set; }
		/// <summary>
		/// Set by the older grids (016's BiLingGrid and MonoLingGrid, 241's TMEditGrid) on the row left and the row clicked
		/// into, so that the older drawn box did not draw its caret while the focus moved.
		/// </summary>
		bool SupressCaret { set; }
		event KeyPressedHandler KeyPressed;
		event KeySoundHandler KeySound;
		event FirstEditHandler FirstEdit;
		event MouseDoubleClickHandler MouseDoubleClick;
		event MouseClickHandler MouseClick;
		event CaretRunOutAtTopHandler CaretRunOutAtTop;
		event CaretRunOutAtBottomHandler CaretRunOutAtBottom;
		event TabPressedHandler TabPressed;
		event System.Windows.Forms.PaintEventHandler Paint;
		event InsertionShortcutPressedHandler InsertionShortcut;
		event GridNavigationKeyHandler GridNavigationKey;
		event MouseSB.DragDropHandler DragDropH;
		event MouseSB.DragOverHandler DragOverH;
		event FormatDisplayHandler PosFormatChanged;
		/// <summary>
		/// Events ending in Getter use delegates with return values; when several handlers are
		/// attached, invoking a C# multicast delegate returns only the last handler's result, so
		/// one handler per event is the workable setup.
		/// </summary>
		event HLCursorIXDelegate HLCursorIXGetter;
		event HLMarkupDelegate HLMarkupGetter;
		event HiddenCursorDelegate HiddenCursorPropHandler;
		event TagInsModeDelegate TagInsModeGetter;
		event TrackChangesOnDelegate TrackChangesOnGetter;
		event TrackChangesShowDelegate TrackChangesShowGetter;
		event TagInsertedOrRemovedDelegate TagInsertedOrRemoved;
		event HLTooltipsForMarkedTextDelegate HLTooltipsForMarkedTextGetter;
		event SelectionChangedHandler SelectionChanged;
		event UndoRedoNotifier UndoRedoChanged;
		event TrackedSignalHighlightDoubleClickHandler TrackedSignalHighlightDoubleClick;
		event SpellingCompleteDelegate SpellingComplete;
		event TagTextHandler TagText;
		event GetInsertTagsHandler GetInsertTags;
		event LostFocusHandler LostFocus;
		event GotFocusHandler GotFocus;

		event ShowSuggestionsForToggleCaseDelegate ShowSuggestionsForToggleCaseGetter;

		void SetFocus();
		void SetSize(int width, int minHeight);
		int LineHeight { get; }
		int MaxHeight { get; set; }
		int TextHeight(int width, int maxHeight);
		bool HandleWheel(MouseEventArgs e);
		void SimulateClick(int xp, int yp);
		EditBoxColors BGColor { get; set; }
		int YBorder { get; set; }
		int XBorder { get; set; }
		bool DoubleClickEnabled { get; set; }
		void CopyToClipBoard(bool cut);
		bool CanPasteFromClipboard { get; }
		void PasteFromClipBoard(bool purgeSpecialChars);
		bool RTL { get; }
		bool ReadOnly { get; set; }
		bool HasSelection { get; }

		// Text changes
		void InsertChar(char c);
		void Replace(int start, int end, string s);
		void Replace(int start, int end, EditContent toInsert);
		void ReplaceSel(string s);
		void ReplaceSel(EditContent toInsert);
		void ReplaceAll(EditContent toInsert, bool caretAtStart);
		bool ApplyFormatting(Uniscribe.Attr newAttr);

		/// <summary>
		/// Each position exists as a plain int and as a Tracked CharIndex, mirroring Content and
		/// TrackedContent; mixing the two kinds gives wrong offsets wherever the views differ.
		/// </summary>
		int SelStart { get; }
		CharIndex TrackedSelStart { get; }
		int SelEnd { get; }
		CharIndex TrackedSelEnd { get; }
		int InsPos { get; }
		CharIndex TrackedInsPos { get; }
		int SegmentPos(int pos);
		bool IsFirstCapitalized { get; }
		void ToggleCase();

		// Location and readout
		bool Empty { get; }
		int ContentSize { get; }
		int TrackedContentSize { get; }
		EditContent Content { get; }
		EditContent TrackedContent { get; }
		EditContent SelectedContent { get; }
		EditContent TrackedSelectedContent { get; }
		/// <summary>
		/// Only content and direction are required; shadow creation, carried spelling flags and
		/// grammar ignore-once all default to false.
		/// </summary>
		void SetContent(EditContent content, bool RTL, bool createShadow = false, bool includesSpellingFlags = false, bool grammarIngnoreOnce = false);
		Segment Segment { get; }
		bool Dirty { get; set; }
		/// <summary>
		/// The int parameters here are named for the visible view and in FinalSetSelection for the
		/// final view, while TrackedSetSelection takes CharIndex values, so each setter expects
		/// positions from its own view of the text.
		/// </summary>
		void SetSelection(int visibleStart, int visibleEnd);
		void TrackedSetSelection(CharIndex trackedStart, CharIndex trackedEnd);
		void FinalSetSelection(int finalStart, int finalEnd);
		void ClearSelection();
		void SelectAllText();
		bool Truncated { get; set; }
		void SetCaret(int visiblePos);
		void TrackedSetCaret(CharIndex trackedpos);
		void SetCaretHome();
		void SetCaretEnd();
		bool UpDownLeaves { get; set; }
		global::EditBox.IAutoCorrectEnvironment AutoCorrectEnvironment { set; }

		bool HasSpellingProvider { get; }
		void SpellcheckRemainingItems();
		bool AllItemsSpellChecked { get; }
		/// <summary>
		/// Both lookups take a screen point and pass the boundary by ref, so the method can change
		/// the caller's rectangle; the spelling lookup also hands back the word through an out
		/// parameter.
		/// </summary>
		RowDecorations.CachedSpellingError SpellingErrorInPos(Point screenPos, out string word, ref Rectangle boundary);
		RowDecorations.CachedSpellingError GrammarErrorInPos(Point screenPos, ref Rectangle boundary);
		RowDecorations.CachedSpellingError[] SpellingErrors { get; set; }
		List<RowDecorations.GrammarErrorWithIgnoreOnce> GrammarErrors { get; set; }
		void SendForGrammar(bool includesSpelling);

		int[] EnabledSignalHighlightDoubleClick { get; set; }

		// Highlights
		bool RemoveHL(object key);
		bool ReplaceHLGuid(Guid oldKey, Guid newKey, int newType, string newText);
		void AppendHLList(HLObject[] value);
		/// <summary>
		/// Takes pairs of a uint and a string list; GrHLList then returns strings for a given
		/// screen point.
		/// </summary>
		void SetGrHL(Pair<uint, List<string>>[] value);
		string[] GrHLList(Point screenPos);
		HLObject[] HLList { get; set; }
		HLObject[] AddHLToSelection(HLObject toAdd);
		Guid TopMostCommentGuidAtPos(Point screenPos);

		// Undo / Redo list
		void Undo(IUndoRedo urItem);
		/// <summary>
		/// Overloads accept a single item or a list; items are ICloneable and carry a Mark flag and
		/// a display text.
		/// </summary>
		void Undo(List<IUndoRedo> urItems);
		void Redo(IUndoRedo urItem);
		void Redo(List<IUndoRedo> urItems);
		bool Overwrite { get; set; }
		Rectangle SelectionRectangle();

		// Autocomplete
		IAutoCompleteSource AutoCompleteSource { get; set; }

		// Autopicklist
		void ACKill();
		bool ACActive { get; }
		bool ACAutoPickMode { get; }
		/// <summary>
		/// Holds the delegate the box calls to get an IAutoPickHandler for a given AutoPickSources
		/// value.
		/// </summary>
		QueryAutoPickHandlerDelegate QueryAutoPickHandler { get; set; }
		void DisplayTagPicker();
		void HLAutoPickItem(int finalStart, int finalEnd);
		void ClearAutoPickItems();
		void ActivateAutoPickItem(int finalStart, int finalEnd, bool activate);

		void Recycle();

		void MoveSelectedWordsRight();
		void MoveSelectedWordsLeft();
		bool SelectNextChange();
		bool SelectPrevChange();
		void Accept();
		void Reject();
		bool CanAcceptReject();
		Point GetNotificationPos();
		void BreakAccumulation();
		Rectangle GetCaretRectangle(); // In the view space.
	}

	public interface IAppearanceOptions
	{
		Color GetColor(EditBoxColors ebColor);
		bool StrikeoutDeletions { get; }
		bool UnderlineInsertions { get; }
	}

	public delegate bool TagInsModeDelegate();
	public delegate bool TrackChangesOnDelegate();
	public delegate bool TrackChangesShowDelegate();
	public delegate void TagInsertedOrRemovedDelegate();
	/// <summary>
	/// The aliases share values with the originals, so Fix, Show and ShowChanges compare equal.
	/// Enum.ToString on such a value may return any of the aliased names, which matters wherever
	/// these names are parsed or shown.
	/// </summary>
	public enum TrackChangesViewStates { ShowChanges, Final, Original, ShowMinorVersionDiff,
		// Newer names the translation control uses (not saved by name): Fix and Show view the
		// tracked changes, None views none of them (the final text).
		Fix = ShowChanges, Show = ShowChanges, None = Final, MinorVersionDiff = ShowMinorVersionDiff };
	/// <summary>
	/// Keys the box passes to ITextProvider.GetText to get display strings. Values follow
	/// declaration order from zero, so inserting a member renumbers every later one.
	/// </summary>
	public enum Texts
	{
		URGeneral, URType, URDelete, URDeleteSelection, URDeleteWord, URCut, URPaste,
		URMove, URFormat, URDrop, URAutoCorrect, URAutoComplete, URAutoPick, URReplace, URIME,
		URToggleCase, URAccept, URReject,
		TrChTTInsNow, TrChTTInsMinsAgo, TrChTTInsHoursMinsAgo, TrChTTInsDateTime,
		TrChTTDelNow, TrChTTDelMinsAgo, TrChTTDelHoursMinsAgo, TrChTTDelDateTime,
		TrChTTCompareVersions
	};
	public interface ITextProvider
	{
		string GetText(Texts what);
	}

	/// <summary>
	/// Clone comes from ICloneable; Text is read-only, while Mark and DisplayText can be set.
	/// </summary>
	public interface IUndoRedo : ICloneable
	{
		bool Mark { get; set; }
		string DisplayText { get; set; }
		string Text { get; }
	}

	public delegate void TrackedSignalHighlightDoubleClickHandler(int HLType, int trackedPos);
	/// <summary>
	/// Returns the text shown for an inline tag in a given show state and reports through the out
	/// flag whether it is special.
	/// </summary>
	public delegate string TagTextHandler(CoreStructures.InlineTag tag, CoreStructures.InlineTagShowState tagState, out bool special);

	public delegate void ItemSizeChangedHandler();
	public delegate void KeyPressedHandler(KeyEventArgs e);
	public delegate void KeySoundHandler();
	public delegate void LostFocusHandler();
	public delegate void MouseClickHandler(Control sender, MouseEventArgs m);
	public delegate void MouseDoubleClickHandler(Control sender, MouseEventArgs m);
	public delegate void TabPressedHandler(Control sender);
	public delegate void InsertionShortcutPressedHandler(int shortcutNum);
	public delegate void SelectionChangedHandler();
	public delegate void SpellingCompleteDelegate(Control sender); 
	public delegate void UndoRedoNotifier(IUndoRedo urItem);
}

namespace MouseSB
{
	/// <summary>
	/// OnMouseMsg takes the event args by ref, so changes an implementer makes to them are visible
	/// to the caller; the sink flag is passed through unchanged, as in the drag handlers below.
	/// </summary>
	public interface ISB
	{
		SBH SBH { get; }
		bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink);
		bool OnMouseLeft(object sender);
	}

	public enum Msg { Down, Up, Move, Click, WHEEL, MouseEnter, GotFocus }; // GotFocus: 048's TEXControl refreshes its commands on it; Click: a press and release on one control (022's TranslationGridEx: shift-click selection, context menu); WHEEL: 158's bilingual grid handles it; MouseEnter: 136's TMRowMetaControl shows its buttons on it

	/// <summary>
	/// Drag handlers carry the same sink flag as OnMouseMsg, so drag events can follow the same
	/// routing choice as mouse messages.
	/// </summary>
	public delegate void DragDropHandler(object sender, DragEventArgs drgevent, bool sink);
	public delegate void DragOverHandler(object sender, DragEventArgs drgevent, bool sink);
}
