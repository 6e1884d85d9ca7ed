using RentaZo.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace RentaZo.Project
{
	/// <summary>
	/// Interaction logic for OnlineProjectsForUserView.xaml
	/// </summary>
	internal partial class OnlineProjectsForUserView : UserControl
	{
		#region constructor
		public OnlineProjectsForUserView()
		{
			InitializeComponent();

			// Localisation is skipped in the designer so the view can be rendered there.
			if (WPFDesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}
	
		public OnlineProjectsForUserView(OnlineProjectsForUserViewModel model)
			: this()
		{
			DataContext = model;
		}
		#endregion

		#region private methods
		/// <summary>
		/// We have to subscribe otherwise ListView element does not have the horizontal sroll bar.
		/// This approach is from here: https://codereview.stackexchange.com/questions/139031/scrollviewer-containing-several-listboxes
		/// </summary>
		/// <param name="sender">ScrollViewer</param>
		/// <param name="e">RoutedEventArgs</param>
		private void svProjects_Loaded(object sender, RoutedEventArgs e)
		{
			// Registered with handledEventsToo set to true so the wheel still reaches this handler
			// after the ListView marks the event handled.
			lvProjects.RemoveHandler(ContentControl.MouseWheelEvent, new RoutedEventHandler(OnMouseWheel));
			lvProjects.AddHandler(ContentControl.MouseWheelEvent, new RoutedEventHandler(OnMouseWheel), true);
		}

		/// <summary>
		/// WPF Magic for scrollnig for List view. see: https://stackoverflow.com/questions/3100728/wp7-wide-listbox-issue
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lvProjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Selector lsb = sender as Selector;
			// Only ListBox-derived selectors such as ListView have ScrollIntoView; other selectors
			// are left alone.
			if (lsb is ListBox)
			{
				(lsb as ListBox).ScrollIntoView(lsb.SelectedItem);
			}
		}

		/// <summary>
		/// Event handler taking care of the ListView scroll events so that we can scroll to the ListView
		/// control while having the cursor over the ListView without scrolling its own content
		/// </summary>
		private void OnMouseWheel(object sender, RoutedEventArgs e)
		{
			var eventArg = (MouseWheelEventArgs)e;
			// Delta is positive when scrolling up, so subtracting it moves the outer viewer up;
			// for example a Delta of 120 at offset 300 gives 180.
			svProjects.ScrollToVerticalOffset(svProjects.VerticalOffset - eventArg.Delta);
		}
		#endregion
	}
}
