/*
 * Contract for a source of autocomplete suggestions, with settable confirm keys and behavior mode.
 */
using System;
using System.Collections.ObjectModel;
using RentaZo.Controls.EditBox;

namespace Bridarix.EditBox
{
	public interface IAutoCompleteSource
	{
		/// <summary>
		/// Builds suggestions from the text, caret position and trigger characters; the read-only
		/// collection stops callers from changing the result.
		/// </summary>
		ReadOnlyCollection<AutoCompleteItem> GetAutoCompleteItems (String text, Int32 caretPos, Char[] triggerChars);
		ACConfirmKeys ACConfirmKey { get; set; }
		AutoCompleteBehavior AutoCompleteBehavior { get; set; }
	}
}
