/*
 * Modal window that hosts the termbase picker. It wraps the given control view model in a dialog
 * view model, stores the chosen options and closes with a true DialogResult, and it can ask about
 * missing languages in an owned child dialog.
 */
using System.Windows;
using System.Reflection;
using RentaZo.Controls;

namespace RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog
{
	/// <summary>
	/// Interaction logic for ImportTermbaseDialog.xaml
	/// </summary>
	internal partial class ImportTermbaseDialog : Window, IImportTermbaseDialog
	{
		public ImportTermbaseDialog(ImportTermbaseControlViewModel controlViewModel)
		{
			InitializeComponent();
		
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}

			DataContext = new ImportTermbaseDialogViewModel(controlViewModel);
		}

		public ImportIntoTermBaseOptions Result { get; private set; }

		public void CloseWithResult(ImportIntoTermBaseOptions result)
		{
			Result = result;
			DialogResult = true;
			Close();
		}

		public bool? WarnImportMissingLanguages(string termBaseName)
		{
			var dlg = new MissingLanguagesDialog(termBaseName)
			{
				Owner = this
			};
			var dialogResult = dlg.ShowDialog();
			// Null means the child dialog was closed without either button; otherwise its
			// AddMissingLanguages answer is returned.
			if (dialogResult != true)
			{
				return null;
			}

			return dlg.AddMissingLanguages;
		}
	}
}
