/*
 * Warning window that asks whether languages missing from the named termbase should be added. Each
 * button records the answer and sets DialogResult to true, which closes the window, so ShowDialog
 * returns true only after a button click.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using RentaZo.Controls;
using RentaZo.Controls.Helpers;

namespace RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog
{
	public partial class MissingLanguagesDialog : Window
	{
		public MissingLanguagesDialog(string termBaseName)
		{
			TermBaseName = termBaseName;

			InitializeComponent();

			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}

		/// <summary>
		/// Standard warning icon converted to an image source for binding.
		/// </summary>
		public ImageSource WarningIconSource { get; } = IconHelper.ConvertMessageBoxImageToSource(MessageBoxImage.Warning);

		public bool AddMissingLanguages { get; private set; }

		public string TermBaseName { get; }

		private void AddLanguagesButton_Click(object sender, RoutedEventArgs e)
		{
			AddMissingLanguages = true;
			DialogResult = true;
		}

		private void IgnoreLanguagesButton_Click(object sender, RoutedEventArgs e)
		{
			AddMissingLanguages = false;
			DialogResult = true;
		}
	}
}
