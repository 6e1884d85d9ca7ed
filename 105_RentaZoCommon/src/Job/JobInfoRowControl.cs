using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Common.Job
{
	/// <summary>
	/// One row of JobListBox: a job's description, what it is doing now and its progress, with a button (the list
	/// tells its owner which row's button was clicked). The row follows the job's changes (InfoChanged); a click in
	/// the row activates it, Selected shows it highlighted. A row made with no job (the list's measuring row) shows
	/// nothing. (In no part of the first commit: written from JobListBox's calls.)
	/// </summary>
	internal class JobInfoRowControl : UserControl
	{
		public delegate void RowEventHandler(JobInfoRowControl sender);

		public event RowEventHandler Activated;
		public event RowEventHandler ButtonClicked;

		private readonly JobInfoDisplayed info;
		private Label lblDescription;
		private Label lblAction;
		private ProgressBar progressBar;
		private Button btnAction;
		private bool selected;

		public JobInfoRowControl(JobInfoDisplayed info)
		{
			this.info = info;
			InitializeComponent();
			if (info != null)
			{
				info.InfoChanged += info_InfoChanged;
				refresh();
			}
		}

		public JobInfoDisplayed Info
		{
			get { return info; }
		}

		public bool Selected
		{
			get { return selected; }
			set
			{
				selected = value;
				BackColor = value ? SystemColors.Highlight : SystemColors.Window;
				lblDescription.ForeColor = lblAction.ForeColor = value ? SystemColors.HighlightText : SystemColors.WindowText;
			}
		}

		private void info_InfoChanged()
		{
			if (IsDisposed)
				return;
			if (InvokeRequired)
				BeginInvoke(new MethodInvoker(refresh));
			else
				refresh();
		}

		private void refresh()
		{
			lblDescription.Text = info.Description;
			lblAction.Text = info.CurrentAction;
			progressBar.Value = info.Progress;
		}

		private void row_Click(object sender, EventArgs e)
		{
			Activated?.Invoke(this);
		}

		private void btnAction_Click(object sender, EventArgs e)
		{
			ButtonClicked?.Invoke(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && info != null)
				info.InfoChanged -= info_InfoChanged;
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblDescription = new Label();
			this.lblAction = new Label();
			this.progressBar = new ProgressBar();
			this.btnAction = new Button();
			this.SuspendLayout();
			this.lblDescription.AutoEllipsis = true;
			this.lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblDescription.Location = new Point(4, 4);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new Size(292, 16);
			this.lblDescription.Font = new Font(this.Font, FontStyle.Bold);
			this.lblDescription.Click += new EventHandler(this.row_Click);
			this.lblAction.AutoEllipsis = true;
			this.lblAction.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblAction.Location = new Point(4, 22);
			this.lblAction.Name = "lblAction";
			this.lblAction.Size = new Size(292, 16);
			this.lblAction.Click += new EventHandler(this.row_Click);
			this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.progressBar.Location = new Point(4, 42);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(292, 12);
			this.progressBar.Click += new EventHandler(this.row_Click);
			this.btnAction.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnAction.Location = new Point(302, 4);
			this.btnAction.Name = "btnAction";
			this.btnAction.Size = new Size(24, 24);
			this.btnAction.Text = "X";
			this.btnAction.Click += new EventHandler(this.btnAction_Click);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lblAction);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.btnAction);
			this.BackColor = SystemColors.Window;
			this.Name = "JobInfoRowControl";
			this.Size = new Size(330, 58);
			this.Click += new EventHandler(this.row_Click);
			this.ResumeLayout(false);
		}
	}
}
