/*
 * Hosts a find/replace view model as its DataContext and refreshes that model's shown control each
 * time the window is activated. On closing, the window stays open and shows a message while the
 * shown control is busy; otherwise the view model's Closing hook runs.
 */
using System;
using System.ComponentModel;
using System.Windows;
using RentaZo.Common;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.Dialogs.FindReplace {
	[NonLocalized]
	public class FindReplaceWindowBase : Window {
		public FindReplaceWindowBase() {
			this.Activated += FindReplaceWindowBase_Activated;
		}

		public FindReplaceWindowBase(FindReplaceWindowViewModelBase viewModel)
			: this()
		{
			this.DataContext = viewModel;
		}

		protected virtual void setFocusOnFindWhat() { }

		private void FindReplaceWindowBase_Activated(object sender, EventArgs e) {
			this.Refresh();
		}

		/// <summary>
		/// Refreshes directly instead of relying only on the Activated handler, then lets
		/// subclasses move focus to their find field.
		/// </summary>
		public void ActivateAndRefresh() {
			this.Activate();
			this.Refresh();
			this.setFocusOnFindWhat();
		}

		public void Refresh() {
			FindReplaceWindowViewModelBase viewModel = this.DataContext as FindReplaceWindowViewModelBase;
			if (viewModel != null && viewModel.ShownControl != null) {
				viewModel.ShownControl.Refresh();
			}
		}

		/// <summary>
		/// If the DataContext is not this view model type, the close goes ahead without any busy
		/// check or save.
		/// </summary>
		protected void Window_Closing(object sender, CancelEventArgs e) {
			FindReplaceWindowViewModelBase viewModel = this.DataContext as FindReplaceWindowViewModelBase;
			if (viewModel != null) {
				if (viewModel.ShownControl.IsBusy) {
					e.Cancel = true;
					MessageBox.Show(RentaZoResourceManager.Instance.GetString("FindReplace.BusyOnClose"));
				} else {
					viewModel.Closing();
				}
			}
		}
	}
}
