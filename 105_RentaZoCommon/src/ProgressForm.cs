/*
 * Shows a progress window for a long job, with two bars for the current phase and the overall run,
 * a footer label, a details label and a read-only rich text log. Worker code mostly uses the Safe*
 * methods, which either write plain cache fields bracketed by the threadGuard counter or hand
 * lines to progressDelta. A 200 ms Windows Forms timer then copies the cached range, value, step
 * and footer onto the controls and commits progressDelta into rtbMain on the UI thread. The dialog
 * helpers, the subtask line and a few Safe* methods use Invoke instead. Start, Cancel and
 * Finish/Finish2 move progressState from Running through Cancelling to Cancelled, and Finish stops
 * the timer and flushes once more.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using RentaZo.Controls;

namespace RentaZo.Common
{
	public class ProgressForm : System.Windows.Forms.Form
	{
		#region Define

		/// <summary>
		/// Read through ProgressState. Start sets Running, Cancel moves Running to Cancelling, and
		/// Finish/Finish2 turn Cancelling into Cancelled. NotStarted is the field's default before
		/// Start.
		/// </summary>
		public enum ProgressStateEnum
		{
			NotStarted = 0,
			Running = 1,
			Cancelling = 2,
			Cancelled = 3,
			Finished = 4
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Parameterless handler type for OnCancel, raised by bCancel_Click.
		/// </summary>
		public delegate void CancelEventHandler();

		/// <summary>
		/// This and the next two delegate types let Invoke run the dialog helpers on the form's
		/// thread, and the object that Invoke returns is cast back to DialogResult.
		/// </summary>
		public delegate DialogResult ShowDialogFromBackgroundThreadDelegate(Form f);

		public delegate DialogResult ShowMessageBoxDelegate(string text, string caption,
			MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton);

		public delegate DialogResult ShowToAllTypeMessageBoxDelegate(ToAllTypeMessageBox f);

		/// <summary>
		/// Win32 SendMessage import, used by SafeSetMainText(log) on rtbMain after appending.
		/// </summary>
		[DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		public static extern int SendMessage(HandleRef hWnd, int msg, int wParam, int lParam);

		#endregion

		#region Private Variables

		/// <summary>
		/// Step counters advanced by StepProgress, SafeStepProgress and SafeStepOnlyProgress, and
		/// copied into cacheValue/cacheValueForAll on each step. Values set through Value or
		/// SafeSetBothProgresses do not touch them. For example, with the counters at 3,
		/// SafeSetBothProgresses(50, 10) followed by SafeStepProgress shows 4 and 4.
		/// </summary>
		int progress = 0;
		int progressForAll = 0;

		/// <summary>
		/// Set by Cancel, and by bCancel_Click when a handler exists. Start clears it. Finish and
		/// Finish2 pick the cancelled outcome only when no error is reported.
		/// </summary>
		bool cancelled = false;
		bool hasError = false;

		/// <summary>
		/// Changed only by Start, Cancel, Finish and Finish2.
		/// </summary>
		ProgressStateEnum progressState;

		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.ProgressBar progressBarAll;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label labelFooter;
		private RentaZo.Common.WizardHeader wizardHeader;
		private System.Windows.Forms.Label labelGlobal;
		private System.Windows.Forms.Label labelCurrent;
		private System.Windows.Forms.Button bClose;
		private System.Windows.Forms.Label labelItem;
		private System.Windows.Forms.RichTextBox rtbMain;
		private System.Windows.Forms.CheckBox cbCloseOnFinish;
		private System.Windows.Forms.Button btnHide;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Buffer for log text written from any thread. Its content reaches rtbMain only when
		/// CommitToRtb runs, on a timer tick or in ensureControlsAreUpdate.
		/// </summary>
		private ProgressDelta progressDelta = new ProgressDelta();	//just to be sure...

		#region Not too secure and lame, but data cacher needed for timer, to be thread-safe

		/// <summary>
		/// Incremented around each group of cache writes and around each timer tick. A tick that
		/// sees more than 1 after its own increment skips that round, so a writer busy at that
		/// moment delays the copy by one interval. Writers never check the counter, so they never
		/// wait.
		/// </summary>
		private int threadGuard = 0;
		/// <summary>
		/// Start values give both bars a range of 0 to 100 and a step of 1. The first tick applies
		/// them, so the designer's Step of 5 on progressBarAll is replaced by 1.
		/// </summary>
		private int cacheMinimum = 0;
		private int cacheMinimumForAll = 0;
		private int cacheMaximum = 100;
		private int cacheMaximumForAll = 100;
		private int cacheValue = 0;
		private int cacheValueForAll = 0;
		private int cacheStep = 1;
		private int cacheStepForAll = 1;
		/// <summary>
		/// SafeSetFooterText writes only this field, and the tick pushes it through FooterText.
		/// </summary>
		private string cacheFooterText = string.Empty;

		#endregion

		//used to trigger the timer event and fire a method
		private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

		#endregion

		#region Constructor, Dispose, InitializeComponent

		/// <summary>
		/// Builds and localizes the controls, applies the header messages and the stored
		/// close-on-finish preference, then starts the timer at once, so cached values are shown
		/// even before Start is called.
		/// </summary>
		public ProgressForm()
		{
			this.InitializeComponent();

			RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts
				(System.Reflection.Assembly.GetExecutingAssembly(), this);
			
			//Have to call this after the texts are localized...
			wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Progress.Message1");
			wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("Progress.Message2");

			// Mirrors the stored user preference, and cbCloseOnFinish_Click writes it back.
			this.cbCloseOnFinish.Checked = RentaZo.Common.Application.UserApplicationData.Instance.CloseProgressOnFinish;

			//we set the footer to "", because the variable cacheFooterText needs to be initialized
			//if it is null, but has no null exception handling later.
			this.FooterText = "";

			//the timer should be load and start.
			//fire the method with iterval 200 miliseconds
			//only one time it is needed to fire and start the timer
			timer.Interval = 200; //200 miliseconds
			// A Windows Forms timer raises Tick through the message loop, so TimerEventProcessor
			// runs on the UI thread and may touch the controls.
			timer.Tick += new EventHandler(TimerEventProcessor);
			timer.Start();
		}

		/// <summary>
		/// The timer is stopped and disposed before the base disposal, so that no tick writes to
		/// controls that are being torn down.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				//we must stop it, if the window was disposed
				this.timer.Stop();
				this.timer.Dispose();

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. bCancel and bClose share one location, and Start and Finish keep only
		/// one of them visible. All three buttons carry DialogResult.Cancel, so when the form is
		/// shown modally any of them ends the dialog with Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.progressBarAll = new System.Windows.Forms.ProgressBar();
			this.bCancel = new System.Windows.Forms.Button();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.labelFooter = new System.Windows.Forms.Label();
			this.labelCurrent = new System.Windows.Forms.Label();
			this.labelGlobal = new System.Windows.Forms.Label();
			this.bClose = new System.Windows.Forms.Button();
			this.labelItem = new System.Windows.Forms.Label();
			this.rtbMain = new System.Windows.Forms.RichTextBox();
			this.cbCloseOnFinish = new System.Windows.Forms.CheckBox();
			this.btnHide = new System.Windows.Forms.Button();
			this.wizardHeader = new RentaZo.Common.WizardHeader();
			this.SuspendLayout();
			// 
			// progressBarAll
			// 
			this.progressBarAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBarAll.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(0)));
			this.progressBarAll.ImeMode = System.Windows.Forms.ImeMode.On;
			this.progressBarAll.Location = new System.Drawing.Point(152, 74);
			this.progressBarAll.Name = "progressBarAll";
			this.progressBarAll.Size = new System.Drawing.Size(384, 12);
			this.progressBarAll.Step = 5;
			this.progressBarAll.TabIndex = 0;
			// 
			// bCancel
			// 
			this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bCancel.BackColor = System.Drawing.SystemColors.Control;
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.bCancel.Location = new System.Drawing.Point(452, 276);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(84, 22);
			this.bCancel.TabIndex = 1;
			this.bCancel.Text = "&Cancel";
			this.bCancel.UseVisualStyleBackColor = false;
			this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(0)));
			this.progressBar.ImeMode = System.Windows.Forms.ImeMode.On;
			this.progressBar.Location = new System.Drawing.Point(152, 94);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(384, 12);
			this.progressBar.TabIndex = 0;
			// 
			// labelFooter
			// 
			this.labelFooter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelFooter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelFooter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.labelFooter.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelFooter.Location = new System.Drawing.Point(6, 276);
			this.labelFooter.Name = "labelFooter";
			this.labelFooter.Size = new System.Drawing.Size(214, 22);
			this.labelFooter.TabIndex = 3;
			this.labelFooter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelCurrent
			// 
			this.labelCurrent.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelCurrent.Location = new System.Drawing.Point(6, 92);
			this.labelCurrent.Name = "labelCurrent";
			this.labelCurrent.Size = new System.Drawing.Size(144, 20);
			this.labelCurrent.TabIndex = 2;
			this.labelCurrent.Text = "Current action";
			// 
			// labelGlobal
			// 
			this.labelGlobal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelGlobal.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelGlobal.Location = new System.Drawing.Point(6, 72);
			this.labelGlobal.Name = "labelGlobal";
			this.labelGlobal.Size = new System.Drawing.Size(144, 20);
			this.labelGlobal.TabIndex = 1;
			this.labelGlobal.Text = "Total progress";
			// 
			// bClose
			// 
			this.bClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bClose.BackColor = System.Drawing.SystemColors.Control;
			this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bClose.ImeMode = System.Windows.Forms.ImeMode.On;
			this.bClose.Location = new System.Drawing.Point(452, 276);
			this.bClose.Name = "bClose";
			this.bClose.Size = new System.Drawing.Size(84, 22);
			this.bClose.TabIndex = 6;
			this.bClose.Text = "&Close";
			this.bClose.UseVisualStyleBackColor = false;
			this.bClose.Visible = false;
			this.bClose.Click += new System.EventHandler(this.bClose_Click);
			// 
			// labelItem
			// 
			this.labelItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelItem.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelItem.Location = new System.Drawing.Point(6, 116);
			this.labelItem.Name = "labelItem";
			this.labelItem.Size = new System.Drawing.Size(684, 20);
			this.labelItem.TabIndex = 7;
			this.labelItem.Text = "Details";
			this.labelItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// rtbMain
			// 
			this.rtbMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.rtbMain.BackColor = System.Drawing.SystemColors.Window;
			this.rtbMain.Location = new System.Drawing.Point(6, 136);
			this.rtbMain.Name = "rtbMain";
			this.rtbMain.ReadOnly = true;
			this.rtbMain.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.rtbMain.Size = new System.Drawing.Size(530, 136);
			this.rtbMain.TabIndex = 8;
			this.rtbMain.Text = "";
			// 
			// cbCloseOnFinish
			// 
			this.cbCloseOnFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cbCloseOnFinish.Location = new System.Drawing.Point(226, 276);
			this.cbCloseOnFinish.Name = "cbCloseOnFinish";
			this.cbCloseOnFinish.Size = new System.Drawing.Size(136, 24);
			this.cbCloseOnFinish.TabIndex = 9;
			this.cbCloseOnFinish.Text = "Close on &finish";
			this.cbCloseOnFinish.UseVisualStyleBackColor = true;
			this.cbCloseOnFinish.Click += new System.EventHandler(this.cbCloseOnFinish_Click);
			// 
			// btnHide
			// 
			this.btnHide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHide.BackColor = System.Drawing.SystemColors.Control;
			this.btnHide.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnHide.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnHide.Location = new System.Drawing.Point(364, 276);
			this.btnHide.Name = "btnHide";
			this.btnHide.Size = new System.Drawing.Size(84, 22);
			this.btnHide.TabIndex = 11;
			this.btnHide.Text = "&Hide";
			this.btnHide.UseVisualStyleBackColor = false;
			this.btnHide.Visible = false;
			this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
			// 
			// wizardHeader
			// 
			this.wizardHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.wizardHeader.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(253)), ((System.Byte)(254)), ((System.Byte)(240)));
			this.wizardHeader.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.wizardHeader.Location = new System.Drawing.Point(0, 0);
			this.wizardHeader.Name = "wizardHeader";
			this.wizardHeader.Size = new System.Drawing.Size(544, 62);
			this.wizardHeader.TabIndex = 4;
			// 
			// ProgressForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(542, 303);
			this.ControlBox = false;
			this.Controls.Add(this.labelCurrent);
			this.Controls.Add(this.rtbMain);
			this.Controls.Add(this.labelGlobal);
			this.Controls.Add(this.progressBarAll);
			this.Controls.Add(this.btnHide);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.bClose);
			this.Controls.Add(this.labelItem);
			this.Controls.Add(this.wizardHeader);
			this.Controls.Add(this.labelFooter);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.cbCloseOnFinish);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(550, 311);
			this.Name = "ProgressForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Progress";
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Appends nine fixed lines through SafeAppendLine, and they appear in rtbMain at the next
		/// commit.
		/// </summary>
		public void Test1()
		{
			SafeAppendLine("Fekete1");
			SafeAppendLine("Fekete2");
			SafeAppendLine("Fekete3");
			SafeAppendLine("Kék1");
			SafeAppendLine("Kék2");
			SafeAppendLine("Kék3");
			SafeAppendLine("Piros1");
			SafeAppendLine("Piros2");
			SafeAppendLine("Piros3");
		}

		#region Text Area Management
		/// <summary>
		/// Write-only and touches wizardHeader directly. Worker threads use SafeSetHeaderText,
		/// which wraps this in Invoke.
		/// </summary>
		public string HeaderText
		{
			set
			{
				wizardHeader.PageTitle = value;
			}
		}

		/// <summary>
		/// Write-only, and does the same as SafeSetMainText(string). Finish uses it for its closing
		/// line.
		/// </summary>
		public string MainText
		{
			set
			{
				// This is safe, starts new line or restarts last one.
				progressDelta.SetText(value);
			}
		}

		/// <summary>
		/// The setter writes the label directly, so it belongs on the UI thread; workers use
		/// SafeSetFooterText. A blank or whitespace-only text hides the label and moves
		/// cbCloseOnFinish to the label's left edge. Otherwise the check box sits 6 pixels right of
		/// the label, which with the designer sizes is 6 + 214 + 6 = 226. A null value throws at
		/// Trim.
		/// </summary>
		public string FooterText
		{
			get {return this.labelFooter.Text;}
			set 
			{
				cacheFooterText = value;
				this.labelFooter.Text = value;
                
                if (value.Trim().Length == 0)
				{
					this.labelFooter.Visible = false;
					this.cbCloseOnFinish.Left = this.labelFooter.Left;
				}
				else
				{
					this.labelFooter.Visible = true;
					this.cbCloseOnFinish.Left = this.labelFooter.Right + 6;
				}
			}
		}

		/// <summary>
		/// These text methods only buffer into progressDelta, like their Safe* twins, so the text
		/// shows at the next commit.
		/// </summary>
		public void AppendLine(string text, Color color)
		{
			this.progressDelta.AppendLine(text, color);
		}

		public void AppendLine(string text)
		{
			this.progressDelta.AppendLine(text);
		}

		public void InsertLineBeforeLast(string text, Color color)
		{
			this.progressDelta.InsertLineBeforeLast (text, color);
		}

		/// <summary>
		/// Defaults the colour to black.
		/// </summary>
		public void SetLastLineText(string text)
		{
			this.SetLastLineText(text, Color.Black);
		}

		public void SetLastLineText(string text, Color color)
		{
			this.progressDelta.SetLastLineText(text, color);
		}
		#endregion

		#region Progress Bar Management

		/// <summary>
		/// Each bar setter writes both the control and its cache field, so the next tick keeps the
		/// new value instead of restoring the old one. These setters touch the controls, so they
		/// belong on the UI thread.
		/// </summary>
		public int Minimum
		{
			get { return progressBar.Minimum; }

			set
			{
				progressBar.Minimum = value;
				cacheMinimum = value;
			}
		}

		public int MinimumForAll
		{
			get { return progressBarAll.Minimum; }

			set
			{
				progressBarAll.Minimum = value;
				cacheMinimumForAll = value;
			}
		}

		public int Maximum
		{
			get { return progressBar.Maximum; }

			set
			{
				progressBar.Maximum = value;
				cacheMaximum = value;
			}
		}

		public int MaximumForAll
		{
			get { return progressBarAll.Maximum; }

			set
			{
				progressBarAll.Maximum = value;
				cacheMaximumForAll = value;
			}
		}

		/// <summary>
		/// Values above Maximum are clamped, so setting 150 with Maximum 100 shows 100. Values
		/// below Minimum are passed on, and ProgressBar throws for them.
		/// </summary>
		public int Value
		{
			get { return progressBar.Value; }

			set
			{
				progressBar.Value = (value <= progressBar.Maximum) ? 
					value : progressBar.Maximum;
				cacheValue = (value <= progressBar.Maximum) ? 
					value : progressBar.Maximum;
			}
		}

		public int ValueForAll
		{
			get { return progressBarAll.Value; }

			set
			{
				progressBarAll.Value = (value <= progressBarAll.Maximum) ? 
					value : progressBarAll.Maximum;
				cacheValueForAll = (value <= progressBarAll.Maximum) ? 
					value : progressBarAll.Maximum;
			}
		}

		public int Step
		{
			get { return progressBar.Step; }
			
			set
			{
				progressBar.Step = value;
				cacheStep = value;
			}
		}

		public int StepForAll
		{
			get { return progressBarAll.Step; }
			
			set
			{
				progressBarAll.Step = value;
				cacheStepForAll = value;
			}
		}

		/// <summary>
		/// Set the progress bar to a new max progress. It sets 
		/// progress bar for this phase and for all phase.
		/// </summary>
		/// <param name="maxProgress"></param>
		/// <param name="progress"></param>
		public void SetProgress(int maxProgress, int progress)
		{
			// Both bars get the same range and value. The step counters progress and
			// progressForAll are left as they are.
			this.Maximum = maxProgress;
			this.MaximumForAll = maxProgress;
			this.Value = progress;
			this.ValueForAll = progress;
		}

		/// <summary>
		/// Changes only the current-phase bar.
		/// </summary>
		public void SetFileProgress(int maxProgress, int progress)
		{
			this.Maximum = maxProgress;
			this.Value = progress;
		}

		/// <summary>
		/// forceFlush is ignored. The counters advance by one and the bars change at the next tick.
		/// There is no IsDisposed check, unlike SafeStepProgress.
		/// </summary>
		public void StepProgress(bool forceFlush)
		{
			++progressForAll;
			++progress;

			Interlocked.Increment(ref threadGuard);
			cacheValue = progress;
			cacheValueForAll = progressForAll;
			Interlocked.Decrement(ref threadGuard);
		}

		/// <summary>
		/// Resets the progress bar, progress bar for all is reset if the bool is true in the arg.
		/// </summary>
		/// <param name="resetAll"></param>
		protected void ResetProgress(bool resetAll)
		{
			// Resets the caches too, because it goes through Value/ValueForAll, so it needs the UI
			// thread. SafeResetProgress does the same through the caches alone.
			if (resetAll)
			{
				this.progressForAll = 0;
				this.ValueForAll = 0;
			}

			this.progress = 0;
			this.Value = 0;
		}

		/// <summary>
		/// Final flush, used by Finish and Finish2 after the timer has stopped. It reapplies the
		/// footer, commits the buffered lines and repaints rtbMain. The bars are not read from the
		/// cache here; the Finish methods set them directly where they need to.
		/// </summary>
		private void ensureControlsAreUpdate()
		{
			this.FooterText = cacheFooterText;
			this.progressDelta.CommitToRtb(this.rtbMain);
			this.rtbMain.Invalidate();
		}
		#endregion

		#region State changer methods: Start, Finish, CancelPending, Cancelled

		/// <summary>
		/// Re-arms the form for a run. Cancel is visible unless IsCancelBtnHidden, Close is hidden,
		/// the header messages are reset, the timer restarts if Finish stopped it, and the
		/// cancelled flag is cleared. Bar values, counters and the header colour are left
		/// unchanged. This touches controls, so call it on the UI thread.
		/// </summary>
		public void Start()
		{
			this.bCancel.Visible = !this.isCancelBtnHidden;
			this.bClose.Visible = false;

			this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Progress.Message1");
			this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("Progress.Message2");

			if (!this.timer.Enabled)
				this.timer.Start();

			cancelled = false;
			progressState = ProgressStateEnum.Running;
		}

        /// <summary>
        /// Finish without an error.
        /// </summary>
        public void Finish(string label, bool hasWarning)
        {
            this.Finish(label, false, hasWarning);
        }

        /// <summary>
        /// Checks the outcomes in order: error, then not cancelled (success or warning), then
        /// cancelled. An error wins even after a cancel, so hasError true with cancelled true takes
        /// the red branch. Only the success branch fills both bars. A null or empty label is
        /// replaced by the matching resource text.
        /// </summary>
        public void Finish(string label, bool hasError, bool hasWarning)
        {
            timer.Stop();

            this.hasError = hasError;

            // If it was cancelled, we finish this process as cancelled.
            if (progressState == ProgressStateEnum.Cancelling)
                progressState = ProgressStateEnum.Cancelled;

            this.bCancel.Visible = false;
            this.bClose.Visible = true;


            if (hasError)
            {
                MainText = (label == null || label.Length == 0) ? RentaZoResourceManager.Instance.GetString("Progress.Error") : label;

                this.wizardHeader.TextColor = Color.Red;
                this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Progress.Error1");
                this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("Progress.Error2");

                // Recolours the text held by progressDelta so the whole log reads as failed.
                this.progressDelta.SetColorOfAllText(Color.Red);
            }
            else if (!cancelled)
            {
                this.ValueForAll = this.MaximumForAll;
                this.Value = this.Maximum;

                MainText = (label == null || label.Length == 0) ? RentaZoResourceManager.Instance.GetString("Progress.Finished") : label;
	
                if (hasWarning)
                {
                    this.wizardHeader.TextColor = Color.Blue;
                    this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Progress.Warning1");
                    this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("Progress.Warning2");
                }
                else
                {
                    this.wizardHeader.TextColor = Color.Black;
                    this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Progress.Success1");
                    this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("Progress.Success2");
                }
            }
            else
            {
                this.wizardHeader.TextColor = Color.Black;

                MainText = (label == null || label.Length == 0) ? RentaZoResourceManager.Instance.GetString("Progress.Cancelled") : label;

                this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Progress.Cancelled1");
                this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("Progress.Cancelled2");
            }

            // With Close as both Accept and Cancel button, Enter and Esc both close the finished
            // form.
            this.AcceptButton = this.bClose;
            this.CancelButton = this.bClose;

            // The timer is already stopped, so this last flush is what puts the final footer and
            // log lines on screen.
            this.ensureControlsAreUpdate();
        }

        /// <summary>
		/// This is the new Finish method, able to work with the progress log.
		/// </summary>
		/// <param name="hasError"></param>
		/// <param name="hasWarning"></param>
		/// <param name="summaryMode"></param>
		public void Finish2(bool hasError, bool hasWarning, bool summaryMode)
		{
            // Unlike Finish, it fills both bars for every outcome and takes no label. It appends
            // the two header messages as a closing log line instead, preceded by a dashed
            // separator when summaryMode is set. The outcomes are checked in the same order as in
            // Finish.
            timer.Stop();

			this.hasError = hasError;

			// If it was cancelled, we finish this process as cancelled.
			if (progressState == ProgressStateEnum.Cancelling)
			{
				progressState = ProgressStateEnum.Cancelled;
				// Overwrites the last line. That line still holds the text Cancel wrote there,
				// unless lines have been appended since.
				this.SafeSetLastLineText(RentaZoResourceManager.Instance.GetString("Common.Cancelled"));
			}

			this.bCancel.Visible = false;

			this.bClose.Visible = true;

			this.ValueForAll = this.MaximumForAll;
			this.Value = this.Maximum;

            string _pageMessage1;
            string _pageMessage2;

			if (hasError)
			{
				this.wizardHeader.TextColor = Color.Red;
				_pageMessage1 = RentaZoResourceManager.Instance.GetString("Progress.Error1");
				_pageMessage2 = RentaZoResourceManager.Instance.GetString("Progress.Error2");
			}
			else if (!cancelled)
			{
				if (hasWarning)
				{
					this.wizardHeader.TextColor = Color.Blue;
					_pageMessage1 = RentaZoResourceManager.Instance.GetString("Progress.Warning1");
					_pageMessage2 = RentaZoResourceManager.Instance.GetString("Progress.Warning2");
				}
				else
				{
					this.wizardHeader.TextColor = Color.Black;
					_pageMessage1 = RentaZoResourceManager.Instance.GetString("Progress.Success1");
					_pageMessage2 = RentaZoResourceManager.Instance.GetString("Progress.Success2");
				}
			}
			else
			{
				this.wizardHeader.TextColor = Color.Black;
				_pageMessage1 = RentaZoResourceManager.Instance.GetString("Progress.Cancelled1");
				_pageMessage2 = RentaZoResourceManager.Instance.GetString("Progress.Cancelled2");
			}

			this.wizardHeader.PageMessage1 = _pageMessage1;
			this.wizardHeader.PageMessage2 = _pageMessage2;

			if (summaryMode)
				this.AppendLine("------------------------------------------------------------------------------");
			// For example, message parts "A" and "B" give the line "A B".
			this.AppendLine(String.Format("{0} {1}", _pageMessage1, _pageMessage2));
			this.AcceptButton = this.bClose;
			this.CancelButton = this.bClose;

			this.ensureControlsAreUpdate();
		}

		/// <summary>
		/// Finish2 of the job executers: an expected error is shown as an error.
		/// </summary>
		public void Finish2(bool hasError, bool hasExpectedError, bool hasWarning, bool summaryMode)
		{
			// hasExpectedError is folded into hasError, so either one gives the red error outcome.
			this.Finish2(hasError || hasExpectedError, hasWarning, summaryMode);
		}

		private bool isCancelBtnHidden;

		/// <summary>
		/// Hides the Cancel button (also on Start), for jobs that cannot be cancelled.
		/// </summary>
		public bool IsCancelBtnHidden
		{
			// Setting it back to false does not show the button again; the next Start does.
			get { return isCancelBtnHidden; }
			set
			{
				isCancelBtnHidden = value;
				if (value)
					this.bCancel.Visible = false;
			}
		}

		/// <summary>
		/// Hides the "close on finish" check box.
		/// </summary>
		public void HideCloseOnFinish()
		{
			// The preference stays readable and settable through CloseOnFinish.
			this.cbCloseOnFinish.Visible = false;
		}

        /// <summary>
        /// The flag is set in any state, but the cancelling note and the move to Cancelling happen
        /// only from Running. A second call, or a call before Start, changes nothing else. This
        /// does not raise OnCancel; only bCancel_Click does that.
        /// </summary>
        public void Cancel()
        {
            cancelled = true;

            if (progressState == ProgressStateEnum.Running)
            {
                this.SafeSetLastLineText(RentaZoResourceManager.Instance.GetString("Common.Cancelling"));
                progressState = ProgressStateEnum.Cancelling;
            }
        }

		/// <summary>
		/// Polled by worker code to stop early.
		/// </summary>
		public bool IsCancelled
		{
			get { return cancelled; }
		}

		public ProgressStateEnum ProgressState
		{
			get { return progressState; }
		}

		/// <summary>
		/// The setter changes only the check box. The stored preference is written on a user click,
		/// because setting Checked from code does not raise Click.
		/// </summary>
		public bool CloseOnFinish
		{
			get { return cbCloseOnFinish.Checked; }
			set { cbCloseOnFinish.Checked = value; }
		}

		/// <summary>
		/// The Hide button is invisible in the designer until this is set.
		/// </summary>
		public bool AllowHide
		{
			get { return btnHide.Visible; }
			set { btnHide.Visible = value; }
		}

		#endregion

		#region Timer Event Processor

		/// <summary>
		/// Runs every 200 ms between Start and Finish, and also before Start because the
		/// constructor starts the timer.
		/// </summary>
		private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
		{
			//if the returned value is greater than 1, then a thread is already running
			if (Interlocked.Increment(ref threadGuard) > 1)
			{
				Interlocked.Decrement(ref threadGuard);
				return;
			}
			try
			{
				// Writing through these properties also writes the same value back into the
				// caches.
				this.Maximum = cacheMaximum;
				this.MaximumForAll = cacheMaximumForAll;
				this.Minimum = cacheMinimum;
				this.MinimumForAll = cacheMinimumForAll;
				// The cache is read once into a local, so the clamp test and the assignment use
				// the same number even if a worker changes the cache in between. The control is
				// set directly so that the cache is not written back.
				int tickValue = cacheValue;
				progressBar.Value = (tickValue <= progressBar.Maximum) ? 
					tickValue : progressBar.Maximum;
				int tickValueForAll = cacheValueForAll;
				progressBarAll.Value = (tickValueForAll <= progressBarAll.Maximum) ? 
					tickValueForAll : progressBarAll.Maximum;
				this.Step = cacheStep;
				this.StepForAll = cacheStepForAll;
				this.FooterText = cacheFooterText;
				// Moves the lines buffered since the last tick into rtbMain.
				this.progressDelta.CommitToRtb(this.rtbMain);
			}
			finally
			{
				// The finally block undoes the increment even when a control setter throws, for
				// example on a cached value below Minimum; otherwise every later tick would skip.
				Interlocked.Decrement(ref threadGuard);
			}
		}
		#endregion		
		#region Safe Access Methods

		/// <summary>
		/// Buffers only, so it can be called from any thread.
		/// </summary>
		public void SafeSetMainText(string labelText)
		{
			this.progressDelta.SetText(labelText);
		}

		/// <summary>
		/// Invoke blocks the caller until the job log has been appended on the UI thread, writing
		/// rtbMain directly rather than through progressDelta. If the caret sat at the end of the
		/// text before appending, the SendMessage call runs. Otherwise the caret goes back to its
		/// old position and ScrollToCaret keeps the user's place. There is no IsDisposed check
		/// here.
		/// </summary>
		public void SafeSetMainText(RentaZo.Common.Job.JobProgressLog log)
		{
			this.Invoke(new SimpleDelegate(
				     delegate 
						{
							// set scroll
							int pos = rtbMain.SelectionStart;
							bool scrollBottom = (pos == rtbMain.TextLength);
							GUI.JobProgressLogHelper.AppendToRtb (log, rtbMain);
							if (scrollBottom)
								SendMessage(new HandleRef(this.rtbMain, this.rtbMain.Handle), 0x115, 7, 0);
							else
							{
                                rtbMain.SelectionStart = pos;
								rtbMain.ScrollToCaret();
							}
						}
				     ));
		}

		/// <summary>
		/// Switches the current bar between marquee (indeterminate) and normal display.
		/// </summary>
		public void SafeSetIndetProgress(bool indeterminate)
		{
			// Only the current-phase bar changes style. The call returns quietly once the form is
			// disposed, and otherwise blocks until the UI thread has applied it.
			if (this.IsDisposed)
				return;
			this.Invoke(new SimpleDelegate(
				     delegate 
				          {
					          this.progressBar.Style = indeterminate ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks;
				          }
				     ));
		}

		// Progress lines of the job's subtasks, by subtask id; shown in the details label.
		private readonly System.Collections.Generic.SortedDictionary<int, string> subProgresses = new System.Collections.Generic.SortedDictionary<int, string>();

		/// <summary>
		/// Shows or updates the progress line of a subtask.
		/// </summary>
		public void UpdateProgress(int id, string prefix, int currentProgress, int maxProgress)
		{
			// Stores or replaces the line for id under the dictionary lock, then redraws. For
			// example, UpdateProgress(2, "Copy", 3, 10) stores "Copy 3/10", and with id 1 holding
			// "Scan 5/5" the label reads "Scan 5/5; Copy 3/10" in id order.
			lock (subProgresses)
				subProgresses[id] = String.Format("{0} {1}/{2}", prefix, currentProgress, maxProgress);
			showSubProgresses();
		}

		/// <summary>
		/// Removes the progress line of a finished subtask.
		/// </summary>
		public void RemoveProgress(int id)
		{
			// An unknown id returns without redrawing.
			lock (subProgresses)
				if (!subProgresses.Remove(id))
					return;
			showSubProgresses();
		}

		/// <summary>
		/// The text is built under the lock, but Invoke runs after the lock is released. This way a
		/// worker never waits for the UI thread while it holds the lock, so a UI-thread call to
		/// UpdateProgress cannot deadlock with it. Once the last subtask is removed, the label
		/// becomes empty.
		/// </summary>
		private void showSubProgresses()
		{
			string text;
			lock (subProgresses)
				text = String.Join("; ", subProgresses.Values);
			if (this.IsDisposed)
				return;
			this.Invoke(new SimpleDelegate(delegate { this.labelItem.Text = text; }));
		}

		/// <summary>
		/// Blocks until the UI thread has set the title.
		/// </summary>
		public void SafeSetHeaderText(string labelText)
		{
			this.Invoke(new SimpleDelegate(
				     delegate 
				          {
					          this.HeaderText = labelText;
				          }
				     ));
		}

		/// <summary>
		/// The overall value comes first, then the current one. Only the caches change.
		/// </summary>
		public void SafeSetBothProgresses(int progressForAll, int progress)
		{
			Interlocked.Increment(ref threadGuard);
			cacheValue = progress;
			cacheValueForAll = progressForAll;
			Interlocked.Decrement(ref threadGuard);
		}

		/// <summary>
		/// Only the cached maximum changes. A cached value above it is clamped at the tick.
		/// </summary>
		public void SafeSetMaxProgress(int maxProgress)
		{
			Interlocked.Increment(ref threadGuard);
			cacheMaximum = maxProgress;
			Interlocked.Decrement(ref threadGuard);
		}

		public void SafeSetMaxProgressForAll(int maxProgress)
		{
			Interlocked.Increment(ref threadGuard);
			cacheMaximumForAll = maxProgress;
			Interlocked.Decrement(ref threadGuard);
		}

		/// <summary>
		/// Buffers only, with no Invoke.
		/// </summary>
		public void SafeAppendLine(string text)
		{
			this.progressDelta.AppendLine(text);
		}

		// 120's RestoreFromBackupController logs its failures in colour.
		public void SafeAppendLine(string text, Color color)
		{
			this.progressDelta.AppendLine(text, color);
		}

		/// <summary>
		/// Goes through Invoke even though the target only buffers, so the caller waits for the UI
		/// thread.
		/// </summary>
		public void SafeInsertLineBeforeLast(string text, Color color)
		{
			this.Invoke(new SimpleDelegate(
				     delegate 
				          {
					          this.InsertLineBeforeLast(text, color);
				          }
				     ));
		}

		/// <summary>
		/// Defaults the colour to black.
		/// </summary>
		public void SafeSetLastLineText(string text)
		{
			this.progressDelta.SetLastLineText(text, Color.Black);
		}

		public void SafeSetLastLineText(string text, Color color)
		{
			this.progressDelta.SetLastLineText(text, color);
		}

		/// <summary>
		/// Does nothing once disposed. The label changes at the next tick.
		/// </summary>
		public void SafeSetFooterText(string text)
		{
			if (this.IsDisposed)
				return;

			Interlocked.Increment(ref threadGuard);
			cacheFooterText = text;
			Interlocked.Decrement(ref threadGuard);
		}

		/// <summary>
		/// Adds n to the cached overall value, not to progressForAll, so the next SafeStepProgress
		/// replaces the sum with progressForAll + 1.
		/// </summary>
		public void SafeIncValueForAll(int n)
		{
			if (!this.IsDisposed)
			{
				Interlocked.Increment(ref threadGuard);
				cacheValueForAll += n;
				Interlocked.Decrement(ref threadGuard);
			}
		}

		/// <summary>
		/// Affects only the current bar. The maximum comes first, then the value.
		/// </summary>
		public void SafeSetProgressesAndMaxProgress(int maxProgress, int progress)
		{
			if (!this.IsDisposed)
			{
				Interlocked.Increment(ref threadGuard);
				cacheValue = progress;
				cacheMaximum = maxProgress;
				Interlocked.Decrement(ref threadGuard);
			}
		}
		/// <summary>
		/// Changes only the overall cache. The counter progressForAll is not touched.
		/// </summary>
		public void SafeSetProgressForAll(int progressForAll)
		{
			if (!this.IsDisposed)
			{
				Interlocked.Increment(ref threadGuard);
				cacheValueForAll = progressForAll;
				Interlocked.Decrement(ref threadGuard);
			}
		}

		/// <summary>
		/// Maps phase progress into the overall bar as start + round(progress * share / max). For
		/// example, max 200, progress 50, start 30 and share 40 give 30 + round(2000 / 200) = 40.
		/// Convert.ToInt32 rounds halves to even, so 2.5 becomes 2. A maxProgress of 0 leaves the
		/// overall cache unchanged, so there is no division by zero.
		/// </summary>
		public void SafeSetAllProgresses(int maxProgress, int progress, 
			int overallProgressAtStartingPhase, int overallProgressForPhase)
		{
			if (!this.IsDisposed)
			{
				Interlocked.Increment(ref threadGuard);
				cacheValue = progress;
				cacheMaximum = maxProgress;

				if (maxProgress != 0)
				{
					cacheValueForAll = overallProgressAtStartingPhase +
						Convert.ToInt32( ((double)progress * overallProgressForPhase) / maxProgress);
				}

				Interlocked.Decrement(ref threadGuard);
			}
		}

		/// <summary>
		/// Works like the StepProgress method, but forceFlush is Not used in this method
		/// </summary>
		/// <param name="forceFlush"></param>
		public void SafeStepProgress(bool forceFlush)
		{
			// Does nothing once disposed; otherwise it works the same as StepProgress.
			if (!this.IsDisposed)
			{
				++progressForAll;
				++progress;

				Interlocked.Increment(ref threadGuard);
				cacheValue = progress;
				cacheValueForAll = progressForAll;
				Interlocked.Decrement(ref threadGuard);
			}
		}

		/// <summary>
		/// only the progress bar steps!
		/// (we need this because the divider between the progress file pages and
		/// the result file pages could be set!)
		/// </summary>
		public void SafeStepOnlyProgress()
		{
			// The overall counter and its cache stay as they are.
			if (!this.IsDisposed)
			{
				++progress;

				Interlocked.Increment(ref threadGuard);
				cacheValue = progress;
				Interlocked.Decrement(ref threadGuard);
			}
		}

		/// <summary>
		/// Clears the counters and caches, and the bars drop to their new values at the next tick.
		/// The bar ranges are kept.
		/// </summary>
		public void SafeResetProgress(bool resetAll)
		{
			if (!this.IsDisposed)
			{
				Interlocked.Increment(ref threadGuard);

				if (resetAll)
				{
					this.progressForAll = 0;
					this.cacheValueForAll = 0;
				}

				this.progress = 0;
				this.cacheValue = 0;

				Interlocked.Decrement(ref threadGuard);
			}
		}

        #endregion

		#region Delegate to safely access from another thread

		/// <summary>
		/// Shows the specified form in progress form's thread.
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public DialogResult ShowDialogFromBackgroundThread(Form f)
		{
			// Invoke runs the dialog on the form's thread with this form as owner, and blocks the
			// worker until the dialog closes.
			return (DialogResult)this.Invoke(new ShowDialogFromBackgroundThreadDelegate
				(this.showDialogFromBackgroundThreadImpl), new object[]{f});
		}

		protected DialogResult showDialogFromBackgroundThreadImpl(Form f)
		{
			return f.ShowDialog(this);
		}

		/// <summary>
		/// Shows the message box in progress form's thread. Please give all parameters.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="caption"></param>
		/// <param name="buttons"></param>
		/// <param name="icon"></param>
		/// <returns></returns>
		protected DialogResult ShowMessageBoxFromBackgroungThreadImpl(string text, string caption, 
			MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
		{
			// Runs on the form's thread through Invoke, with this form as owner.
			return System.Windows.Forms.MessageBox.Show(this, text, caption,
				buttons, icon, defButton);
		}

		public DialogResult ShowMessageBoxFromBackgroungThread(string text, string caption, 
			MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			// Defaults to the first button.
			return this.ShowMessageBoxFromBackgroungThread(text, caption, buttons, icon,
				MessageBoxDefaultButton.Button1);
		}

		public DialogResult ShowMessageBoxFromBackgroungThread(string text, string caption, 
			MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
		{
			return (DialogResult)this.Invoke(new ShowMessageBoxDelegate
				(this.ShowMessageBoxFromBackgroungThreadImpl),
				new object[] {text, caption, buttons, icon, defButton});
		}

		/// <summary>
		/// Shows the ToAllTypeMessageBox.
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public DialogResult ShowToAllTypeMessageBoxFromBackgroundThread(ToAllTypeMessageBox f)
		{
			// Invoke runs ShowToAllTypeMessageBox on the form's thread, with this form as owner.
			return (DialogResult)this.Invoke(new ShowToAllTypeMessageBoxDelegate
				(this.showToAllTypeMessageBoxFromBackgroundThreadImpl), new object[]{f});
		}

		protected DialogResult showToAllTypeMessageBoxFromBackgroundThreadImpl(ToAllTypeMessageBox f)
		{
			return f.ShowToAllTypeMessageBox(this);
		}

		#endregion

		#region Cancel and Close events

		/// <summary>
		/// Backing delegate for OnCancel, invoked only by bCancel_Click.
		/// </summary>
		private event CancelEventHandler et; //event types

		/// <summary>
		/// The OnCancel event is raised only if the Cancel button was pressed.
		/// </summary>
		public event CancelEventHandler OnCancel
		{
			// The Synchronized accessors lock on the form instance while subscribing or
			// unsubscribing.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { et += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { et -= value; }
		}


		/// <summary>
		/// Raises OnCancel and then sets cancelled, but only when at least one handler exists; with
		/// no handler, nothing changes. progressState changes only through Cancel.
		/// </summary>
		private void bCancel_Click(object sender, System.EventArgs e)
		{
			if (et != null)
			{
				et();
				this.cancelled = true;
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);
		}

		private void bClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Hide calls Close in the same way as the Close button.
		/// </summary>
		private void btnHide_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Persists the user's choice on every click.
		/// </summary>
		private void cbCloseOnFinish_Click(object sender, System.EventArgs e)
		{
			RentaZo.Common.Application.UserApplicationData.Instance.CloseProgressOnFinish 
				= cbCloseOnFinish.Checked;
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}

		/// <summary>
		/// Keeps the header at the full client width. When the footer is hidden, the check box goes
		/// to labelFooter.Left + 6, whereas FooterText places it at labelFooter.Left without the
		/// offset.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			this.wizardHeader.Width = this.ClientSize.Width;

			if (this.labelFooter.Visible)
				this.cbCloseOnFinish.Left = this.labelFooter.Right + 6;
			else
				this.cbCloseOnFinish.Left = this.labelFooter.Left + 6;
		}
    }
}
