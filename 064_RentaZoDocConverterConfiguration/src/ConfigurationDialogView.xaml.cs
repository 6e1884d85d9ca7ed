/*
 * Code-behind for the configuration dialog window. It localizes its texts at run time and takes
 * its view model through SetViewModel. On OK it has the view model finalize filter and config
 * settings on the import tasks before closing with a true result. Minimizing the dialog also
 * minimizes its WinForms owner window, when one is found.
 */
using RentaZo.Controls;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;

namespace RentaZo.DocConverterConfiguration
{
	public partial class ConfigurationDialogView : Window
	{
		public ConfigurationDialogView()
		{
			InitializeComponent();
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}

		public void SetViewModel(ConfigurationDialogViewModel viewModel)
		{
			if (viewModel == null)
			{
				throw new ApplicationException("ConfigurationDialogViewModel can not be NULL.");
			}
			base.DataContext = viewModel;
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			(base.DataContext as ConfigurationDialogViewModel).FinalizeFilterAndConfigSettingsOnImportTasks();
			// Setting DialogResult closes the window; Cancel closes without it, so ShowDialog
			// returns false.
			base.DialogResult = true;
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		protected override void OnStateChanged(EventArgs e)
		{
			base.OnStateChanged(e);
			if (WindowState == WindowState.Minimized)
			{
				// The owner handle is looked up as a WinForms control; an owner that is not a
				// WinForms form gives null and is skipped.
				System.Windows.Forms.Form ownerForm = (System.Windows.Forms.Form)System.Windows.Forms.Control.FromHandle(new WindowInteropHelper(this).Owner);
				if (ownerForm != null)
				{
					ownerForm.WindowState = System.Windows.Forms.FormWindowState.Minimized;
				}
			}
		}
	}
}
