/*
 * Exposes one notification message type as a bindable row: a localized label, an enabled flag and
 * a checked flag. Each change to IsChecked reports the message type and new value to the callback
 * supplied by the owning group. The callback is not called during construction.
 */
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project
{
    internal class NotificationSettingViewModel : ViewModelBase
    {
        private NotificationSettingChanged handleChange;
        private string settingName;
        private NotificationMessageTypes messageType;
        private bool isEnabled;
        private bool isChecked;

        public NotificationSettingViewModel(NotificationMessageTypes messageType, bool isChecked, bool isEnabled, NotificationSettingChanged handleChange)
        {
            // The label is looked up by a key built from the enum name, for example a member named
            // Foo gives the key "NotificationMessageTypes.Foo".
            this.settingName = RentaZoResourceManager.Instance.GetNotificationString(string.Format("NotificationMessageTypes.{0}", messageType));
            this.messageType = messageType;
            // Goes through the property, so a change notification is raised, while the checked
            // state below is written to the field so the callback does not run during
            // construction.
            this.IsEnabled = isEnabled;
            this.isChecked = isChecked;
            this.handleChange = handleChange;
        }

        public string SettingName { get { return this.settingName; } }
        public bool IsEnabled 
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
                this.RaisePropertyChanged("IsEnabled");
            }
        }

        public bool IsChecked 
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                this.isChecked = value;
                // Runs before the change notification and on every assignment, even when the value
                // is the same as before.
                this.handleChange(this.messageType, value);
                this.RaisePropertyChanged("IsChecked");
            }
        }        
    }
}
