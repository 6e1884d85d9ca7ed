/*
 * Options for the server selector: whether "my computer" is offered, whether remote servers are
 * enabled (in general and for the free edition), and a preferred server URL. Each boolean setter
 * raises ConfigurationChanged only when its value actually changes. The preferred URL is
 * normalized through ServerSelectorLoginHelper.GetNonLocalizedServerUrl and raises no event. The
 * parameterized constructor assigns through the setters, so the URL passes through the normalizer.
 * The parameterless one leaves the boolean defaults and a null URL.
 */
namespace RentaZo.Controls.ServerSelector
{
    public class ServerSelectorConfig
    {
        public delegate void ConfigurationChangedEventHandler();
        public event ConfigurationChangedEventHandler ConfigurationChanged;

        private bool isMyComputerIncluded = true;
        private bool isRemoteEnabled = true;
        private string preferedServerUrl;
        private bool isRemoteEnabledForFreeEdition = false;

        public ServerSelectorConfig()
        {
        }

        public ServerSelectorConfig(bool isMyComputer, bool isRemoteEnabled, bool isRemoteEnabledForFree, string preferedUrl = "")
        {
            this.IsMyComputerIncluded = isMyComputer;
            this.IsRemoteEnabled = isRemoteEnabled;
            this.IsRemoteEnabledForFreeEdition = isRemoteEnabledForFree;
            this.PreferedServerUrl = preferedUrl;
        }

        public static ServerSelectorConfig Default()
        {
            // My computer included and remote enabled, but remote not enabled for the free
            // edition.
            return new ServerSelectorConfig(true, true, false);
        }

        /// <summary>
        /// Same as Default except that the my-computer entry is left out.
        /// </summary>
        public static ServerSelectorConfig CreateRemoteOnly()
        {
            return new ServerSelectorConfig(false, true, false);
        }

        public string PreferedServerUrl
        {
            get
            {
                return preferedServerUrl;
            }
            set
            {
                // The raw value is not kept. Only the normalized URL is stored, and changing it
                // raises no ConfigurationChanged.
                preferedServerUrl = ServerSelectorLoginHelper.GetNonLocalizedServerUrl(value);
            }
        }

        public bool IsMyComputerIncluded
        {
            get
            {
                return isMyComputerIncluded;
            }
            set
            {
                // Assigning the current value returns early, so subscribers see only real changes.
                if (this.isMyComputerIncluded == value) return;

                this.isMyComputerIncluded = value;
                fireConfigChanged();
            }
        }

        public bool IsRemoteEnabled
        {
            get
            {
                return isRemoteEnabled;
            }
            set
            {
                if (this.isRemoteEnabled == value) return;

                this.isRemoteEnabled = value;
                fireConfigChanged();
            }
        }

        public bool IsRemoteEnabledForFreeEdition
        {
            get
            {
                return isRemoteEnabledForFreeEdition;
            }

            set
            {
                if (this.isRemoteEnabledForFreeEdition == value) return;

                this.isRemoteEnabledForFreeEdition = value;
                fireConfigChanged();
            }
        }

        /// <summary>
        /// Handlers run on the thread that set the property, and with no subscribers nothing
        /// happens.
        /// </summary>
        private void fireConfigChanged()
        {
            if (ConfigurationChanged != null)
            {
                ConfigurationChanged();
            }
        }
    }
}
