using Bridarix.Utils;
using System;

namespace RentaZo.LightResources.KeyboardShortcuts
{
	/// <summary>
	/// Contexts combine bitwise; Global is zero, so it cannot be tested with HasFlag, which is
	/// always true for zero.
	/// </summary>
	[Flags]
	public enum ShortcutContext
	{
		/// <summary>
		/// Each other member is a distinct power of two, from 0x001 to 0x200.
		/// </summary>
		Global					= 0x000,
		SegmentEditor				= 0x001,
		TranslationDocument = 0x002,
		TMEditor						= 0x004,
		TBEditor						= 0x008,
		TermExtractor				= 0x010,
		AlignerDocument			= 0x020,
		ErrorsAndWarnings		= 0x040,
		FindReplaceList			= 0x080,
		FrequentSymbols			= 0x100,
		InlineTags					= 0x200,
		// 147's CommandShortcutManager: work areas with their own command lists
		File = 0x400,
		Layout = 0x800,
		SpellCheckPane = 0x1000,
		FindReplaceInLayout = 0x2000,
		ConcordanceWindow = 0x4000,
		// 147's CommandShortcutManager: a command registered in no context
		Unknown = 0x8000,
		// 147's ShortcutEditorViewModel (global contexts)
		GLOBAL = Global,
		ALWAYS = Global,
		// 147's MainWindowCommandControl (default context)
		EditorRow = SegmentEditor,
		// 147's CommandShortcutManager (TM and termbase tab commands act in their editors)
		TranslationMemory = TMEditor,
		Termbase = TBEditor,
		// 147's CommandShortcutManager (segment commands act in the translation document)
		TranslationEditor = TranslationDocument,
		// 147's CommandShortcutManager and ShortcutEditorViewModel, TagShortcutViewModel
		Symbol = FrequentSymbols,
		SYMBOL_INSERTION = FrequentSymbols,
		Tag = InlineTags,
		INLINE_TAG_INSERTION = InlineTags,
		// 209's TBDirectEditControl, 048's TEXControl, 158's AlignmentControlBase, 120's ResolveErrorWarningControlEx
		TermbaseEditor = TBEditor,
		TEX = TermExtractor,
		Alignment = AlignerDocument,
		QALogWindow = ErrorsAndWarnings
	}

	public static class ShortcutContextExtensions
	{
		// 147's ShortcutContextInfo, ShortcutContextViewModel, ShortcutEditorViewModel: the context's shown name
		public static string GetContextName(this ShortcutContext context)
		{
			return context.ToString();
		}
	}
}
