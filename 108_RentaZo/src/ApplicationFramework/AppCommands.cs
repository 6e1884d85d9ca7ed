/*
 * Command identifiers are collected as shared strings, so windows, menus and binding tables can
 * all refer to a command by one spelling. Each value is exactly its field's name, so no two
 * identifiers collide. Code that looks a command up by literal text, as BUICmdStatesChanger does
 * with "Bold", "Italic" and "Underline", matches these fields only while that text stays
 * identical. The heading comments group the identifiers by the editor area they belong to.
 */
using System;
using System.Windows.Forms;
using RentaZo.Controls;
using Bridarix.EditBox;

namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>
	/// The members are static fields rather than const, so they cannot serve as case labels in a
	/// switch, and every reference reads the field's current value at run time.
	/// </summary>
	public static class AppCommands
	{
		// standard editboxes
		public static String Cut = "Cut";
		public static String Copy = "Copy";
		public static String Paste = "Paste";
		public static String Bold = "Bold";
		public static String Italic = "Italic";
		public static String Underline = "Underline";
		public static String Superscript = "Superscript";
		public static String Subscript = "Subscript";
		public static String InsertSymbol = "InsertSymbol";
		public static String ToggleCase = "ToggleCase";
		public static String Undo = "Undo";

		// hits
		public static String InsertCurrentHit = "InsertCurrentHit";
		/// <summary>
		/// Identifiers are compared as exact text, so each of these hit commands is a separate key
		/// even where the names differ by one word.
		/// </summary>
		public static String InsertAssembledHit = "InsertAssembledHit";
		public static String ChangeCurrentHit = "ChangeCurrentHit";
		public static String HitInsertTargetIntoTranslation = "HitInsertTargetIntoTranslation";
		public static String HitConcordance = "HitConcordance";
		public static String HitOpenInCorpusDocument = "HitOpenInCorpusDocument";
		public static String ConfirmAndOverwrite = "ConfirmAndOverwrite";
		public static String HitEdit = "HitEdit";
		public static String HitDelete = "HitDelete";
		public static String HitDeleteSourceAlternative = "HitDeleteSourceAlternative";
		public static String HitDeleteTargetAlternative = "HitDeleteTargetAlternative";
		public static String HitAddSelectionAsAlternative = "HitAddSelectionAsAlternative";

		// TM hits, concordance
		public static String Concordance = "Concordance";

		// term base
		public static String AddTerm = "AddTerm";
		public static String QuickAddTerm = "QuickAddTerm";
		public static String AddNonTrans = "AddNonTrans";
		public static String LookupTerm = "LookupTerm";

		// tags
		public static String TagInsertionMode = "TagInsertionMode";
		public static String InsertAllTag = "InsertAllTag";
		public static String RemoveAllTags = "RemoveAllTags";

		// tags in concordance
		public static String TMRemoveTags = "TMRemoveTags";
		public static String TMRemoveAllTags = "TMRemoveAllTags";
		public static String TMRemoveInlineTags = "TMRemoveInlineTags";
		public static String TMRemoveFormatTags = "TMRemoveFormatTags";
		public static String TMRemoveSelectedTags = "TMRemoveSelectedTags";
		public static String TMClearAllFlags = "TMClearAllFlags";
		public static String TMClearFlags = "TMClearFlags";
		public static String TMFlag = "TMFlag";
		public static String TMFlagAll = "TMFlagAll";
		public static String TMJumpToNextFlag = "TMJumpToNextFlag";
		public static String TMReplaceMeta = "TMReplaceMeta";
		public static String TMFilter = "TMFilter";
		
		// stuff in the TM browser window:
		// they are in Controls/Core-level windows, but their implementation is not,
		// so I declare them here temporarily.
		public static String TMMarkMaster = "TMMarkMaster";
		public static String TMMarkDelete = "TMMarkDelete";
		public static String TMMarkMerge = "TMMarkMerge";
		public static String TMMarkSkip = "TMMarkSkip";
		public static String TMMergeSelection = "TMMergeSelection";
		public static String TMMergeCurrent = "TMMergeCurrent";
		public static String TMBackToNormalMode = "TMBackToNormalMode";
		public static String TMHelp = "TMHelp";

		// tags
		public static String InsertNewInlineTag = "InsertNewInlineTag";
		public static String ReorderTags = "ReorderTags";
		public static String CopyNextTagSequence = "CopyNextTagSequence";
		public static String EditInlineTag = "EditInlineTag";
		/// <summary>
		/// ShortInlineTags, MediumInlineTags, FilteredInlineTags and LongInlineTags are four
		/// separate identifiers, not one command with a parameter.
		/// </summary>
		public static String ShortInlineTags = "ShortInlineTags";
		public static String MediumInlineTags = "MediumInlineTags";
		public static String FilteredInlineTags = "FilteredInlineTags";
		public static String LongInlineTags = "LongInlineTags";

		//insert character commands
		public static String TypeEmDash = "TypeEmDash";
		public static String TypeEnDash = "TypeEnDash";
		public static String TypeNonBreakingHyphen = "TypeNonBreakingHyphen";
		public static String TypeNonBreakingSpace = "TypeNonBreakingSpace";
		public static String TypeEllipsis = "TypeEllipsis";
		public static String TypeLRM = "TypeLRM";
		public static String TypeRLM = "TypeRLM";

		/// <summary>
		/// The identifiers from here to the end of the class have no heading, and
		/// ShowPreviewOnViewPane is a key of its own, not a combination of ShowPreview and
		/// ShowViewPane.
		/// </summary>
		public static String ShowPreview = "ShowPreview";
		public static String ShowViewPane = "ShowViewPane";
		public static String ShowPreviewOnViewPane = "ShowPreviewOnViewPane";

		public static String CustomizeAppearance = "CustomizeAppearance";
		public static String ResetCurrentLayout = "ResetCurrentLayout";
		public static String SwitchToNextLayout = "SwitchToNextLayout";
		public static String Layouts = "Layouts";

		public static String MonolingualReview = "MonolingualReview";
		public static String AddAbbreviation = "AddAbbreviation";
		public static String FindAbbreviations = "FindAbbreviations";

		public static String WrapUp = "WrapUp";
		public static String DeliverAll = "DeliverAll";
	}
}
