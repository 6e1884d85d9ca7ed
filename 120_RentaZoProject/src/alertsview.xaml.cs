/*
 * Filters a list of alerts by severity using three toggle buttons and stores each toggle's state
 * in the user's dashboard preferences. When the data context changes, the control moves its
 * PropertyChanged subscription to the new view model and then puts a filter on the default
 * collection view of that view model's current items, or removes it if the items cannot be
 * filtered. A toggle click writes its preference, saves the user data and refreshes the list's
 * view so the filter runs again. A summary button opens an overlay next to itself that shows a
 * row's additional items.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.TabDocuments.Dashboard.PM.Alerts;

namespace RentaZo.Project
{
	/// <summary>
	/// Interaction logic for AlertsView.xaml
	/// </summary>
	public partial class AlertsView : UserControl
	{
		private AlertsViewModel viewModel;

		public AlertsView()
		{
			this.InitializeComponent();
			// Runs after InitializeComponent, because the localizer can only set texts on elements
			// that already exist.
			ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		#region Filter helpers

		/// <summary>
		/// Filter predicate for the collection view. An item is shown only if it is an alerts item
		/// and the toggle for its severity is checked. Items of another type and unknown severities
		/// are hidden.
		/// </summary>
		private bool alertsFilter(object obj)
		{
			AlertsDetailsItemViewModel vm = obj as AlertsDetailsItemViewModel;
			if (vm == null) return false;
			switch (vm.Severity)
			{
				case AlertsSeverity.Information:
					return this.tbtnInf.IsChecked.Value;
				case AlertsSeverity.Warning:
					return this.tbtnWar.IsChecked.Value;
				case AlertsSeverity.Error:
					return this.tbtnErr.IsChecked.Value;
				default:
					return false;
			}
		}

		/// <summary>
		/// Checks all three toggles and turns on all three preferences, then saves once.
		/// </summary>
		private void btnShowAll_Click(object sender, RoutedEventArgs e)
		{
			this.tbtnInf.IsChecked = true;
			this.tbtnWar.IsChecked = true;
			this.tbtnErr.IsChecked = true;

			UserApplicationData.Instance.DashboardPreferences.ShowErrorAlerts = true;
			UserApplicationData.Instance.DashboardPreferences.ShowWarningAlerts = true;
			UserApplicationData.Instance.DashboardPreferences.ShowInformationAlerts = true;
			UserApplicationData.Instance.saveUserAppData();
			// Refresh runs alertsFilter again. The filter reads the toggle buttons, not the saved
			// preferences.
			CollectionViewSource.GetDefaultView(this.lvAlerts.ItemsSource).Refresh();
		}

		/// <summary>
		/// The warning and information handlers below follow the same steps for their own toggle
		/// and preference.
		/// </summary>
		private void tbtnErr_Click(object sender, RoutedEventArgs e)
		{
			bool sowAlerts = this.tbtnErr.IsChecked.Value;
			UserApplicationData.Instance.DashboardPreferences.ShowErrorAlerts = sowAlerts;
			UserApplicationData.Instance.saveUserAppData();
			CollectionViewSource.GetDefaultView(this.lvAlerts.ItemsSource).Refresh();
		}

		private void tbtnWar_Click(object sender, RoutedEventArgs e)
		{
			bool sowAlerts = this.tbtnWar.IsChecked.Value;
			UserApplicationData.Instance.DashboardPreferences.ShowWarningAlerts = sowAlerts;
			UserApplicationData.Instance.saveUserAppData();
			CollectionViewSource.GetDefaultView(this.lvAlerts.ItemsSource).Refresh();
		}

		private void tbtnInf_Click(object sender, RoutedEventArgs e)
		{
			bool sowAlerts = this.tbtnInf.IsChecked.Value;
			UserApplicationData.Instance.DashboardPreferences.ShowInformationAlerts = sowAlerts;
			UserApplicationData.Instance.saveUserAppData();
			CollectionViewSource.GetDefaultView(this.lvAlerts.ItemsSource).Refresh();
		}

		private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Unsubscribes from the previous view model so that its property changes no longer
			// reset the filter.
			if (this.viewModel != null)
				this.viewModel.PropertyChanged -= this.viewModel_PropertyChanged;
			// The cast expects an AlertsViewModel, and any other type throws InvalidCastException.
			this.viewModel = (AlertsViewModel)this.DataContext;
			this.viewModel.PropertyChanged += this.viewModel_PropertyChanged;

			this.refreshFilter();
		}

		private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The filter sits on the view of one specific collection, so it has to be set again
			// when the collection is replaced or when CanBeFiltered changes.
			if (e.PropertyName is "CanBeFiltered" or "CurrentItems")
				this.refreshFilter();
		}

		private void refreshFilter()
		{
			var collectionView = (CollectionView)CollectionViewSource.GetDefaultView(this.viewModel.CurrentItems);

			if (this.viewModel.CanBeFiltered)
				collectionView.Filter = this.alertsFilter;
			else
				collectionView.Filter = null;
		}

		private void btnItemsSummary_Click(object sender, RoutedEventArgs e)
		{
			var button = (Button)sender;
			// Inside a row, the button's DataContext is that row's item view model.
			var viewModel = (ItemsAndDetailsViewModel)button.DataContext;
			// Passes the button's top-left corner in screen coordinates along with its size, so
			// the overlay can place itself at the button.
			var window = new ItemListOverlayView(button.PointToScreen(new Point()), button.ActualHeight, button.ActualWidth);
			window.DataContext = viewModel.AdditionalItems;
			window.Show();
		}

		#endregion
	}
}
