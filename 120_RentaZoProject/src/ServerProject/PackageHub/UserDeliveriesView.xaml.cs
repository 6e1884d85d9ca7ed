/*
 * Holds a view model for one user's deliveries and a WPF view for them. UserDeliveriesViewModel
 * wraps each delivery in a DeliveryViewModel that shares the parent view model, and lets the group
 * collapse or expand. UserPackagesView localizes its texts at startup and keeps its list from
 * holding a selection.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.PackageHub;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.ServerProject.PackageHub
{
	#region * UserDeliveriesViewModel *

	internal class UserDeliveriesViewModel : ViewModelBase
	{
		public RelayCommand CollapseExpandCommand { get; private set; }

		public UserDeliveriesViewModel(PackageOverviewViewModel parentViewModel, string userName, IEnumerable<ServerDeliveryInfo> deliveries)
		{
			this.UserName = userName;
			this.Deliveries = new ObservableCollection<DeliveryViewModel>();
			this.Collapsed = false;
			// Deliveries are added in ascending SequenceNumber order, so the list shows them in
			// that order.
			foreach (ServerDeliveryInfo deliveryInfo in deliveries.OrderBy(d => d.SequenceNumber))
			{
				this.Deliveries.Add(new DeliveryViewModel(parentViewModel, userName, deliveryInfo));
			}
			this.CollapseExpandCommand = new RelayCommand(this.collapseExpandExecute, this.collapseExpandCanExecute);
		}

		public ObservableCollection<DeliveryViewModel> Deliveries { get; private set; }
		public string UserName { get; private set; }
		public bool Collapsed { get; set; }

		#region * Command methods *
		private void collapseExpandExecute()
		{
			this.Collapsed = !this.Collapsed;
			// An empty property name tells WPF bindings that every property may have changed,
			// which refreshes anything bound to Collapsed.
			this.RaisePropertyChanged(string.Empty);
		}
		private bool collapseExpandCanExecute() 
		{
			return true;
		}

		#endregion
	}
	
	#endregion
	/// <summary>
	/// Interaction logic for UserPackagesView.xaml
	/// </summary>
	[Bridarix.Utils.GUI.RentaZoLocalized]
	public partial class UserPackagesView: ContentControl
	{
		public UserPackagesView()
		{
			this.InitializeComponent();
			// In the designer, runtime localization is skipped and the texts stay as they are.
			if (RentaZo.Controls.WPFDesignHelper.IsDesigning()) return;
			RentaZo.Controls.ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		private void lvPackages_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Clearing the selection raises this event again with nothing selected, and that call
			// just sets null once more.
			var lb = sender as ListView;
			if (lb != null)
				lb.SelectedItem = null;
		}
	}
}
