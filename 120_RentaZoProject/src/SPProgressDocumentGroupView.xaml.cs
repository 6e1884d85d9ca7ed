/*
 * User control for one document group; once the expander has loaded, its minimum width is pinned
 * to its laid-out width so it cannot become narrower than that.
 */
using System.Windows;
using System.Windows.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for SPProgressDocumentGroupView.xaml
    /// </summary>
    [NonLocalized]
    internal partial class SPProgressDocumentGroupView : UserControl
    {
		public SPProgressDocumentGroupView()
        {
            InitializeComponent();
        }

		private void expander_Loaded(object sender, RoutedEventArgs e)
		{
			expander.MinWidth = expander.ActualWidth;
		}
	}
}
