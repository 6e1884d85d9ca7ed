/*
 * Top-level notification settings view model. It turns a map of group names to per-type checked
 * states into group view models. It passes the same change callback and enabled flag down to every
 * row.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project
{
    internal class NotificationSettingsViewModel : ViewModelBase
    {
        public ObservableCollection<NotificationSettingsGroupViewModel> Groups { get; private set; }

        public NotificationSettingsViewModel(Dictionary<string, Dictionary<NotificationMessageTypes, bool>> groupedSettings, NotificationSettingChanged handleChange, bool isEnabled)
        {
            Groups = new ObservableCollection<NotificationSettingsGroupViewModel>();

            // One group is created per outer key, in enumeration order. An empty map yields an
            // empty but non-null Groups collection.
            foreach (KeyValuePair<string, Dictionary<NotificationMessageTypes, bool>> groupedSetting in groupedSettings)
            {
                Groups.Add(new NotificationSettingsGroupViewModel(groupedSetting.Key, groupedSetting.Value, handleChange, isEnabled));
            }
        }
    }
}
