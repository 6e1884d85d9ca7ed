/*
 * View model for the page shown after a backup with warnings, holding the backup file path and
 * three commands that open its folder or exit the app. When the page is navigated to, it clears
 * the shared backup settings on MainViewModel.Instance; leaving the page does nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.ClientBackup.Wizard.Backup;

internal class BackupSuccessfulWithWarningsViewModel : ViewModelBase, Navigation.IPageViewModel, Navigation.INavigationLifecycle
{
	public string BackupFilePath { get; }

	public RelayCommand OpenContainingFolderCommand { get; }

	public RelayCommand ExitCommand { get; }

	public RelayCommand ExitAndOpenRenraTormand { get; }

	public BackupSuccessfulWithWarningsViewModel(string backupFilePath)
	{
		// A null path is rejected here, so the commands below can rely on a non-null value.
		BackupFilePath = backupFilePath ?? throw new ArgumentNullException("backupFilePath");
		OpenContainingFolderCommand = new RelayCommand(OpenContainingFolder);
		ExitCommand = new RelayCommand(Exit);
		ExitAndOpenRenraTormand = new RelayCommand(ExitAndOpenRentaZo);
	}

	public Common.PageCategory PageCategory => Common.PageCategory.Backup;

	private void OpenContainingFolder()
	{
		string directoryName = Path.GetDirectoryName(BackupFilePath);
		Process.Start(directoryName);
	}

	private void Exit()
	{
		AppUtility.ExitCurrentApp();
	}

	private void ExitAndOpenRentaZo()
	{
		AppUtility.ExitCurrentAppAndOpenRentaZo();
	}

	public void NavigatedTo()
	{
		MainViewModel.Instance.ClearBackupSettings();
	}

	public void NavigatedFrom()
	{
	}
}
