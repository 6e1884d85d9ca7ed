/*
 * Page view model for the settings screen; it exposes the auto-start and log-pruning options and
 * writes them straight through to SettingsStore.
 */
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.ClientBackup.Wizard.Settings;

internal class SettingsViewModel
    : ViewModelBase, IPageViewModel, INavigationLifecycle
{
    /// <summary>
    /// Taken once when the page is created; later changes made elsewhere are not reflected.
    /// </summary>
    private bool isAutoStartEnabled = SettingsStore.Instance.Data.IsAutoStartEnabled;

    public bool IsAutoStartEnabled {
        get => isAutoStartEnabled;
        set {
            // Set returns true only on a real change, so the registry is written only when the
            // value differs.
            if (Set(ref isAutoStartEnabled, value)) {
                SettingsStore.Instance.Data.IsAutoStartEnabled = value;
            }
        }
    }

    public bool DeleteLogs {
        get { return SettingsStore.Instance.Data.DeleteLogsOlderThan30Days; }
        set {
            // Saved at once because this option lives in the XML file; MainViewModel reads it at
            // startup to prune history.
            SettingsStore.Instance.Data.DeleteLogsOlderThan30Days = value;
            SettingsStore.Instance.Save();
        }
    }

    public PageCategory PageCategory => PageCategory.Settings;

    public void NavigatedTo()
    {
    }

    public void NavigatedFrom()
    {
    }
}
