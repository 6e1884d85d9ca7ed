/*
 * Records the caret positions of up to two edit boxes when it is created and puts the carets back
 * on Dispose, so a using block can change the text and restore them; a null box is skipped.
 */
using System;
using Bridarix.EditBox;

namespace RentaZo.Translation {
	public class CaretSaver : IDisposable {
		Bridarix.EditBox.IEditBox eb1;
		Bridarix.EditBox.IEditBox eb2;
		/// <summary>
		/// -1 means no position was taken, which Dispose checks before restoring.
		/// </summary>
		int pos1 = -1;
		int pos2 = -1;

		public CaretSaver(Bridarix.EditBox.IEditBox eb1, Bridarix.EditBox.IEditBox eb2) {
			this.eb1 = eb1;
			if (eb1 != null) pos1 = eb1.InsPos;
			this.eb2 = eb2;
			if (eb2 != null) pos2 = eb2.InsPos;
		}

		#region IDisposable Members

		public void Dispose() {
			if (eb1 != null && pos1 != -1) eb1.SetCaret(pos1);
			if (eb2 != null && pos2 != -1) eb2.SetCaret(pos2);
		}

		#endregion
	}
}
