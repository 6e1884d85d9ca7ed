/*
 * Backs the schedule page, which loads the saved scheduled backup configs and shows them newest
 * first. From there the user can add, edit, toggle, delete or run each schedule once, or open its
 * last log. Each change to the list is also written to the scheduled backup config store, so the
 * page and the store stay in step. Running a schedule builds one-off backup settings from it and
 * hands them to the backup progress page. Context must be set before the add, edit or run commands
 * run, because they use it to show dialogs.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils.Threading;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Schedule;
using RentaZo.ClientBackup.Wizard.Backup;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Logs;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Controls.WPF.Common;
using RentaZo.Common.Application;
using RentaZo.ClientBackup.Logic.Utility;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
	internal class ScheduleViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle
	{
		/// <summary>
		/// Supplies the dialogs; the constructor does not set it, so the owner must assign it.
		/// </summary>
		public IScheduleContext Context;

		private ObservableCollection<ScheduledBackupItem> backups;

		public ObservableCollection<ScheduledBackupItem> Backups
		{
			get
			{
				return backups;
			}
			set
			{
				Set<ObservableCollection<ScheduledBackupItem>>(ref backups, value, "Backups");
			}
		}

		public RelayCommand AddNewScheduleCommand
		{
			get;
		}

		public RelayCommand<ScheduledBackupItem> SwitchToggledCommand
		{
			get;
		}

		public RelayCommand<ScheduledBackupItem> EditCommand
		{
			get;
		}

		public RelayCommand<ScheduledBackupItem> DeleteCommand
		{
			get;
		}

		public RelayCommand<ScheduledBackupItem> RunOnceCommand
		{
			get;
		}

		public RelayCommand<ScheduledBackupItem> OpenLogCommand
		{
			get;
		}

		public PageCategory PageCategory
		{
			get
			{
				return PageCategory.Schedule;
			}
		}

		public ScheduleViewModel()
		{
			AddNewScheduleCommand = new RelayCommand(AddNewSchedule);
			SwitchToggledCommand = new RelayCommand<ScheduledBackupItem>(SwitchToggled);
			EditCommand = new RelayCommand<ScheduledBackupItem>(EditSchedule);
			DeleteCommand = new RelayCommand<ScheduledBackupItem>(DeleteSchedule);
			RunOnceCommand = new RelayCommand<ScheduledBackupItem>(RunSchedule);
			OpenLogCommand = new RelayCommand<ScheduledBackupItem>(OpenLog);
			// Ordering by CreatedOn descending puts the newest schedule first, and
			// AddScheduleDialogClosedByPrimary keeps that order by inserting at index 0.
			Backups = new ObservableCollection<ScheduledBackupItem>((from x in MainViewModel.Instance.GetScheduledBackupConfigStore().GetScheduledBackupConfigs()
				select ScheduledBackupConfigConverter.ToViewModel(x, MainViewModel.Instance.HistoryStore) into x
				orderby x.CreatedOn descending
				select x));
		}

		private async void RunSchedule(ScheduledBackupItem obj)
		{
			// If a backup or restore is already in progress, the run is dropped without a message.
			if (NamedSystemLock.ExistsWithName(AppMutexNames.RentaZoBackupRestoreIsInProgress))
			{
				return;
			}
			// Each pass asks the user about the running client. Declining ends the run; otherwise
			// the lock is checked again, so the loop exits only once the client lock is gone.
			while (NamedSystemLock.ExistsWithName(AppMutexNames.RentaZoClientRunning))
			{
				if (!(await Context.ShowRentaZoIsRunningDialog()))
				{
					return;
				}
			}
			BackupSettings scheduleBackupSettings = obj.ScheduleBackupSettings;
			// The backup file goes in the schedule's folder and is named from the schedule name
			// and the current time; the selections are copied from the stored settings.
			BackupSettings backupSettings = new BackupSettings(
				System.IO.Path.Combine(obj.Path, BackupWizardAppHelper.GetBackupFileName(obj.Name, DateTime.Now)))
			{
				BackUpRentaZoOptions = scheduleBackupSettings.BackUpRentaZoOptions,
				BackupAllCorpora = scheduleBackupSettings.BackupAllCorpora,
				SelectedCorpora = scheduleBackupSettings.SelectedCorpora,
				BackupAllLightResources = scheduleBackupSettings.BackupAllLightResources,
				SelectedLightResources = scheduleBackupSettings.SelectedLightResources,
				BackupAllMuses = scheduleBackupSettings.BackupAllMuses,
				SelectedMuses = scheduleBackupSettings.SelectedMuses,
				BackupAllProjects = scheduleBackupSettings.BackupAllProjects,
				SelectedProjects = scheduleBackupSettings.SelectedProjects,
				BackupAllTermBases = scheduleBackupSettings.BackupAllTermBases,
				SelectedTermBases = scheduleBackupSettings.SelectedTermBases,
				BackupAllTranslationMemories = scheduleBackupSettings.BackupAllTranslationMemories,
				SelectedTranslationMemories = scheduleBackupSettings.SelectedTranslationMemories,
				ScheduledBackupId = obj.Id
			};
			BackupProgressViewModel backupProgressViewModel = new BackupProgressViewModel(backupSettings);
			try
			{
				NavigationService.Instance.NavigateTo(backupProgressViewModel);
				await backupProgressViewModel.DoBackup();
			}
			finally
			{
				// The progress view model is disposed even when the backup throws.
				BackupProgressViewModel disposable = backupProgressViewModel;
				if (disposable != null)
				{
					((IDisposable)disposable).Dispose();
				}
			}
		}

		private void DeleteSchedule(ScheduledBackupItem obj)
		{
			Backups.Remove(obj);
			MainViewModel.Instance.GetScheduledBackupConfigStore().Remove(obj.Id);
		}

		private void SwitchToggled(ScheduledBackupItem obj)
		{
			// The whole item is converted and saved, so whatever state it holds now, the switch
			// included, is written to the store.
			MainViewModel.Instance.GetScheduledBackupConfigStore().EditOrAdd(ScheduledBackupConfigConverter.ToData(obj), true);
		}

		private async void EditSchedule(ScheduledBackupItem obj)
		{
			AddScheduleDialogViewModel viewModel = new AddScheduleDialogViewModel(obj);
			await Context.ShowAddScheduleDialog(viewModel, AddScheduleDialogClosedByPrimary_Edit);
		}

		private async void AddNewSchedule()
		{
			AddScheduleDialogViewModel viewModel = new AddScheduleDialogViewModel(null);
			await Context.ShowAddScheduleDialog(viewModel, AddScheduleDialogClosedByPrimary);
		}

		private void AddScheduleDialogClosedByPrimary(AddScheduleDialogViewModel viewModel)
		{
			ScheduledBackupItem scheduledBackupItem = viewModel.GetScheduledBackupItem();
			Backups.Insert(0, scheduledBackupItem);
			MainViewModel.Instance.GetScheduledBackupConfigStore().EditOrAdd(ScheduledBackupConfigConverter.ToData(scheduledBackupItem), true);
		}

		private void AddScheduleDialogClosedByPrimary_Edit(AddScheduleDialogViewModel obj)
		{
			ScheduledBackupItem scheduledBackupItem = obj.GetScheduledBackupItem();
			// Removing the item and reinserting it at the same index makes the collection raise
			// change events, so bound views redraw it. This needs the item to be found, since
			// IndexOf gives -1 otherwise.
			int index = Backups.IndexOf(scheduledBackupItem);
			Backups.Remove(scheduledBackupItem);
			Backups.Insert(index, scheduledBackupItem);
			MainViewModel.Instance.GetScheduledBackupConfigStore().EditOrAdd(ScheduledBackupConfigConverter.ToData(scheduledBackupItem), true);
		}

		private void OpenLog(ScheduledBackupItem obj)
		{
			// The log is matched by backup job type, the schedule's Id and a finish time equal to
			// LastBackup; when nothing matches, nothing opens.
			HistoryItem historyItem = MainViewModel.Instance.HistoryStore.History.FirstOrDefault((HistoryItem x) => x.JobType == JobType.Backup && x.Id == obj.Id && x.FinishedAt == obj.LastBackup);
			if (historyItem != null)
			{
				NavigateToLogDetailsView(LogHelper.ConvertToLogViewItem(historyItem));
			}
		}

		private void NavigateToLogDetailsView(LogViewItem item)
		{
			LogDetailsViewModel uac = new LogDetailsViewModel(item, this);
			NavigationService.Instance.NavigateTo(uac);
		}

		public void NavigatedTo()
		{
		}

		public void NavigatedFrom()
		{
		}
	}
}
