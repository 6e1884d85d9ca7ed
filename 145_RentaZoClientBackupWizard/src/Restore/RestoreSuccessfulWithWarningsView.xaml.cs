/*
 * Backs the page shown after a restore finishes with warnings. It has the same structure as the
 * plain success page. The view localizes its texts outside the designer. The view model exposes
 * one command that exits and one that exits and opens RentaZo. Arriving on the page clears the
 * restore settings in the shared MainViewModel instance.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ModernWpf.Controls;
using RentaZo.ClientBackup.Wizard.Dialogs;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using System.Windows.Markup;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.ClientBackup.Wizard.Common;
using GalaSoft.MvvmLight.Command;

namespace RentaZo.ClientBackup.Wizard.Restore {
	/// <summary>
	/// Interaction logic for RestoreSuccessfulWithWarningsView.xaml
	/// </summary>
	internal partial class RestoreSuccessfulWithWarningsView : UserControl {
		public RestoreSuccessfulWithWarningsView() {
			InitializeComponent();
			// Localization runs only outside the designer.
			if (!WPFDesignHelper.IsDesigning()) {
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}
	}

	internal class RestoreSuccessfulWithWarningsViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle {
		public RestoreSuccessfulWithWarningsViewModel() {
			ExitCommand = new RelayCommand(Exit);
			ExitAndOpenRenraTormand = new RelayCommand(ExitAndOpenRentaZo);
		}

		public RelayCommand ExitCommand { get; }
		public RelayCommand ExitAndOpenRenraTormand { get; }

		public PageCategory PageCategory => PageCategory.Restore;

		private void Exit() {
			AppUtility.ExitCurrentApp();
		}
		private void ExitAndOpenRentaZo() {
			AppUtility.ExitCurrentAppAndOpenRentaZo();
		}

		public void NavigatedFrom() {
			
		}
		public void NavigatedTo() {
			// Called on each navigation to this page, not once per view model.
			MainViewModel.Instance.ClearRestoreSettings();
		}
	}
}
