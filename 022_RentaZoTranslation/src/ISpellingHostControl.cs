using System.Drawing;
using Bridarix.Utils;
using RentaZo.Controls.EditBox;

namespace RentaZo.Translation
{
	/// <summary>
	/// The translation view as the spelling dialog's controller and page (SpellingController, SpellingControl) use it once
	/// the dialog has opened: the built TranslationControl and 177's older one (RentaZo.Translation.Legacy), whose spelling
	/// dialog takes the same controller and page. Written from those calls.
	/// </summary>
	public interface ISpellingHostControl
	{
		int ActiveRowNum { get; }
		IEditBox ActiveTargetCell { get; }
		void UpdateView();
		void SelectCorrectableWord(int segmentPos, IntRange wordRange, out Point scstart, out Point scend);
	}
}
