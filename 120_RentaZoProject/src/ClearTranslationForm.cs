/*
 * Dialog that asks which translations to clear and in what scope, returning a
 * ClearTranslationLevel chosen by three radio buttons. The scope control is stretched to fill its
 * group box when the form loads. F1 opens the same help page as the Help button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;

namespace RentaZo.Project
{
	public class ClearTranslationForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.RadioButton rbAll;
		private System.Windows.Forms.RadioButton rbUnconfirmed;
		private System.Windows.Forms.RadioButton rbFuzzyOrAssembled;
		private RentaZo.Project.ScopeSelectionControl scopeSelectionControl;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.GroupBox gbScope;
		private System.Windows.Forms.GroupBox groupBox2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public ClearTranslationForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

		}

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

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			this.bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.bOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			// Leaves the resize out at design time, where the group box layout may not be final.
			if (DesignHelper.IsDesigning())
				return;

			// The width is the space left from the control's left edge to the group box's inner
			// right edge. For example, an inner rectangle with Left 3 and Width 454 and a control
			// at Left 8 gives 454 - (8 - 3) = 449.
			int deltaX = gbScope.DisplayRectangle.Width - (this.scopeSelectionControl.Left - gbScope.DisplayRectangle.Left);
			int deltaY = gbScope.DisplayRectangle.Height - (this.scopeSelectionControl.Top - gbScope.DisplayRectangle.Top);

			this.scopeSelectionControl.Size = new Size(deltaX, deltaY);
		}

		private void InitializeComponent()
		{
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.rbAll = new System.Windows.Forms.RadioButton();
            this.rbUnconfirmed = new System.Windows.Forms.RadioButton();
            this.rbFuzzyOrAssembled = new System.Windows.Forms.RadioButton();
            this.btnHelp = new System.Windows.Forms.Button();
            this.gbScope = new System.Windows.Forms.GroupBox();
            this.scopeSelectionControl = new RentaZo.Project.ScopeSelectionControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.gbScope.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(288, 226);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(88, 23);
            this.bCancel.TabIndex = 3;
            this.bCancel.Text = "&Cancel";
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(196, 226);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(88, 23);
            this.bOK.TabIndex = 2;
            this.bOK.Text = "&OK";
            // 
            // rbAll
            // 
            this.rbAll.Location = new System.Drawing.Point(8, 20);
            this.rbAll.Name = "rbAll";
            this.rbAll.Size = new System.Drawing.Size(444, 20);
            this.rbAll.TabIndex = 0;
            this.rbAll.TabStop = true;
            this.rbAll.Text = "All &translations";
            // 
            // rbUnconfirmed
            // 
            this.rbUnconfirmed.Location = new System.Drawing.Point(8, 44);
            this.rbUnconfirmed.Name = "rbUnconfirmed";
            this.rbUnconfirmed.Size = new System.Drawing.Size(444, 20);
            this.rbUnconfirmed.TabIndex = 1;
            this.rbUnconfirmed.Text = "&Unconfirmed segments";
            // 
            // rbFuzzyOrAssembled
            // 
            this.rbFuzzyOrAssembled.Checked = true;
            this.rbFuzzyOrAssembled.Location = new System.Drawing.Point(8, 68);
            this.rbFuzzyOrAssembled.Name = "rbFuzzyOrAssembled";
            this.rbFuzzyOrAssembled.Size = new System.Drawing.Size(444, 20);
            this.rbFuzzyOrAssembled.TabIndex = 2;
            this.rbFuzzyOrAssembled.TabStop = true;
            this.rbFuzzyOrAssembled.Text = "Unconfirmed &fuzzy or assembled";
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(380, 226);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // gbScope
            // 
            this.gbScope.Controls.Add(this.scopeSelectionControl);
            this.gbScope.Location = new System.Drawing.Point(8, 8);
            this.gbScope.Name = "gbScope";
            this.gbScope.Size = new System.Drawing.Size(460, 108);
            this.gbScope.TabIndex = 0;
            this.gbScope.TabStop = false;
            this.gbScope.Text = "Scope";
            // 
            // scopeSelectionControl
            // 
            this.scopeSelectionControl.ActiveDocumentIsAvailable = true;
            this.scopeSelectionControl.FromCursorIsAvailable = true;
            this.scopeSelectionControl.Location = new System.Drawing.Point(8, 20);
            this.scopeSelectionControl.Name = "scopeSelectionControl";
            this.scopeSelectionControl.OpennedDocsIsAvailable = true;
            this.scopeSelectionControl.ProjectIsAvailable = true;
            this.scopeSelectionControl.SelectedDocsIsAvailable = true;
            this.scopeSelectionControl.SelectionIsAvailable = true;
            this.scopeSelectionControl.Size = new System.Drawing.Size(446, 84);
            this.scopeSelectionControl.TabIndex = 0;
            this.scopeSelectionControl.TwoColumnsMode = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbAll);
            this.groupBox2.Controls.Add(this.rbUnconfirmed);
            this.groupBox2.Controls.Add(this.rbFuzzyOrAssembled);
            this.groupBox2.Location = new System.Drawing.Point(8, 124);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(460, 96);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Clear what";
            // 
            // ClearTranslationForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(476, 255);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.gbScope);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ClearTranslationForm";
            this.ShowInTaskbar = false;
            this.Text = "Clear translations";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClearTranslationForm_KeyDown);
            this.gbScope.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		public RentaZo.Project.Scope Scope
		{
			get { return scopeSelectionControl.Scope; }
			set { scopeSelectionControl.Scope = value; }
		}

		public ClearTranslationController.ClearTranslationLevel Level
		{
			get
			{
				// The radio buttons are checked in order. Reaching the throw would mean that none
				// of the three is checked.
				if (rbAll.Checked)
					return ClearTranslationController.ClearTranslationLevel.All;
				if (rbUnconfirmed.Checked)
					return ClearTranslationController.ClearTranslationLevel.UnconfirmedSegments;
				if (rbFuzzyOrAssembled.Checked)
					return ClearTranslationController.ClearTranslationLevel.UnconfirmedFuzzyOrAssembled;

				throw new ApplicationException("Invalid clear translation form state");
			}
			set
			{
				// A value matching none of the three cases leaves the current selection unchanged.
				if (value == ClearTranslationController.ClearTranslationLevel.All)
					rbAll.Checked = true;
				if (value == ClearTranslationController.ClearTranslationLevel.UnconfirmedFuzzyOrAssembled)
					rbFuzzyOrAssembled.Checked = true;
				if (value == ClearTranslationController.ClearTranslationLevel.UnconfirmedSegments)
					rbUnconfirmed.Checked = true;
			}
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			HelpHelper.ShowHelp("Clear-translations.html");
		}

		private void ClearTranslationForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is set to true, so the form sees F1 even while a child control has focus.
			if (e.KeyData == Keys.F1)
			{
				this.btnHelp_Click(null, null);
			}
		}
    }
}
