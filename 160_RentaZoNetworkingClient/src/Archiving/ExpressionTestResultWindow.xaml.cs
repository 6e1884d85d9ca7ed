/*
 * Dialog that shows the matched files. The constructor builds the XAML controls, applies localized
 * texts from this assembly and binds a new ExpressionTestResultViewModel. Once the native window
 * exists, the minimize and maximize buttons are hidden.
 */
using RentaZo.CommonControls.WPF;
using RentaZo.Controls;
using System.Windows;

namespace RentaZo.Networking.Client.Archiving
{
	/// <summary>
	/// Interaction logic for ExpressionTestResultWindow.xaml
	/// </summary>
	public partial class ExpressionTestResultWindow : Window
	{
		public ExpressionTestResultWindow(string basePath, System.Collections.Generic.IEnumerable<ExpressionTestResultItemModel> matchingFiles)
		{
			InitializeComponent();

			ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			DataContext = new ExpressionTestResultViewModel(basePath, matchingFiles);
		}

		/// <summary>
		/// This override runs once the native window handle exists, which the button change needs,
		/// so it cannot be done in the constructor.
		/// </summary>
		protected override void OnSourceInitialized(System.EventArgs e)
		{
			base.OnSourceInitialized(e);

			(this as Window).HideMinimizeAndMaximizeButtons();
		}
	}
}
