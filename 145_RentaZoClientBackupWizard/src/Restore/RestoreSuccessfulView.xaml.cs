/*
 * Backs the page shown after a restore completes. The view applies localized texts except at
 * design time. Its view model offers two commands that close the application, one of them also
 * opening RentaZo. Each time the page is navigated to, it clears the restore settings held by the
 * shared MainViewModel instance.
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
	/// Interaction logic for RestoreSuccessfulView.xaml
	/// </summary>
	internal partial class RestoreSuccessfulView : UserControl {
		public RestoreSuccessfulView() {
			InitializeComponent();
			// Skipped in the designer, so the designer shows the texts as written in the XAML.
			if (!WPFDesignHelper.IsDesigning()) {
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}
	}

	internal class RestoreSuccessfulViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle {
		public RestoreSuccessfulViewModel() {
			ExitCommand = new RelayCommand(Exit);
			ExitAndOpenRenraTormand = new RelayCommand(ExitAndOpenRentaZo);
		}

		public PageCategory PageCategory => PageCategory.Restore;

		public RelayCommand ExitCommand { get; }
		public RelayCommand ExitAndOpenRenraTormand { get; }

		private void Exit() {
			AppUtility.ExitCurrentApp();
		}
		private void ExitAndOpenRentaZo() {
			AppUtility.ExitCurrentAppAndOpenRentaZo();
		}

		public void NavigatedFrom() {
			
		}

		public void NavigatedTo() {
			// Runs on every arrival at this page. NavigatedFrom is left empty because this page
			// has nothing to undo when it is left.
			MainViewModel.Instance.ClearRestoreSettings();
		}
	}
}
