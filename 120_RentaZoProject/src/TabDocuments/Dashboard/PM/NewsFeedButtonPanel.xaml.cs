/*
 * Shows a news button that switches to its active look, with a count in the tooltip, when the news
 * loader reports new items. Clicking it opens a news popup beside the button and resets the button
 * to its base look. The loader subscription is made in the constructor, renewed on each Loaded and
 * removed on Unloaded.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Bridarix.Utils.GUI;
using RentaZo.Common;
using RentaZo.Controls;
using Bridarix.Utils;
using System.Windows.Markup;

namespace RentaZo.Project.TabDocuments.Dashboard.PM
{
	/// <summary>
	/// Interaction logic for NewsFeedButtonPanel.xaml
	/// </summary>
	[NonLocalized]
	public partial class NewsFeedButtonPanel : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Set when new items arrive and cleared after the popup opens; the popup's view model uses
		/// it to choose which items to list.
		/// </summary>
		bool newPieces;

		public NewsFeedButtonPanel()
		{
			InitializeComponent();
			if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.SuppressNews)
			{
				btnNews.ToolTip = RentaZoResourceManager.Instance.GetString("Dashboard.Newsfeed.TooltipDisabled");
			}
			{
				NewsLoader.Instance.NewPieceOfNews += Instance_NewPieceOfNews;
				// Removing before adding keeps exactly one subscription when the control is loaded
				// again, so the handler never runs twice per event.
				Loaded += (s, e) => { NewsLoader.Instance.NewPieceOfNews -= Instance_NewPieceOfNews; NewsLoader.Instance.NewPieceOfNews += Instance_NewPieceOfNews; };
			}
		}

		void Instance_NewPieceOfNews(int count)
		{
			// The event may be raised off the UI thread, so the update is posted to the button's
			// dispatcher.
			btnNews.Dispatcher.BeginInvoke(new Action<int>(activateNewsButton), count);
		}

		void activateNewsButton(int count)
		{
			btnNews.Template = this.Resources["ActiveButtonTemplate"] as ControlTemplate;
			btnNews.ToolTip = String.Format(RentaZoResourceManager.Instance.GetString("Dashboard.Newsfeed.TooltipNewItems"), count);
			newPieces = true;
		}

		private void btnNews_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;

			var parent = ThreadParentFormHelper.CurrentThreadsParentForm;
			var point = btnNews.PointToScreen(new Point(0, 0));
			// The popup is placed at the button's bottom-right corner in screen coordinates. For
			// example, a 30x20 button at (100,50) gives (130,70).
			NewsPopupView popup = new NewsPopupView(new Point(point.X + btnNews.ActualWidth, point.Y + btnNews.ActualHeight));
			var interop = new System.Windows.Interop.WindowInteropHelper(popup);
			// The host form's window handle becomes the owner of the WPF popup.
			interop.Owner = parent.Handle;
			popup.DataContext = new NewsPopupViewModel(newPieces);
			popup.Show();

			btnNews.Template = this.Resources["BaseButtonTemplate"] as ControlTemplate;
			btnNews.ToolTip = RentaZoResourceManager.Instance.GetString("Dashboard.Newsfeed.TooltipNoNewItems");
			newPieces = false;
		}

		public void UnsubscribeFromEvents()
		{
			NewsLoader.Instance.NewPieceOfNews -= Instance_NewPieceOfNews;
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			UnsubscribeFromEvents();
		}
	}
}
