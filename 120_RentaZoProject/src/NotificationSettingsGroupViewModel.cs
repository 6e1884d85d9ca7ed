/*
 * Wraps one named group of notification settings as a bindable collection of row view models. All
 * rows share the group's callback and enabled flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project
{
    internal class NotificationSettingsGroupViewModel : ViewModelBase
    {
        public string GroupName { get; private set; }
        public ObservableCollection<NotificationSettingViewModel> Settings { get; private set; }

        public NotificationSettingsGroupViewModel(string groupName, Dictionary<NotificationMessageTypes, bool> settings, NotificationSettingChanged handleChange, bool isEnabled)
        {
            GroupName = groupName;
            Settings = new ObservableCollection<NotificationSettingViewModel>();

            // Rows follow the dictionary's enumeration order. An empty dictionary leaves Settings
            // empty but not null. Each key's bool becomes that row's initial checked state.
            foreach (KeyValuePair<NotificationMessageTypes, bool> groupedSetting in settings)
            {
                Settings.Add(new NotificationSettingViewModel(groupedSetting.Key, groupedSetting.Value, isEnabled, handleChange));
            }
        }        
    }
}
