/*
 * Backs the restore failure page, which shows the exception's message and stack trace and offers
 * to go back or try again. Both commands build a fresh restore page from the same settings.
 */
using System;
using GalaSoft.MvvmLight.Command;
using RentaZo.ClientBackup.Logic.Restore;
using RentaZo.ClientBackup.Wizard.Backup;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.ClientBackup.Wizard.Restore
{
	internal class RestoreFailedViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle
	{
		private readonly RestoreSettings settings;

		public RelayCommand BackCommand
		{
			get;
		}

		public RelayCommand TryAgainCommand
		{
			get;
		}

		public PageCategory PageCategory
		{
			get
			{
				return PageCategory.Restore;
			}
		}

		public string ErrorMessage
		{
			get;
		} = string.Empty;


		public RestoreFailedViewModel(RestoreSettings settings, Exception exception)
		{
			BackCommand = new RelayCommand(Back);
			TryAgainCommand = new RelayCommand(TryAgain);
			if (exception != null)
			{
				// The message and the stack trace go on separate lines; when there is no exception
				// the text stays empty.
				ErrorMessage = exception.Message + System.Environment.NewLine + exception.StackTrace;
			}
			this.settings = settings;
		}

		private void Back()
		{
			NavigationService.Instance.NavigateTo(new RestoreViewModel(settings));
		}

		private void TryAgain()
		{
			// The restore page is navigated to first, so it is already on screen when its restore
			// command runs.
			RestoreViewModel restoreViewModel = new RestoreViewModel(settings);
			NavigationService.Instance.NavigateTo(restoreViewModel);
			restoreViewModel.RestoreCommand.Execute(false);
		}

		public void NavigatedTo()
		{
		}

		public void NavigatedFrom()
		{
		}
	}
}
