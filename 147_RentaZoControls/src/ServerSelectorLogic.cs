/*
 * Drives a server address picker without depending on a concrete control. Subclasses fill the
 * list, marshal calls to the control thread and wire up control events, while this class keeps the
 * address, refreshes the recent-server list and throttles select requests. initialize wires the
 * control events, fills the list once and then refills it on every RecentServerManager or
 * configuration change until Uninit detaches from the manager. A select, whether from Select or
 * the Return key, passes a 500 ms gate and then goes to ServerSelectorLoginHelper, which
 * validates, logs in and raises the events re-exposed here.
 */
using System;
using System.Windows.Forms;
using RentaZo.Controls.ServerSelector;
using RentaZo.Common;
using RentaZo.Utils.Gui;
using Bridarix.Utils;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls
{
    public abstract class ServerSelectorLogic
    {
        #region Abstract Methods

        protected abstract void removeAllServers();
        protected abstract void addServer(string serverAddress);
        protected abstract void asyncInvokeIfRequired(Action action);
        protected abstract void subscribeOnTextChanged();
        protected abstract void subscribeOnSelectClicked();
        #endregion

        /// <summary>
        /// These three events only forward add and remove to the helper, so handlers sit on the
        /// helper's own invocation lists and are raised from there.
        /// </summary>
        public event ServerSelectorLoginHelper.ServerSelectedDelegate ServerSelected
        {
            add
            {
                helper.ServerSelected += value;
            }
            remove
            {
                helper.ServerSelected -= value;
            }
        }

        public event ServerSelectorLoginHelper.ServerChangedValidatingDelegate ServerChangedValidating
        {
            add
            {
                helper.ServerChangedValidating += value;
            }
            remove
            {
                helper.ServerChangedValidating -= value;
            }
        }

        public event ServerSelectorLoginHelper.InvalidServerSelectedDelegate InvalidServerSelected
        {
            add
            {
                helper.InvalidServerSelected += value;
            }
            remove
            {
                helper.InvalidServerSelected -= value;
            }
        }

        public delegate void NotSubmittedServerChangedHandler(string address);
        /// <summary>
        /// Raised from handleTextChanged with the current box text while the user edits, before
        /// anything is submitted.
        /// </summary>
        public event NotSubmittedServerChangedHandler NotSubmittedServerChanged;

        #region Fields

        protected ServerSelectorLoginHelper helper;
        /// <summary>
        /// Together with handleSelectEnabled this drops repeated selects. An accepted select clears
        /// the flag and starts the timer, and the first tick sets the flag again, so requests
        /// within about 500 ms of an accepted one are ignored.
        /// </summary>
        private Timer handleSelectTimer;
        private bool handleSelectEnabled;

        private ServerSelectorConfig configuration;

        #endregion

        #region Constructor

        protected ServerSelectorLogic(ServerSelectorConfig config)
        {
            //data members
            helper = new ServerSelectorLoginHelper(this);

            handleSelectTimer = new Timer();
            handleSelectTimer.Tick += handleSelectTimer_Tick;
            handleSelectTimer.Interval = 500;
            handleSelectEnabled = true;
            // The field is still null here, so the setter neither re-subscribes nor refreshes the
            // list. The subscription is made on the next line, and a null config throws there.
            Configuration = config;
            config.ConfigurationChanged += config_ConfigurationChanged;
        }

        /// <summary>
        /// The subclass calls this once its control exists, since it runs the abstract subscribe
        /// methods and fills the list. Uninit removes the handler from
        /// RecentServerManager.Instance.
        /// </summary>
        protected void initialize()
        {
            subscribeOnTextChanged();
            subscribeOnSelectClicked();

            updateOnControlThread(false);

            // The list-changed event's bool argument arrives as selectMyComputerIfChanged.
            RecentServerManager.Instance.RecentServerListChanged += updateOnControlThread;
        }

        #endregion

        #region Server From UI

        public void Select()
        {
            handleSelect();
        }

        public void Uninit()
        {
            RecentServerManager.Instance.RecentServerListChanged -= updateOnControlThread;
        }

        public ServerSelectorConfig Configuration
        {
            get
            {
                // Every read copies the current box text into PreferedServerUrl, so the
                // configuration returned, including the one updateOnControlThread passes to
                // GetServerList, reflects what is shown.
                configuration.PreferedServerUrl = ServerText;
                return configuration;
            }
            set
            {
                // Only a replacement of an existing configuration moves the ConfigurationChanged
                // subscription to the new object and refreshes the list.
                ServerSelectorConfig oldConfiguration = configuration;
                configuration = value;
                if (oldConfiguration != null)
                {
                    oldConfiguration.ConfigurationChanged -= config_ConfigurationChanged;
                    configuration.ConfigurationChanged += config_ConfigurationChanged;
                    updateOnControlThread(false);
                }
            }
        }

        public string ServerAddress
        {
            get
            {
                return serverAddress;
            }
            set
            {
                // The raw address is kept while the box shows its display form: a my-computer url
                // shows as the localized name, and null or empty shows as an empty string.
                serverAddress = value;
                ServerText = ServerSelectorLoginHelper.GetDisplayedServerUrl(value);
            }
        }

        public abstract string ServerText { get; set; }

        private string serverAddress;

        public abstract Color TextColor { get; set; }

        public abstract bool IsVisible { get; set; }

        #endregion

        #region Private Methods

        private void config_ConfigurationChanged()
        {
            updateOnControlThread(false);
        }

        /// <summary>
        /// Does nothing at design time. The server list is read on the calling thread, and only
        /// update is handed to asyncInvokeIfRequired.
        /// </summary>
        private void updateOnControlThread(bool selectMyComputerIfChanged)
        {
            if (DesignHelper.IsDesigning())
                return;

            var serverList = RecentServerManager.Instance.GetServerList(Configuration);

            asyncInvokeIfRequired(
                delegate
                {
                    update(serverList, selectMyComputerIfChanged);
                });
        }

        /// <summary>
        /// Rebuilds the list, then makes the first listed server the address. If
        /// selectMyComputerIfChanged is set and that differs from the previous address, "local
        /// client" is used instead. If the result differs from a non-null previous address, a
        /// select runs without adding to the recent list. Example: previous "srvA", list
        /// ["srvB","srvA"], flag false gives address "srvB" and a select. A null list leaves the
        /// list empty and returns early, and an empty list clears the address.
        /// </summary>
        private void update(List<string> servers, bool selectMyComputerIfChanged)
        {
            // Saved and restored below because setting the address and a triggered select can
            // change TextColor, for example to the error color.
            Color savedColor = TextColor;

            removeAllServers();

            if (servers == null)
                return;

            foreach (string server in servers)
            {
                addServer(ServerSelectorLoginHelper.GetDisplayedServerUrl(server));
            }
             
            string selectedServerAddress = ServerAddress;

            if (servers.Any())
            {
                ServerAddress = servers[0];

                if (selectMyComputerIfChanged && selectedServerAddress != ServerAddress)
                    ServerAddress = "local client";

                if (selectedServerAddress != null && selectedServerAddress != ServerAddress)
                    handleSelect(false);
            }
            else
                ServerAddress = string.Empty;

            TextColor = savedColor;
        }

        protected void handleKeyDownEvent(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                handleSelect();
            }
        }

        /// <summary>
        /// Empty box text means no select. The wait cursor covers the helper's validation and
        /// connection check, which block until they finish.
        /// </summary>
        protected void handleSelect(bool addUrlToRecentList)
        {
            if (string.IsNullOrEmpty(ServerText))
                return;

            using (new CursorChanger(Cursors.WaitCursor))
            {
                helper.SelectAndLoginServer(addUrlToRecentList);
            }
        }

        /// <summary>
        /// The user-driven path, throttled by the timer gate, which always asks for the url to go
        /// onto the recent list.
        /// </summary>
        protected void handleSelect()
        {
            if (handleSelectEnabled)
            {
                handleSelectTimer.Start();
                handleSelectEnabled = false;
                handleSelect(true);
            }
        }

        void handleSelectTimer_Tick(object sender, EventArgs e)
        {
            handleSelectTimer.Stop();
            handleSelectEnabled = true;
        }

        /// <summary>
        /// Any edit resets an error color to Normal before reporting the unsubmitted text.
        /// </summary>
        protected void handleTextChanged()
        {
            TextColor = ServerSelectorLoginHelper.Colors.Normal;
            if (NotSubmittedServerChanged != null)
                NotSubmittedServerChanged(ServerText);
        }

        #endregion
    }
}
