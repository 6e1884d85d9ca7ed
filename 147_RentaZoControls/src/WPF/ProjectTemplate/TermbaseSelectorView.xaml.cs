/*
 * Code-behind that creates the termbase selector view model from the content info and binds it as
 * the DataContext, skipping that setup in the designer. AddCreatedTermbase forwards a newly
 * created termbase to the model.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Common;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
	/// <summary>
	/// Interaction logic for TermbaseSelectorView.xaml
	/// </summary>
	public partial class TermbaseSelectorView : UserControl
	{
		private TermbaseSelectorViewModel model;

		/// <summary>
		/// 'new' hides UserControl's inherited MouseEnter and MouseLeave events with plain events
		/// of the same names.
		/// </summary>
		public new event System.EventHandler MouseEnter;
		public new event System.EventHandler MouseLeave;

		public TermbaseSelectorView(TermbaseSelectorContentInfo contentInfo)
		{
			InitializeComponent();
			// In design mode the model stays null, so AddCreatedTermbase would throw there.
			if (WPFDesignHelper.IsDesigning()) return;
			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

			this.model = new TermbaseSelectorViewModel(contentInfo);
			this.DataContext = model;
		}

		public void AddCreatedTermbase(TermbaseInfo termbase)
		{
			this.model.AddCreatedTermbase(termbase);
		}
	}
}
