using System;
using RentaZo.Controls.EditBox;

namespace RentaZo.Translation
{
	/// <summary>
	/// MQ-6655: usually, you can select text in both the source and the target panels.
	///   You don't have to be careful, because when you do an operation in the target,
	///   the caret in the source panel will remain where it was. However, if the operation is
	///   applied to the source panel as well, the selected text will be updated, and the target
	///   selection will be lost. This class saves the insertion position of both panels in its
	///   ctor, then restores them in Dispose. Therefore, you can call InsertTags,
	///   which updates the source selection, then restores the target panel selection.
	/// </summary>
	public class CaretSaver : IDisposable
	{
		private IEditBox eb1;
		private IEditBox eb2;
		/// <summary>
		/// -1 marks a position that was never captured, so Dispose leaves a pane it had no editor
		/// for untouched.
		/// </summary>
		private int pos1 = -1;
		private int pos2 = -1;

		public CaretSaver(IEditBox eb1, IEditBox eb2)
		{
			this.eb1 = eb1;
			if (eb1 != null)
				pos1 = eb1.InsPos;

			this.eb2 = eb2;
			if (eb2 != null)
				pos2 = eb2.InsPos;
		}

		/// <summary>
		/// Restores both carets in constructor order; a null editor or uncaptured position is
		/// skipped, and calling this twice just sets the same positions again.
		/// </summary>
		public void Dispose()
		{
			if (eb1 != null && pos1 != -1)
				eb1.SetCaret(pos1);
			if (eb2 != null && pos2 != -1)
				eb2.SetCaret(pos2);
		}
	}
}
