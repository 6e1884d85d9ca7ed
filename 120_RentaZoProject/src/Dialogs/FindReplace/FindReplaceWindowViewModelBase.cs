/*
 * Holds the find/replace model and the control view model currently shown, with change
 * notification on the latter; closing saves the model's data.
 */
using RentaZo.Controls.FindReplace.Model;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project.Dialogs.FindReplace {
	public class FindReplaceWindowViewModelBase : ViewModelBase {
		protected FindReplaceModel model;
		protected FindReplaceViewModelBase shownControl;

        public FindReplaceWindowViewModelBase(FindReplaceModel model, FindReplaceViewModelBase shownControl) {
            this.model = model;
            this.shownControl = shownControl;
        }

        public FindReplaceViewModelBase ShownControl {
            get { return this.shownControl; }
            set { Set(ref this.shownControl, value, "ShownControl"); }
        }

		/// <summary>
		/// The window calls this only when the shown control is not busy.
		/// </summary>
		public void Closing() {
			this.model.SaveData();
		}
	}
}
