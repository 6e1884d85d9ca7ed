/*
 * Shows a single reusable, non-modal window that announces how many minutes remain before a
 * scheduled backup. CreateAndShowNonModal and CloseForm marshal onto the parent form's thread
 * through SyncInvoke. The shared instance is created on first use, its texts are refreshed on each
 * call, and it is then either activated or shown with the parent form as owner. Closing only hides
 * the window, so the same instance is reused each time.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.ComponentModel;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

using RentaZo.Controls;

using RentaZo.Common;

namespace RentaZo.ClientBackup.BackupScheduleManager
{
	internal partial class BackupScheduleManagerWindow : Window
	{
		private static readonly object syncRoot = new object();

		private static BackupScheduleManagerWindow instance = null;

		public BackupScheduleManagerWindow()
		{
			InitializeComponent();

			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(
					Assembly.GetExecutingAssembly(),
					this);
			}

			// The constructor registers itself as the shared instance, so CloseForm can reach it.
			instance = this;


		}

		void SetTimeUntilBackup(TimeSpan timeUntilBackup)
		{
			// The minute count is rounded to a whole number with a floor of 1. For example, 0.4
			// minutes gives 1. With the default to-even rounding, 2.5 minutes gives 2.
			double minutesUntilBackup = Math.Round(timeUntilBackup.TotalMinutes, 0);
			if (minutesUntilBackup < 1)
				minutesUntilBackup = 1;
            string cancel = RentaZoResourceManager.Instance
                  .GetString("BackupWizard.ScheduleManager.Dialog.Button.CancelBackup");
            run1.Text = 
				string.Format(RentaZoResourceManager.Instance
				.GetString("BackupWizard.ScheduleManager.Dialog.Text"), minutesUntilBackup);
            btnCancel.Content = cancel;
            run2.Text = cancel;

        }
		protected override void OnClosing(CancelEventArgs e)
		{
			// The close is cancelled and the window is hidden instead, which keeps the instance
			// alive for the next countdown.
			this.Visibility = Visibility.Hidden;
			e.Cancel = true;
		}

		public static void CreateAndShowNonModal(TimeSpan timeUntilBackup)
		{
			// Nothing is shown once the application's main form has been disposed.
			if (ThreadParentFormHelper.ApplicationMainForm.IsDisposed)
				return;
			lock (syncRoot)
			{
				ThreadParentFormHelper.CurrentThreadsParentForm.SyncInvoke(() =>
				{
					if (instance == null)
						instance = new BackupScheduleManagerWindow();
					instance.SetTimeUntilBackup(timeUntilBackup);
					if (instance.Visibility == Visibility.Visible)
					{
						instance.Dispatcher.Invoke(() => instance.Activate());
					}
					else
					{
						// Setting Owner to the parent form's handle ties this WPF window to the
						// WinForms parent.
						var windowInteropHelper = new WindowInteropHelper(instance)
						{
							Owner = ThreadParentFormHelper.CurrentThreadsParentForm.Handle
						};
						instance.Show();
					}
				});
			}
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			// The cancel button postpones the upcoming task before hiding the window. OK only
			// hides it.
			BackupScheduleManager.Instance.PostponeNextRunningTask();
			CloseForm();
		}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			CloseForm();
		}

		internal static void CloseForm()
		{
			if (instance != null)
			{
				ThreadParentFormHelper.CurrentThreadsParentForm.SyncInvoke(() =>
				{
					// OnClosing sets Hidden, not Collapsed, so Close also runs on a window that is
					// already hidden and simply hides it again.
					if (instance.Visibility != Visibility.Collapsed)
						instance.Close();
				});
			}
		}
	}
}
