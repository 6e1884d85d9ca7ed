/*
 * Shows a fixed-size dialog for populating number-only segments and copies its checkbox and radio
 * choices into a PopulateNumberOnlyParams, or into a PopulateNumberOnlySegmentsSettings when built
 * from one. With the settings constructor, the scope group is hidden and the form shrinks. The
 * settings are copied into options so that OnLoad can show them through initGUIFromOptions.
 * Choices are written back by setOptionsFromGUI, which runs both on OK and whenever Options is
 * read. The two recognition checkboxes keep OK enabled only while at least one of them is ticked,
 * and exact matching is tied to the numbers box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Project;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Controls;
using Bridarix.Utils;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project
{
	/// <summary>
	/// The dialog that configures the PopulateNumberOnlyService
	/// </summary>
	public class PopulateNumberOnlyForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// When non-null, the form edits these settings: setOptionsFromGUI writes the control
		/// values here instead of into options.
		/// </summary>
		private RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings automatedActionSettings = null; //If this form is used for Automated action settings, not for populating numbers
		/// <summary>
		/// Source for initGUIFromOptions and the value Options returns; OnLoad reads it, so it must
		/// be set before the form loads.
		/// </summary>
		private PopulateNumberOnlyParams options;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.GroupBox gbScope;
		private ScopeSelectionControl scopeSelectionControl;
		private Button btnHelp;
		private Button bCancel;
		private Button bOK;
		private GroupBox groupBox1;
		private CheckBox chkLockSegments;
		private RadioButton rbFragmentAssembled;
		private RadioButton rbConfirmed;
		private GroupBox groupBox2;
		private CheckBox chkNonAlfaExtras;
		private CheckBox chkMultipleNumbers;
		private CheckBox cbRowsWithTarget;
		private HorizontalLine horizontalLine1;
		private GroupBox groupBox3;
		private CheckBox chkUseVeldevik;
		private CheckBox chkUseNumbers;
		private CheckBox chkUseNonTransExactMatching;

		/// <summary>
		/// Constructs the dialog. For use in designer
		/// </summary>
		public PopulateNumberOnlyForm()
		{
			InitializeComponent();
			if (DesignHelper.IsDesigning())
				return;

			// Handlers are attached after localization and only outside the designer, so checkbox
			// defaults set in InitializeComponent do not run them.
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			chkUseVeldevik.CheckedChanged += new EventHandler(chkUseVeldevik_CheckedChanged);
			chkUseNumbers.CheckedChanged += new EventHandler(chkUseNumbers_CheckedChanged);
		}

		/// <summary>
		/// Constructs the dialog for displaying settings.
		/// </summary>
		public PopulateNumberOnlyForm(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings populateNumberOnlySegmentsSettings)
            : this()
		{
			// this() has already run InitializeComponent, so the controls exist when they are
			// hidden and moved below.
			this.automatedActionSettings = populateNumberOnlySegmentsSettings;

			// remove unnecessary controls
			HideScopeGpResizeForm();

			// Each setting is copied into a fresh params object, which OnLoad then shows in the
			// controls.
			this.options = new PopulateNumberOnlyParams();
			this.options.SegmentsWithMultipleNumbers = populateNumberOnlySegmentsSettings.SegmentsWithMultipleNumbers;
			this.options.SegmentsWithNonAlfaExtra = populateNumberOnlySegmentsSettings.SegmentsWithNonAlfaExtra;
			this.options.UnconfirmedRowsWithText = populateNumberOnlySegmentsSettings.UnconfirmedRowsWithText;
			this.options.UseVeldevik = populateNumberOnlySegmentsSettings.UseVeldevik;
			this.options.UseNumbers = populateNumberOnlySegmentsSettings.UseNumbers;
			this.options.UseNonTransExactMatching = populateNumberOnlySegmentsSettings.UseNonTransExactMatching;
			this.options.LockRows = populateNumberOnlySegmentsSettings.LockRows;
			this.options.NumberSettings = populateNumberOnlySegmentsSettings.NumberSettings;
			this.options.NewStatus = populateNumberOnlySegmentsSettings.NewStatus;
		}

		/// <summary>
		/// This method is just to hide the things not needed in this form 
		/// and move all the controls
		/// </summary>
		private void HideScopeGpResizeForm()
		{

			this.gbScope.Hide();
			// Restacks the boxes from gbScope's top with one horizontalLine1 height between them:
			// with designer sizes, groupBox3 moves to Y 8, groupBox2 to 8+94+4=106 and groupBox1
			// to 106+96+4=206.
			groupBox3.Location = new System.Drawing.Point(groupBox3.Location.X, gbScope.Location.Y);
			groupBox2.Location = new System.Drawing.Point(groupBox2.Location.X, gbScope.Location.Y + groupBox3.Height + horizontalLine1.Height);
			groupBox1.Location = new System.Drawing.Point(groupBox1.Location.X, groupBox2.Location.Y + groupBox2.Height + horizontalLine1.Height);
			// Shrinks by gbScope's 108 pixels plus two 4-pixel gaps, 116 in all; the
			// bottom-anchored buttons follow the lower edge up.
			this.Height = this.Height - gbScope.Height - 2 * horizontalLine1.Height; // smaller height
		}

		private void chkUseVeldevik_CheckedChanged(object sender, EventArgs e)
		{
			// OK stays enabled only while at least one recognition kind is chosen.
			bOK.Enabled = chkUseVeldevik.Checked || chkUseNumbers.Checked;
		}

		private void chkUseNumbers_CheckedChanged(object sender, EventArgs e)
		{
			// Exact matching only applies together with numbers, so unchecking numbers also clears
			// it and a disabled box never carries a tick into the options.
			if (chkUseNumbers.Checked)
			{
				chkUseNonTransExactMatching.Enabled = true;
			}
			else
			{
				chkUseNonTransExactMatching.Checked = false;
				chkUseNonTransExactMatching.Enabled = false;
			}
			bOK.Enabled = chkUseVeldevik.Checked || chkUseNumbers.Checked;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (DesignHelper.IsDesigning())
				return;

			// init scope control
			int wd = gbScope.DisplayRectangle.Width - (this.scopeSelectionControl.Left - gbScope.DisplayRectangle.Left);
			int hg = gbScope.DisplayRectangle.Height - (this.scopeSelectionControl.Top - gbScope.DisplayRectangle.Top);

			this.scopeSelectionControl.Size = new System.Drawing.Size(wd, hg);

			// init the GUI from the Options
			this.initGUIFromOptions();
		}

		/// <summary>
		/// The scope selection for the Populate Number Only.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RentaZo.Project.Scope Scope
		{
			get { return this.scopeSelectionControl.Scope; }

			set { this.scopeSelectionControl.Scope = value; }
		}

		/// <summary>
		/// The options selection for the Populate Number Only.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PopulateNumberOnlyParams Options
		{
			get
			{
				// Reading the property first pulls the current control state, so callers need no
				// separate save step; in settings mode those values go to automatedActionSettings,
				// not to options.
				setOptionsFromGUI();
				return this.options;
			}

			set
			{
				// Refreshes the controls at once; OnLoad repeats this from whatever options holds
				// then.
				this.options = value;
				initGUIFromOptions();
			}
		}

		private void initGUIFromOptions()
		{
			this.chkMultipleNumbers.Checked = this.options.SegmentsWithMultipleNumbers;
			this.chkNonAlfaExtras.Checked = this.options.SegmentsWithNonAlfaExtra;
			this.cbRowsWithTarget.Checked = this.options.UnconfirmedRowsWithText;
			this.chkLockSegments.Checked = this.options.LockRows;
			// NewStatus 3000 checks Confirmed and 4000 checks the fragment radio; any other value
			// leaves both unchecked.
			this.rbConfirmed.Checked = (this.options.NewStatus == 3000);
			this.rbFragmentAssembled.Checked = (this.options.NewStatus == 4000);
			// Once handlers are attached, changing these Checked values raises CheckedChanged,
			// which updates bOK.Enabled.
			this.chkUseVeldevik.Checked = this.options.UseVeldevik;
			this.chkUseNumbers.Checked = this.options.UseNumbers;
			// Same rule as chkUseNumbers_CheckedChanged: the stored exact-matching flag is shown
			// only when numbers are on.
			if (chkUseNumbers.Checked)
			{
				chkUseNonTransExactMatching.Checked = this.options.UseNonTransExactMatching;
				chkUseNonTransExactMatching.Enabled = true;
			}
			else
			{
				chkUseNonTransExactMatching.Checked = false;
				chkUseNonTransExactMatching.Enabled = false;
			}
		}

		private void setOptionsFromGUI()
		{
			// Both branches read the same controls and differ only in which object receives the
			// values.
			if (this.automatedActionSettings == null)
			{
				this.options.SegmentsWithMultipleNumbers = this.chkMultipleNumbers.Checked;
				this.options.SegmentsWithNonAlfaExtra = this.chkNonAlfaExtras.Checked;
				this.options.UnconfirmedRowsWithText = this.cbRowsWithTarget.Checked;
				this.options.LockRows = this.chkLockSegments.Checked;
				// If neither radio is checked, NewStatus keeps its previous value.
				if (this.rbConfirmed.Checked)
					this.options.NewStatus = 3000;
				else if (this.rbFragmentAssembled.Checked)
					this.options.NewStatus = 4000;

				this.options.UseNumbers = this.chkUseNumbers.Checked;
				this.options.UseVeldevik = this.chkUseVeldevik.Checked;
				this.options.UseNonTransExactMatching = this.chkUseNonTransExactMatching.Checked;
			}
			else
			{
				this.automatedActionSettings.SegmentsWithMultipleNumbers = this.chkMultipleNumbers.Checked;
				this.automatedActionSettings.SegmentsWithNonAlfaExtra = this.chkNonAlfaExtras.Checked;
				this.automatedActionSettings.UnconfirmedRowsWithText = this.cbRowsWithTarget.Checked;
				this.automatedActionSettings.LockRows = this.chkLockSegments.Checked;
				if (this.rbConfirmed.Checked)
					this.automatedActionSettings.NewStatus = 3000;
				else if (this.rbFragmentAssembled.Checked)
					this.automatedActionSettings.NewStatus = 4000;

				this.automatedActionSettings.UseNumbers = this.chkUseNumbers.Checked;
				this.automatedActionSettings.UseVeldevik = this.chkUseVeldevik.Checked;
				this.automatedActionSettings.UseNonTransExactMatching = this.chkUseNonTransExactMatching.Checked;
			}
		}


		/// <summary>
		/// Runs before the dialog closes through bOK's DialogResult of OK, so the choices are
		/// stored even if Options is never read.
		/// </summary>
		private void bOK_Click(object sender, EventArgs e)
		{
			setOptionsFromGUI();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("Populate-number-only-segments.html");
		}

		private void PopulateNumberOnlyForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is on, so the form sees F1 before the focused control does.
			if (e.KeyData == Keys.F1)
			{
				this.btnHelp_Click(null, null);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbScope = new System.Windows.Forms.GroupBox();
			this.scopeSelectionControl = new ScopeSelectionControl();
			this.btnHelp = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkLockSegments = new System.Windows.Forms.CheckBox();
			this.rbFragmentAssembled = new System.Windows.Forms.RadioButton();
			this.rbConfirmed = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cbRowsWithTarget = new System.Windows.Forms.CheckBox();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.chkNonAlfaExtras = new System.Windows.Forms.CheckBox();
			this.chkMultipleNumbers = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.chkUseVeldevik = new System.Windows.Forms.CheckBox();
			this.chkUseNumbers = new System.Windows.Forms.CheckBox();
			this.chkUseNonTransExactMatching = new System.Windows.Forms.CheckBox();
			this.gbScope.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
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
			this.scopeSelectionControl.IncludeViewsIsAvailable = true;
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
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(380, 434);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 23);
			this.btnHelp.TabIndex = 5;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// bCancel
			// 
			this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(288, 434);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(88, 23);
			this.bCancel.TabIndex = 4;
			this.bCancel.Text = "&Cancel";
			// 
			// bOK
			// 
			this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(196, 434);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(88, 23);
			this.bOK.TabIndex = 3;
			this.bOK.Text = "&OK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.chkLockSegments);
			this.groupBox1.Controls.Add(this.rbFragmentAssembled);
			this.groupBox1.Controls.Add(this.rbConfirmed);
			this.groupBox1.Location = new System.Drawing.Point(8, 328);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(460, 92);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Status of populated segments";
			// 
			// chkLockSegments
			// 
			this.chkLockSegments.Checked = true;
			this.chkLockSegments.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkLockSegments.Location = new System.Drawing.Point(8, 64);
			this.chkLockSegments.Name = "chkLockSegments";
			this.chkLockSegments.Size = new System.Drawing.Size(444, 20);
			this.chkLockSegments.TabIndex = 2;
			this.chkLockSegments.Text = "&Lock rows";
			this.chkLockSegments.UseVisualStyleBackColor = true;
			// 
			// rbFragmentAssembled
			// 
			this.rbFragmentAssembled.Location = new System.Drawing.Point(8, 40);
			this.rbFragmentAssembled.Name = "rbFragmentAssembled";
			this.rbFragmentAssembled.Size = new System.Drawing.Size(444, 20);
			this.rbFragmentAssembled.TabIndex = 1;
			this.rbFragmentAssembled.TabStop = true;
			this.rbFragmentAssembled.Text = "A&ssembled from fragments";
			this.rbFragmentAssembled.UseVisualStyleBackColor = true;
			// 
			// rbConfirmed
			// 
			this.rbConfirmed.Checked = true;
			this.rbConfirmed.Location = new System.Drawing.Point(8, 20);
			this.rbConfirmed.Name = "rbConfirmed";
			this.rbConfirmed.Size = new System.Drawing.Size(444, 20);
			this.rbConfirmed.TabIndex = 0;
			this.rbConfirmed.TabStop = true;
			this.rbConfirmed.Text = "Con&firmed";
			this.rbConfirmed.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.cbRowsWithTarget);
			this.groupBox2.Controls.Add(this.horizontalLine1);
			this.groupBox2.Controls.Add(this.chkNonAlfaExtras);
			this.groupBox2.Controls.Add(this.chkMultipleNumbers);
			this.groupBox2.Location = new System.Drawing.Point(8, 224);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(460, 96);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Self-confidence";
			// 
			// cbRowsWithTarget
			// 
			this.cbRowsWithTarget.Location = new System.Drawing.Point(8, 72);
			this.cbRowsWithTarget.Name = "cbRowsWithTarget";
			this.cbRowsWithTarget.Size = new System.Drawing.Size(444, 20);
			this.cbRowsWithTarget.TabIndex = 3;
			this.cbRowsWithTarget.Text = "Pop&ulate unconfirmed rows with text in target";
			this.cbRowsWithTarget.UseVisualStyleBackColor = true;
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Location = new System.Drawing.Point(8, 66);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(444, 4);
			this.horizontalLine1.TabIndex = 2;
			this.horizontalLine1.TabStop = false;
			// 
			// chkNonAlfaExtras
			// 
			this.chkNonAlfaExtras.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkNonAlfaExtras.Checked = true;
			this.chkNonAlfaExtras.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkNonAlfaExtras.Location = new System.Drawing.Point(8, 44);
			this.chkNonAlfaExtras.Name = "chkNonAlfaExtras";
			this.chkNonAlfaExtras.Size = new System.Drawing.Size(444, 20);
			this.chkNonAlfaExtras.TabIndex = 1;
			this.chkNonAlfaExtras.Text = "&Non-alphabetical characters or tags besides recognized items";
			this.chkNonAlfaExtras.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkNonAlfaExtras.UseVisualStyleBackColor = true;
			// 
			// chkMultipleNumbers
			// 
			this.chkMultipleNumbers.Checked = true;
			this.chkMultipleNumbers.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkMultipleNumbers.Location = new System.Drawing.Point(8, 20);
			this.chkMultipleNumbers.Name = "chkMultipleNumbers";
			this.chkMultipleNumbers.Size = new System.Drawing.Size(444, 20);
			this.chkMultipleNumbers.TabIndex = 0;
			this.chkMultipleNumbers.Text = "Segments with &multiple recognized items";
			this.chkMultipleNumbers.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.chkUseNonTransExactMatching);
			this.groupBox3.Controls.Add(this.chkUseVeldevik);
			this.groupBox3.Controls.Add(this.chkUseNumbers);
			this.groupBox3.Location = new System.Drawing.Point(8, 122);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(460, 94);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Recognize what";
			// 
			// chkUseVeldevik
			// 
			this.chkUseVeldevik.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkUseVeldevik.Location = new System.Drawing.Point(8, 68);
			this.chkUseVeldevik.Name = "chkUseVeldevik";
			this.chkUseVeldevik.Size = new System.Drawing.Size(444, 20);
			this.chkUseVeldevik.TabIndex = 2;
			this.chkUseVeldevik.Text = "&Auto-translatables";
			this.chkUseVeldevik.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkUseVeldevik.UseVisualStyleBackColor = true;
			// 
			// chkUseNumbers
			// 
			this.chkUseNumbers.Checked = true;
			this.chkUseNumbers.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseNumbers.Location = new System.Drawing.Point(8, 20);
			this.chkUseNumbers.Name = "chkUseNumbers";
			this.chkUseNumbers.Size = new System.Drawing.Size(444, 20);
			this.chkUseNumbers.TabIndex = 0;
			this.chkUseNumbers.Text = "Num&bers, non-translatables, e-mails, URLs, other entities";
			this.chkUseNumbers.UseVisualStyleBackColor = true;
			// 
			// chkUseNonTransExactMatching
			// 
			this.chkUseNonTransExactMatching.Checked = true;
			this.chkUseNonTransExactMatching.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseNonTransExactMatching.Location = new System.Drawing.Point(28, 44);
			this.chkUseNonTransExactMatching.Name = "chkUseNonTransExactMatch";
			this.chkUseNonTransExactMatching.Size = new System.Drawing.Size(424, 20);
			this.chkUseNonTransExactMatching.TabIndex = 1;
			this.chkUseNonTransExactMatching.Text = "Use &exact matching for non-translatables";
			this.chkUseNonTransExactMatching.UseVisualStyleBackColor = true;
			// 
			// PopulateNumberOnlyForm
			// 
			this.AcceptButton = this.bOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(476, 463);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.gbScope);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PopulateNumberOnlyForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Populate number-only segments";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PopulateNumberOnlyForm_KeyDown);
			this.gbScope.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
