namespace RentaZo.DocConverters.XLSX.UI
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Bridarix.Utils;
	using Common;
	using static Bridarix.Utils.GUI.ControlLocalizerBase;
	using RentaZo.Utils.Gui.CommonControls;

	public class AddRangeThroughExcelForm : Form
	{
		public static  AddRangeThroughExcelForm activeInstance;

		private System.Windows.Forms.Button btnAddRanges;
		private System.Windows.Forms.Button btnFinish;
		private System.Windows.Forms.Button btnAddAll;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkShowHideExplanation;
		private System.Windows.Forms.Label lblExplanation;
		private System.ComponentModel.Container components = null;
		private bool selectionFinishedRaised;

		public AddRangeThroughExcelForm()
		{
			AddRangeThroughExcelForm.activeInstance = this;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddRangeThroughExcelForm));
			this.btnAddRanges = new System.Windows.Forms.Button();
			this.btnFinish = new System.Windows.Forms.Button();
			this.btnAddAll = new System.Windows.Forms.Button();
			this.lnkShowHideExplanation = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lblExplanation = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnAddRanges
			// 
			this.btnAddRanges.Location = new System.Drawing.Point(8, 8);
			this.btnAddRanges.Name = "btnAddRanges";
			this.btnAddRanges.Size = new System.Drawing.Size(136, 29);
			this.btnAddRanges.TabIndex = 0;
			this.btnAddRanges.Text = "&Add ranges";
			this.btnAddRanges.Click += new System.EventHandler(this.btnAddRanges_Click);
			// 
			// btnFinish
			// 
			this.btnFinish.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnFinish.Location = new System.Drawing.Point(288, 8);
			this.btnFinish.Name = "btnFinish";
			this.btnFinish.Size = new System.Drawing.Size(136, 29);
			this.btnFinish.TabIndex = 2;
			this.btnFinish.Text = "&Finish";
			this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
			// 
			// btnAddAll
			// 
			this.btnAddAll.Location = new System.Drawing.Point(148, 8);
			this.btnAddAll.Name = "btnAddAll";
			this.btnAddAll.Size = new System.Drawing.Size(136, 29);
			this.btnAddAll.TabIndex = 1;
			this.btnAddAll.Text = "Add a&ll";
			this.btnAddAll.Click += new System.EventHandler(this.btnAddAll_Click);
			// 
			// lnkShowHideExplanation
			// 
			this.lnkShowHideExplanation.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.lnkShowHideExplanation.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkShowHideExplanation.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkShowHideExplanation.LinkColor = System.Drawing.Color.FromArgb(((int)(0)), ((int)(0)), ((int)(192)));
			this.lnkShowHideExplanation.Location = new System.Drawing.Point(8, 112);
			this.lnkShowHideExplanation.Name = "lnkShowHideExplanation";
			this.lnkShowHideExplanation.Size = new System.Drawing.Size(420, 20);
			this.lnkShowHideExplanation.TabIndex = 4;
			this.lnkShowHideExplanation.TabStop = true;
			this.lnkShowHideExplanation.Text = "&Hide instructions";
			this.lnkShowHideExplanation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lnkShowHideExplanation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShowHideExplanation_LinkClicked);
			// 
			// lblExplanation
			// 
			this.lblExplanation.Location = new System.Drawing.Point(8, 44);
			this.lblExplanation.Name = "lblExplanation";
			this.lblExplanation.Size = new System.Drawing.Size(416, 68);
			this.lblExplanation.TabIndex = 3;
			this.lblExplanation.Text = resources.GetString("lblExplanation.Text");
			// 
			// AddRangeThroughExcelForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(431, 137);
			this.Controls.Add(this.lblExplanation);
			this.Controls.Add(this.lnkShowHideExplanation);
			this.Controls.Add(this.btnAddAll);
			this.Controls.Add(this.btnFinish);
			this.Controls.Add(this.btnAddRanges);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddRangeThroughExcelForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "rentaZo: Mark selected ranges";
			this.TopMost = true;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AddRangeThroughExcelForm_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion

		public event SimpleEventHandler ConfirmSelectedRanges;

		public event SimpleEventHandler ConfirmSheetSelected;

		public event SimpleEventHandler ConfirmSelectionFinished;

		private void btnFinish_Click(object sender, System.EventArgs e)
		{
			if (this.ConfirmSelectionFinished != null)
			{
				this.ConfirmSelectionFinished.Invoke();
			}
			this.selectionFinishedRaised = true;
			this.Close();
			AddRangeThroughExcelForm.activeInstance = null;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (!this.selectionFinishedRaised)
			{
				this.selectionFinishedRaised = true;
				if (this.ConfirmSelectionFinished != null)
				{
					this.ConfirmSelectionFinished.Invoke();
				}
			}
			if (AddRangeThroughExcelForm.activeInstance == this)
			{
				AddRangeThroughExcelForm.activeInstance = null;
			}
			base.OnFormClosed(e);
		}

		private void btnAddRanges_Click(object sender, System.EventArgs e)
		{
			if (this.ConfirmSelectedRanges != null)
			{
				this.ConfirmSelectedRanges.Invoke();
			}
		}

		private void btnAddAll_Click(object sender, System.EventArgs e)
		{
			if (this.ConfirmSheetSelected != null)
			{
				this.ConfirmSheetSelected.Invoke();
			}
		}

		protected override void OnLoad(System.EventArgs e)
		{
			this.lnkShowHideExplanation_LinkClicked(null, null);

			base.OnLoad(e);
		}

		private void lnkShowHideExplanation_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (this.lblExplanation.Visible)
			{
				this.lblExplanation.Visible = false;
				this.Size = new Size(this.Size.Width, this.Size.Height - this.lblExplanation.Size.Height);
				this.lnkShowHideExplanation.Text = RentaZoResourceManager.Instance.GetString("XLSX.AddRangeThroughExcelForm.ShowExplanation");
			}
			else
			{
				this.lblExplanation.Visible = true;
				this.Size = new Size(this.Size.Width, this.Size.Height + this.lblExplanation.Size.Height);
				this.lnkShowHideExplanation.Text = RentaZoResourceManager.Instance.GetString("XLSX.AddRangeThroughExcelForm.HideExplanation");
			}
		}

		private void AddRangeThroughExcelForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				RentaZo.Common.Application.HelpHelperService.ShowHelp("XLSX-Mark-selected-ranges.html");
			}
		}
	}
}
