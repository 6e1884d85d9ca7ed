/*
 * Code-behind of the bulk translation memory import window. It localizes its texts outside the
 * designer and binds to a bulk view model built from the shared control view model. When that view
 * model calls CloseWithResult, it stores the chosen option and target and closes with a true
 * dialog result.
 */
using System.Reflection;
using System.Windows;
using RentaZo.Controls;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories.BulkImport
{
	/// <summary>
	/// Interaction logic for BulkImportTranslationMemoriesDialog.xaml
	/// </summary>
	// ReSharper disable once RedundantExtendsListEntry
	internal partial class BulkImportTranslationMemoriesDialog : Window, IBulkImportTranslationMemoriesDialog
	{
		/// <summary>
		/// Stays null when the window is closed in any other way.
		/// </summary>
		public TMBulkActionResult Result;

		public BulkImportTranslationMemoriesDialog(ImportTranslationMemoryControlViewModel controlViewModel, bool isRemote)
		{
			InitializeComponent();
			if (!WPFDesignHelper.IsDesigning())
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

			DataContext = new BulkImportTranslationMemoriesDialogViewModel(controlViewModel, isRemote);
		}

		public void CloseWithResult(TMImportOption importOption, TranslationMemoryItem importIntoTM)
		{
			Result = new TMBulkActionResult(importOption, importIntoTM);
			DialogResult = true;
			Close();
		}
	}
}
