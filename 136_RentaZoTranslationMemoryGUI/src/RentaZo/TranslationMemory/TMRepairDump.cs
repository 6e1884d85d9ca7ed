/*
 * Shows the progress of a memory dump that runs on a background thread. SetEnv disables both
 * buttons, starts a 300 ms timer, and then starts a worker thread that calls
 * repairController.DumpMemory. Each timer tick stops the timer, asks the controller to refresh,
 * and uses Invoke to pass the written-segment count and a status text to the UI thread. While the
 * status is InProgress, the tick restarts the timer under timerLock unless stopPolling is set; any
 * other status re-enables the buttons and raises DumpFinished. If DumpMemory throws, the worker
 * stops polling and sends the exception to the UI thread, which reports it and closes the parent
 * form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Timers;

using System.Windows.Forms;

using Bridarix.Utils.GUI;
using Bridarix.Utils.Application;

using RentaZo.Common;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
    [RentaZoLocalized]
    public class TMRepairDump : UserControl, TMRepairForm.ITMRepairControl
	{
		private TMRepairController repairController;
		private Button btnCancel;
		private Button btnContinue;
		private Thread workerThread;
		private System.Timers.Timer timer;
		/// <summary>
		/// Guards stopPolling and the timer's Stop and Start calls. Dispose, the worker's error
		/// path and a running tick all take it, so none of them can restart a timer that another
		/// thread has just stopped or disposed.
		/// </summary>
		private readonly object timerLock = new object();
		private bool stopPolling;
		private string strWorking, strFinishedWithSuccess, strFinishedWithError;
		private System.Exception workerThreadException;


		public TMRepairDump()
		{
			InitializeComponent();

			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );

			// These strings are loaded once here; onTimer picks one of them on every tick from the
			// timer's thread.
			strWorking = RentaZoResourceManager.Instance.GetString( "TMRepair.DumpWorking" );
			strFinishedWithSuccess = RentaZoResourceManager.Instance.GetString( "TMRepair.DumpFinishedSuccess" );
			strFinishedWithError = RentaZoResourceManager.Instance.GetString( "TMRepair.DumpFinishedHalfWay" );
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			// Setting stopPolling under the lock before disposing stops a tick that is already
			// running from calling Start on the disposed timer.
			if( disposing && timer != null )
			{
				lock ( timerLock )
				{
					stopPolling = true;
					timer.Elapsed -= new ElapsedEventHandler( onTimer );
					timer.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lblTMXName;
		private System.Windows.Forms.Label lblTMXNameVal;
		private System.Windows.Forms.Label lblEntryNum;
		private System.Windows.Forms.Label lblEntryNumVal;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label lblStatusVal;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.lblTMXName = new System.Windows.Forms.Label();
            this.lblTMXNameVal = new System.Windows.Forms.Label();
            this.lblEntryNum = new System.Windows.Forms.Label();
            this.lblEntryNumVal = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblStatusVal = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTMXName
            // 
            this.lblTMXName.Location = new System.Drawing.Point(4, 8);
            this.lblTMXName.Name = "lblTMXName";
            this.lblTMXName.Size = new System.Drawing.Size(132, 16);
            this.lblTMXName.TabIndex = 0;
            this.lblTMXName.Text = "TMX dump file";
            // 
            // lblTMXNameVal
            // 
            this.lblTMXNameVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTMXNameVal.Location = new System.Drawing.Point(136, 8);
            this.lblTMXNameVal.Name = "lblTMXNameVal";
            this.lblTMXNameVal.Size = new System.Drawing.Size(272, 16);
            this.lblTMXNameVal.TabIndex = 1;
            // 
            // lblEntryNum
            // 
            this.lblEntryNum.Location = new System.Drawing.Point(4, 28);
            this.lblEntryNum.Name = "lblEntryNum";
            this.lblEntryNum.Size = new System.Drawing.Size(132, 16);
            this.lblEntryNum.TabIndex = 2;
            this.lblEntryNum.Text = "Entries written";
            // 
            // lblEntryNumVal
            // 
            this.lblEntryNumVal.Location = new System.Drawing.Point(136, 28);
            this.lblEntryNumVal.Name = "lblEntryNumVal";
            this.lblEntryNumVal.Size = new System.Drawing.Size(68, 16);
            this.lblEntryNumVal.TabIndex = 3;
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(4, 48);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(132, 16);
            this.lblStatus.TabIndex = 4;
            this.lblStatus.Text = "Status";
            // 
            // lblStatusVal
            // 
            this.lblStatusVal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatusVal.Location = new System.Drawing.Point(136, 48);
            this.lblStatusVal.Name = "lblStatusVal";
            this.lblStatusVal.Size = new System.Drawing.Size(272, 36);
            this.lblStatusVal.TabIndex = 5;
            // 
            // TMRepairDump
            // 
            this.Controls.Add(this.lblStatusVal);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblEntryNumVal);
            this.Controls.Add(this.lblEntryNum);
            this.Controls.Add(this.lblTMXNameVal);
            this.Controls.Add(this.lblTMXName);
            this.Name = "TMRepairDump";
            this.Size = new System.Drawing.Size(412, 84);
            this.ResumeLayout(false);

        }
		#endregion

		#region ITMRepairControl Members

		public string PageMessage
		{
			get { return RentaZoResourceManager.Instance.GetString( "TMRepair.DumpMessage" ); }
		}

		public string PageCaption
		{
			get { return RentaZoResourceManager.Instance.GetString( "TMRepair.DumpCaption" ); }
		}

		public void SetEnv( TMRepairController repairController, Button btnCancel, Button btnContinue )
		{
			// Save
			this.repairController = repairController; 
			
			this.btnCancel = btnCancel;
			this.btnContinue = btnContinue;

			// Adjust control states.
			btnContinue.Enabled = false;
			// Both buttons stay disabled until adjustGuiFinish runs. If the dump throws, they are
			// never re-enabled, because the hosting form is closed instead.
			btnCancel.Enabled = false;

			lblTMXNameVal.Text = repairController.TmxDumpFileName;

			// Start worker thread.
			timer = new System.Timers.Timer( 300.0 );
			timer.Elapsed += new ElapsedEventHandler( onTimer );
			timer.AutoReset = true;
			timer.Start();

			// The worker starts only after the timer exists, so the catch block in
			// dumpInBackground always finds a non-null timer to stop.
			workerThread = new Thread( dumpInBackground );
			workerThread.Start();
		}

		public bool CanContinue()
		{
			// Returns true in every state; the Continue button stays disabled until
			// adjustGuiFinish enables it.
			return true;
		}
		#endregion

		// Worker thread.
		private void dumpInBackground()
		{
			try
			{
				repairController.DumpMemory();
			}
			catch (System.Exception ex)
			{
				lock ( timerLock )
				{
					stopPolling = true;
					timer.Stop();
				}
				this.workerThreadException = ex;
				// Invoke blocks the worker until onException has finished on the UI thread, so
				// workerThreadException is still set when it is read there.
				this.Invoke(new EventHandler(onException));
			}
		}

        private void onException(object o, System.EventArgs e)
        {
            RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(workerThreadException, false);
            workerThreadException = null;
            ParentForm.Close();
        }

		// Functions for invoke calls.
		private 
        void setEntryNumValText( int entryNumVal )
		{
			lblEntryNumVal.Text = entryNumVal.ToString();
		}

		private
        void setStatusValText( string text )
		{
			lblStatusVal.Text = text;
		}

		private delegate void
        adjustGuiFinishDelegate( string statusValText );
		private void
        adjustGuiFinish( string statusValText )
		{
			btnCancel.Enabled = true;
			btnContinue.Enabled = true;
			lblStatusVal.Text = statusValText;
			if (DumpFinished != null)
				DumpFinished(  );
		}

		private delegate void
        setEntryNumValTextDelegate( int entryNumVal );
		private delegate void
        setStatusValTextDelegate( string text );

        // Event handler
		private void
        onTimer( object source, ElapsedEventArgs e )
		{
			// Stopping first keeps the AutoReset timer from firing overlapping ticks while this
			// one calls the controller and blocks on Invoke. The timer is restarted below only
			// while the dump is InProgress.
			timer.Stop();

			repairController.DumpRefreshAsync();
			int entryNum = repairController.SegmentsWritten;
			this.Invoke
				( 
				new setEntryNumValTextDelegate( setEntryNumValText ), 
				new object[] {entryNum} 
				);
			TMDumpStatus dumpState = repairController.DumpStatus;
			if ( dumpState == TMDumpStatus.InProgress )
			{
				this.Invoke
					( 
					new setStatusValTextDelegate( setStatusValText ), 
					new object[] {strWorking} 
					);

				lock ( timerLock )
				{
					if ( !stopPolling )
						timer.Start();
				}
			}
			else
			{
				string statusText;
				// A status other than the two finished states still ends polling, but it leaves
				// the working text on screen.
				if ( dumpState == TMDumpStatus.FinishedWithError )
					statusText = strFinishedWithError;
				else if ( dumpState == TMDumpStatus.FinishedWithSuccess )
					statusText = strFinishedWithSuccess;
				else
					statusText = strWorking;
				
                this.Invoke
					( 
					new adjustGuiFinishDelegate( adjustGuiFinish ), 
					new object[] {statusText} 
					);
			}
		}

		/// <summary>
		/// Raised on the UI thread from adjustGuiFinish once the controller reports a status other
		/// than InProgress; it is skipped when no handler is attached.
		/// </summary>
		public Action DumpFinished;
    }
}
