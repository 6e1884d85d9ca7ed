/*
 * Code-behind of the reusable translation memory selection control. Beyond loading its XAML, it
 * only applies localized texts, and it skips even that in the designer.
 */
using System.Reflection;
using System.Windows.Controls;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.BulkImport;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog
{
	/// <summary>
	/// Interaction logic for ImportTranslationMemoryControl.xaml
	/// </summary>
	// ReSharper disable once RedundantExtendsListEntry
	internal partial class ImportTranslationMemoryControl : UserControl
	{
		public ImportTranslationMemoryControl()
		{
			InitializeComponent();
			if (!WPFDesignHelper.IsDesigning())
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
		}
	}
}
