/*
 * Edits server licensing settings through a notification control, a credential control and a
 * history retention field, which are loaded from and saved through the CAL manager. Initialize
 * must run first, since it stores the manager and ties cancellation to the parent form's closing.
 * Loading runs asynchronously and writes the value with its change handler detached. User edits
 * restart a short timer, and its tick sends the current value back as a new configuration.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RentaZo.Controls.Async;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Common.CAL;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using Bridarix.Utils;

namespace RentaZo.Networking.Client.CAL
{
    public class CALSettingsPageControl : UserControl
    {
        IRentaZoServerCALManager serverManager;

        readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();
		private readonly System.Windows.Forms.Timer timerSave = new System.Windows.Forms.Timer();

		public CALSettingsPageControl()
        {
            InitializeComponent();

            if (DesignHelper.IsDesigning())
                return;

            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            timerSave.Tick += timerSave_Tick;
        }

        public void Initialize(IRentaZoServerCALManager serverManager, String serverUrl)
        {
            // ParentForm must already be set here, so this runs only once the control sits on a
            // form; closing that form cancels a load still in flight.
            ParentForm.FormClosing += (a, b) => cancellationToken.Cancel();
            this.serverManager = serverManager;
            calNotificationSettingsControl.Initialize(serverManager);
            calCredentialInfoControl.Initialize(serverManager, serverManager.GetServerURL(), true);
            refreshData();
        }

        void refreshData()
        {
            // GetConfiguration runs off the UI thread, and updateUI receives its result on
            // completion unless the token has been cancelled.
            AsyncHelper.ExecuteAsyncWithUIUpdate(() => serverManager.GetConfiguration(), t => updateUI(t.Result), cancellationToken.Token);
        }

        void updateUI(CALConfiguration config)
        {
            // NumericUpDown accepts only 7 to 1000 days. ValueChanged is detached while the loaded
            // value is set, so loading does not schedule a save.
            numKeepHistory.ValueChanged -= settingsChanged;
            // The finally reattaches the handler even if a server value outside the range makes
            // the assignment throw.
            try
            {
                numKeepHistory.Value = config.KeepHistoryForDays;
            }
            finally
            {
                numKeepHistory.ValueChanged += settingsChanged;
            }
        }

        CALConfiguration getConfiguration()
        {
            // Only the retention days are taken from the page.
            return new CALConfiguration()
            {
                KeepHistoryForDays = (int)numKeepHistory.Value
            };
        }

        void settingsChanged(object sender, EventArgs e)
        {
            // Restarting the timer debounces edits: five arrow clicks within 750 ms each reset it,
            // so one save follows 750 ms after the last click.
            timerSave.Stop();
            timerSave.Interval = 750;
            timerSave.Start();
        }

        void timerSave_Tick(object sender, EventArgs e)
        {
			// Stopping first makes each burst of edits save once rather than every 750 ms.
			timerSave.Stop();
			AsyncHelper.ExecuteAsyncWithDelayedProgressForm(() => serverManager.SetConfiguration(getConfiguration()), ParentForm);
		}

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                components?.Dispose();
                cancellationToken.Dispose();
				timerSave.Dispose();
			}
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
			this.calCredentialInfoControl = new RentaZo.Controls.CAL.CALCredentialInfoControl();
			this.calNotificationSettingsControl = new RentaZo.Controls.CAL.CALNotificationSettingsControl();
			this.gbOptions = new System.Windows.Forms.GroupBox();
			this.numKeepHistory = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.gbOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numKeepHistory)).BeginInit();
			this.SuspendLayout();
			// 
			// CALCredentialInfoControl
			// 
			this.calCredentialInfoControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.calCredentialInfoControl.Location = new System.Drawing.Point(0, 148);
			this.calCredentialInfoControl.Name = "calCredentialInfoControl";
			this.calCredentialInfoControl.Size = new System.Drawing.Size(612, 165);
			this.calCredentialInfoControl.TabIndex = 3;
			// 
			// CALNotificationSettingsControl
			// 
			this.calNotificationSettingsControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.calNotificationSettingsControl.Location = new System.Drawing.Point(0, 0);
			this.calNotificationSettingsControl.Name = "calNotificationSettingsControl";
			this.calNotificationSettingsControl.Size = new System.Drawing.Size(612, 148);
			this.calNotificationSettingsControl.TabIndex = 2;
			// 
			// gbOptions
			// 
			this.gbOptions.Controls.Add(this.numKeepHistory);
			this.gbOptions.Controls.Add(this.label1);
			this.gbOptions.Dock = System.Windows.Forms.DockStyle.Top;
			this.gbOptions.Location = new System.Drawing.Point(0, 313);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.Size = new System.Drawing.Size(612, 42);
			this.gbOptions.TabIndex = 6;
			this.gbOptions.TabStop = false;
			this.gbOptions.Text = "Other configuration";
			// 
			// numKeepHistory
			// 
			this.numKeepHistory.Location = new System.Drawing.Point(369, 18);
			this.numKeepHistory.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.numKeepHistory.Minimum = new decimal(new int[] {
            7,
            0,
            0,
            0});
			this.numKeepHistory.Name = "numKeepHistory";
			this.numKeepHistory.Size = new System.Drawing.Size(56, 20);
			this.numKeepHistory.TabIndex = 1;
			this.numKeepHistory.Value = new decimal(new int[] {
            90,
            0,
            0,
            0});
			this.numKeepHistory.ValueChanged += new System.EventHandler(this.settingsChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(6, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(357, 18);
			this.label1.TabIndex = 0;
			this.label1.Text = "Keep license grant/denial history for (days)";
			// 
			// CALSettingsPageControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbOptions);
			this.Controls.Add(this.calCredentialInfoControl);
			this.Controls.Add(this.calNotificationSettingsControl);
			this.Name = "CALSettingsPageControl";
			this.Size = new System.Drawing.Size(612, 357);
			this.gbOptions.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numKeepHistory)).EndInit();
			this.ResumeLayout(false);

		}
        #endregion

        private IContainer components;
        private RentaZo.Controls.CAL.CALCredentialInfoControl calCredentialInfoControl;
        private RentaZo.Controls.CAL.CALNotificationSettingsControl calNotificationSettingsControl;
        private GroupBox gbOptions;
        private NumericUpDown numKeepHistory;
        private Label label1;
    }
}
