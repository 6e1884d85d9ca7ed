/*
 * Drives the dashboard banner that announces a newer release or a pending automatic update, and
 * offers commands to update, download, read more or skip. A one-shot timer started in the
 * constructor waits 20 seconds and then posts displayAvailableUpgrades to the UI thread. That
 * method reads UpgradeManager, the auto-update settings file and the deployment mode, then sets
 * the bound flags and text. Visible and the derived Visibility are announced together. The skip
 * command reruns the same evaluation before forcing the banner hidden, and ShowNextState steps
 * through the banner's looks by hand when developer test functions are on.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.Dialogs;
using RentaZo.Project.LogicAndData;
using System;
using System.Diagnostics;
using System.Windows;
using AutoUpdateSettings = RentaZo.Common.Application.AutoUpdateSettings;

namespace RentaZo.Project.TabDocuments.Dashboard
{
    public class NewVersionWarningViewModel : ViewModelBase
    {
        public RelayCommand UpdateCommand { get; private set; }

        public RelayCommand DownloadCommand { get; private set; }

        public RelayCommand MoreInfoCommand { get; private set; }

        public RelayCommand SkipWarningCommand { get; private set; }

        private bool hasUpdate;

        private bool hasNewVersion;

        private bool isMoreInfoVisible;

        private bool isDownloadVisible;

        private bool isLinkCollapsed;

        private string upgradeText;

        private bool visible;

        private System.Timers.Timer timerNewVersion;

        public NewVersionWarningViewModel()
        {
            UpdateCommand = new RelayCommand(executeUpdateCommand);
            DownloadCommand = new RelayCommand(executeDownloadCommand);
            MoreInfoCommand = new RelayCommand(executeMoreInfoCommand);
            SkipWarningCommand = new RelayCommand(executeSkipWarningCommand);


            // The timer is created only when the view model is constructed on the application
            // dispatcher's thread; built on any other thread, it never schedules the upgrade check
            // by itself.
            int uiThreadManagedThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
            int appThreadID = System.Windows.Application.Current.Dispatcher.Thread.ManagedThreadId;

            if (uiThreadManagedThreadID == appThreadID)
            {
                // Interval is in milliseconds, so the check runs 20 seconds after construction;
                // the Elapsed handler stops the timer, so it fires once even though AutoReset
                // keeps its default.
                timerNewVersion = new System.Timers.Timer() { Interval = 20000 };
                timerNewVersion.Elapsed += timerNewVersion_Elapsed;
                timerNewVersion.Start();
            }

            Controls.WPFDesignHelper.IsDesigning();
        }

        private void executeUpdateCommand()
        {
            // The flag is set before the close request so it is already recorded when the
            // application shuts down.
            UserApplicationData.Instance.RunUpdateOnExit = true;
            RentaZo.ApplicationFramework.MainWindowManager.Instance.CloseRentaZo();
        }

        private void executeDownloadCommand()
        {
            Process.Start(UpgradeManager.AutodownloadsUrl);
        }

        private void executeMoreInfoCommand()
        {
            // A NotEligibleNewestVersion result opens the upgrade page through the shell's default
            // handler; every other result shows the modal check-upgrade dialog, which the using
            // block disposes after it closes.
            if (Project.LogicAndData.UpgradeManager.Instance.UpgradeAvailable == AvailableUpgrade.NotEligibleNewestVersion)
            {
                Process.Start(UpgradeManager.GetUpgradeUrl);
            }
            else
            {
                using(var checkUpgradeForm = new CheckUpgradeForm())
                {
                    checkUpgradeForm.ShowDialog();
                }
                
            }
        }

        private void executeSkipWarningCommand()
        {
            // Records the skip, reevaluates the flags from the new state, and then hides the
            // banner whatever the reevaluation chose.
            UpgradeManager.Instance.SkipNewVersion();
            displayAvailableUpgrades();
            this.Visible = false;
        }

        /// <summary>
        /// Unlike Visible, this and the other flag setters raise PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public bool HasUpdate
        {
            get
            {
                return hasUpdate;
            }
            set
            {
                hasUpdate = value;
                this.OnPropertyChanged();
            }
        }

        public bool HasNewVersion
        {
            get
            {
                return hasNewVersion;
            }
            set
            {
                hasNewVersion = value;
                this.OnPropertyChanged();
            }
        }

        public bool IsMoreInfoVisible
        {
            get { return isMoreInfoVisible; }
            set
            {
                isMoreInfoVisible = value;
                this.OnPropertyChanged();
            }
        }

        public bool IsDownloadVisible
        {
            get { return isDownloadVisible; }
            set
            {
                isDownloadVisible = value;
                this.OnPropertyChanged();
            }
        }
        /// <summary>
        /// Raises notifications only on a real change, sending PropertyChanging first and then
        /// PropertyChanged for both Visible and the computed Visibility, since Visibility has no
        /// setter to announce itself.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    OnPropertyChanging();
                    visible = value;
                    OnPropertyChanged();
                    OnPropertyChanged("Visibility");
                }
            }
        }

        public Visibility Visibility
        {
            get
            {
                if (!visible)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public string UpgradeText
        {
            get { return upgradeText; }
            set
            {
                upgradeText = value;
                OnPropertyChanged();
            }
        }

        public bool IsLinkCollapsed
        {
            get { return isLinkCollapsed; }
            set
            {
                isLinkCollapsed = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Both helpers default to the caller's member name, so a property setter can call them
        /// with no argument.
        /// </summary>
        protected void OnPropertyChanging([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            this.RaisePropertyChanging(propertyName);
        }

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            this.RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the evaluation, which
        /// sets bound properties, is posted to the main UI thread.
        /// </summary>
        void timerNewVersion_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timerNewVersion.Stop();
            Controls.UIThreadInvokeService.InvokeActionInAppMainFormThread(displayAvailableUpgrades);
        }

        /// <summary>
        /// HasUpdate starts true and the local visible starts from the current state, then one of
        /// three branches decides. First case: an upgrade is available and not skipped, where a
        /// missing settings file counts as not skipped. The banner then shows the new-version text;
        /// NotEligibleOldVersion and NotEligibleNewestVersion offer More Info,
        /// EligibleNewestVersion offers Download, and other results leave the button flags
        /// unchanged. Second case: no such upgrade and no ready automatic update, so the banner
        /// hides. Otherwise only the update part shows.
        /// </summary>
        void displayAvailableUpgrades()
        {
            Edition mostAdvaced = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
            AutoUpdateSettings autoUpdateSettings = AutoUpdateSettings.ReadFromFile();
            HasUpdate = true;

            bool visible = this.Visible;

            if (UpgradeManager.Instance.IsUpgradeAvailable && (autoUpdateSettings == null || !autoUpdateSettings.SkipUpgradeWarning))
            {
                visible = true;
                UpgradeText = string.Format(RentaZoResourceManager.Instance.GetString("Project.CheckUpgrade.NewUpgrade"), UpgradeManager.Instance.NewestVersionName);
                switch (UpgradeManager.Instance.UpgradeAvailable)
                {
                    case AvailableUpgrade.NotEligibleOldVersion:
                    case AvailableUpgrade.NotEligibleNewestVersion:
                        HasNewVersion = true;
                        IsMoreInfoVisible = true;
                        IsDownloadVisible = false;
                        break;

                    case AvailableUpgrade.EligibleNewestVersion:
                        HasNewVersion = true;
                        IsMoreInfoVisible = false;
                        IsDownloadVisible = true;
                        break;
                }
                // HasUpdate survives only in Regular deployment mode with settings present,
                // auto-update enabled and an update available; for example, with an upgrade
                // available and no settings file, autoUpdateSettings is null and only the
                // new-version part shows.
                if (RentaZo.Activator.Common.DeploymentMode.MultiUserDeploymentMode != MultiUserDeploymentModes.Regular
                    || autoUpdateSettings == null
                    || !autoUpdateSettings.AutoUpdateEnabled
                    || !autoUpdateSettings.UpdateAvailable)
                {
                    HasUpdate = false;
                }
            }
            else if (RentaZo.Activator.Common.DeploymentMode.MultiUserDeploymentMode != MultiUserDeploymentModes.Regular 
                || autoUpdateSettings == null 
                || !autoUpdateSettings.AutoUpdateEnabled
                || !autoUpdateSettings.UpdateAvailable)
            {
                visible = false;
            }
            else
            {
                // Reached only when no unskipped upgrade is offered but Regular mode has
                // auto-update enabled with an update ready, so the banner shows the update option
                // alone.
                visible = true;
                HasNewVersion = false;
            }

            // The result goes through the property once, so change notifications fire only if
            // visibility actually changes.
            Visible = visible;
        }

        /// <summary>
        /// Successive calls step through hidden, update only, new version only, both, and back to
        /// hidden; the both state matches neither earlier test and falls to the last branch.
        /// </summary>
        public void ShowNextState()
        {
            // Does nothing unless the developer config enables dashboard test functions.
            if (!Bridarix.Utils.ConfigBase<Services.ClientDevConfig>.Instance.ShowDashboardTestFunctions) { return; }

            if (!Visible)
            {
                Visible = true;
                HasUpdate = true;
                HasNewVersion = false;
            }
            else if (HasUpdate && !HasNewVersion)
            {
                HasNewVersion = true;
                HasUpdate = false;
                IsMoreInfoVisible = true;
                IsDownloadVisible = true;
            }
            else if (!HasUpdate && HasNewVersion)
            {
                HasUpdate = true;
                HasNewVersion = true;
                IsMoreInfoVisible = true;
                IsDownloadVisible = true;
                UpgradeText = String.Format(RentaZoResourceManager.Instance.GetString("Project.CheckUpgrade.NewUpgrade"), UpgradeManager.Instance.NewestVersionName);
            }
            else
            {
                Visible = false;
            }
        }
    }
}
