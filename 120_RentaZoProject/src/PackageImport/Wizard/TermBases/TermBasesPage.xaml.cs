/*
 * Wizard page view for package termbases. It hands itself to its TermBasesPageViewModel whenever
 * that becomes the DataContext, and it opens the single and bulk import dialogs owned by the
 * wizard, turning cancellation into null.
 */
using RentaZo.Project.PackageImport.Wizard.TermBases.BulkImportDialog;
using RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog;
using RentaZo.Termbase.Common;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Controls;

namespace RentaZo.Project.PackageImport.Wizard.TermBases
{
    /// <summary>
    /// Interaction logic for TermBasesPage.xaml
    /// </summary>
    internal partial class TermBasesPage : WizardPage, ITermBasesPage
    {
		public TermBasesPage()
		{
			InitializeComponent();
			
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}

			DataContextChanged += TermBasesPage_DataContextChanged;
		}

		private void TermBasesPage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (DataContext is TermBasesPageViewModel tbViewModel)
			{
				// The view model opens dialogs through Page, so this must run before any import
				// option is changed.
				tbViewModel.Page = this;
			}
		}

		public ImportIntoTermBaseOptions ShowImportIntoDialog(ImportTermbaseControlViewModel controlViewModel)
		{
			var importTermbaseDialog = new ImportTermbaseDialog(controlViewModel)
			{
				Owner = Wizard
			};
			var result = importTermbaseDialog.ShowDialog();
			// Anything but true, such as closing the window, means no choice was made; Result is
			// set only by CloseWithResult.
			if (result != true)
			{
				return null;
			}

			return importTermbaseDialog.Result;
		}

		public TBBulkActionResult ShowBulkImportIntoDialog(ImportTermbaseControlViewModel controlViewModel, bool isRemote)
		{
			var dlg = new BulkImportTermbaseDialog(controlViewModel, isRemote)
			{
				Owner = Wizard
			};
			var result = dlg.ShowDialog();
			if (result != true)
			{
				return null;
			}

			return dlg.Result;
		}
	}
}
