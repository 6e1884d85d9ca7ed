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
		InlineTags					= 0x200
	}
}
