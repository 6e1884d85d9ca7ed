/*
 * Edits a server's license grant/denial history retention through an ICALServerCALManager.
 * Initialize passes the manager to the two child controls and loads the configuration in the
 * background, and updateUI shows the loaded day count. Each user edit restarts a 750 ms timer, and
 * its tick sends the value back to the server. Initialize needs ParentForm to be set, so the
 * control must already be on a form.
 */
using System;
using System.Windows.Forms;
using RentaZo.Licensing.Common;
using Bridarix.Utils;
using RentaZo.Controls.Async;
using System.Threading;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System.Reflection;

namespace RentaZo.CALLicenseManager
{
    public partial class SettingsControl : UserControl
    {
        private RentaZo.Licensing.Common.ICALServerCALManager serverManager;
        CancellationTokenSource cancellationToken = new CancellationTokenSource();
        private System.Windows.Forms.Timer timerSave = new System.Windows.Forms.Timer();
        public SettingsControl()
        {
            InitializeComponent();
            // In the designer the method returns before localization and timer wiring, so the
            // timer never saves there.
            if (DesignHelper.IsDesigning())
            {
                return;
            }

            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.timerSave.Tick += new EventHandler(timerSave_Tick);
        }

        public void Initialize(RentaZo.Licensing.Common.ICALServerCALManager serverManager, string serverUrl)
        {
            // The shared token given to the load is cancelled once the parent form starts closing.
            this.ParentForm.FormClosing += (a, b) => { cancellationToken.Cancel(); };
            this.serverManager = serverManager;
            calCredentialInfoControl.Initialize(serverManager, serverUrl, false);
            changeAdminPasswordControl.Initialize(serverManager);
            refreshData();
        }


        private void refreshData()
        {
            AsyncHelper.ExecuteAsyncWithUIUpdate
                (() => serverManager.GetConfiguration(),
                (t) => updateUI(t.Result),
                cancellationToken.Token);
        }

        private void updateUI(CALConfiguration config)
        {
            // Values outside 7 to 1000 throw. ValueChanged is detached while the loaded value is
            // set, so loading does not schedule a save.
            this.numKeepHistory.ValueChanged -= numKeepHistory_ValueChanged;
            try
            {
                this.numKeepHistory.Value = config.KeepHistoryForDays;
            }
            finally
            {
                this.numKeepHistory.ValueChanged += numKeepHistory_ValueChanged;
            }
        }

        private CALConfiguration getConfiguration()
        {
            // Only KeepHistoryForDays is filled in, from the numeric box.
            return new CALConfiguration()
            {
                KeepHistoryForDays = (int)this.numKeepHistory.Value
            };
        }

        private void numKeepHistory_ValueChanged(object sender, EventArgs e)
        {
            // Stopping before starting resets the countdown, so three arrow clicks 300 ms apart
            // give one save, 750 ms after the last click.
            this.timerSave.Stop();
            this.timerSave.Interval = 750;
            this.timerSave.Start();
        }


        /// <summary>
        /// Saves the settings when the timer elapsed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerSave_Tick(object sender, EventArgs e)
        {
            // The timer is stopped so each burst of edits triggers one save instead of one every
            // 750 ms.
            timerSave.Stop();
            AsyncHelper.ExecuteAsyncWithDelayedProgressForm
                (() => serverManager.SetConfiguration(getConfiguration()), this.ParentForm);
        }
    }
}
