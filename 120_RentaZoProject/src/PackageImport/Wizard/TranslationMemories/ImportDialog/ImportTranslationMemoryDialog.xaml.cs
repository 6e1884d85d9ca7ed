/*
 * Code-behind of the single translation memory import window. It localizes its texts outside the
 * designer and wraps the given control view model in its own view model. CloseWithResult stores
 * the chosen memory and closes with a true dialog result; otherwise Result stays null.
 */
using System.Reflection;
using System.Windows;
using RentaZo.Controls;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog
{
	/// <summary>
	/// Interaction logic for ImportTranslationMemoryDialog.xaml
	/// </summary>
	// ReSharper disable once RedundantExtendsListEntry
	internal partial class ImportTranslationMemoryDialog : Window, IImportTranslationMemoryDialog
	{
		public TranslationMemoryItem Result {get; private set;}

		public ImportTranslationMemoryDialog(ImportTranslationMemoryControlViewModel controlViewModel)
		{
			InitializeComponent();
			if (!WPFDesignHelper.IsDesigning())
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			DataContext = new ImportTranslationMemoryDialogViewModel(controlViewModel);
		}

		public void CloseWithResult(TranslationMemoryItem result)
		{
			Result = result;
			DialogResult = true;
			Close();
		}
	}
}
