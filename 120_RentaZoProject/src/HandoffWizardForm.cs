/*
 * Steps a user through creating a handoff package on three pages held in one panel: general
 * settings, options, and an overview of the package. Initialize must be called with a project
 * whose handoff checks are current before the form is shown, because the Next handler uses the
 * stored project document. Leaving the first page builds and evaluates a HandoffCreateJob. The
 * options page appears only when the project has no stored general configuration for the chosen
 * role; otherwise it is skipped and the stored configuration is used. The job is then finalized
 * into the summary shown on the last page, and Finish closes with DialogResult.OK so the caller
 * can read the job and the affected document GUIDs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.Wizard;
using RentaZo.Project.Logic;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Common;

namespace RentaZo.Project
{
	/// <summary>
	/// The create project handoff wizard.
	/// Major variables:
	///		pageNum - the number of the current wizard page, from 0 to pages.Length - 1.
	///		optionsPageShown - if set, the user has to specify options as well.
	/// </summary>
	public class HandoffWizardForm : Form
	{
		int pageNum;
		bool optionsPageShown = false;
		/// <summary>
		/// The order of this array fixes what pageNum means: 0 is general, 1 is options and 2 is
		/// overview, and the navigation handlers and currentPageIsOK test these indices directly.
		/// </summary>
		Control[] pages;
		HoGeneralControl pGeneral;
		HoOptionsControl pOptions;
		HoOverview pOverview;
		ProjectDocument projectDoc;

		/// <summary>
		/// Created anew each time Next is pressed on the first page, so going back and forward
		/// again replaces the earlier evaluation.
		/// </summary>
		HandoffCreateJob handoffCreateJob = null;
		/// <summary>
		/// Set when the job is finalized on passing the options step; Finish and
		/// GetAffectedDocumentGuids read it, so they need that step to have run.
		/// </summary>
		HandoffPackageSummary handoffPackageSummary = null;
		#region form object declaration
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnCancel;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine;
		private RentaZo.Controls.CommonControls.RentaZoWizardHeader wizardHeader;
		private System.Windows.Forms.Panel pnlPage;
		private Button btnHelp;
		#endregion

		public HandoffWizardForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			this.pGeneral = new HoGeneralControl();
			// Both input pages report edits through the same handler, so the Next button follows
			// their ConfigurationOK as the user types.
			this.pGeneral.OptionsChanged += new EventHandler(pGeneral_OptionsChanged);

			this.pOptions = new HoOptionsControl();
			this.pOptions.OptionsChanged += new EventHandler(pGeneral_OptionsChanged);

			this.pOverview = new HoOverview();

			this.pages = new Control[3] { this.pGeneral, this.pOptions, this.pOverview };

			foreach (Control c in pages)
			{
				// All pages stay in pnlPage at once and navigation only changes visibility, so
				// each page keeps its entered values when the user moves back and forth.
				this.pnlPage.Controls.Add(c);
				c.Dock = DockStyle.Fill;
				c.Visible = false;
			}
		}

		#region Form settings etc
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Each showing of the form starts on the general page.
			this.pageNum = 0;
			this.displayPage();
		}

		/// <summary>
		/// Displays the current page (pageNum)
		/// </summary>
		private void displayPage()
		{
			for (int i = 0; i < this.pages.Length; i++)
				this.pages[i].Visible = false;

			this.pages[this.pageNum].Visible = true;

			this.setButtonStates();

			// The header text is chosen by the page's type rather than by its index, so reordering
			// the pages array keeps the right titles.
			if (this.pages[this.pageNum] is HoGeneralControl)
			{
				this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("HandoffWizardForm.Step1.PageTitle");
				this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("HandoffWizardForm.Step1.PageMessage1");
				this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("HandoffWizardForm.Step1.PageMessage2");
			}
			else if (this.pages[this.pageNum] is HoOptionsControl)
			{
				this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("HandoffWizardForm.Step2.PageTitle");
				this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("HandoffWizardForm.Step2.PageMessage1");
				this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("HandoffWizardForm.Step2.PageMessage2");
			}
			else if (this.pages[this.pageNum] is HoOverview)
			{
				this.wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("HandoffWizardForm.Step3.PageTitle");
				this.wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("HandoffWizardForm.Step3.PageMessage1");
				this.wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("HandoffWizardForm.Step3.PageMessage2");
			}
		}
		#endregion

		#region button event handling
		/// <summary>
		/// Sets the state of "next" and "previous" buttons for wizard navigation.
		/// </summary>
		private void setButtonStates()
		{
			this.btnBack.Enabled = this.pageNum > 0;
			// Within the valid range pageNum is always below pages.Length, so Next depends only on
			// the current page's validity; on the last page it acts as Finish.
			this.btnNext.Enabled = this.pageNum < this.pages.Length && this.currentPageIsOK();
		}
		
		private void btnBack_Click(object sender, EventArgs e)
		{
			// Mirrors the test in btnNext_Click: a stored general configuration for the role means
			// the options page was skipped on the way forward.
			if (this.pageNum == 2 && this.projectDoc.HandoffInfo.GetGeneralHandoffConfigForRole(HandoffConfiguration.Role) != null)
			{
				//
				// No options page for us, go back to the first page instead
				//
				this.pageNum = 0;
			}
			else
			{
				this.pageNum--;
			}
			
			this.displayPage();
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			if (pageNum == 0)
			{
				//
				// Verify this handoff by creating a create job and evaluating it
				//
				handoffCreateJob = new HandoffCreateJob(projectDoc);
				handoffCreateJob.Evaluate(this.HandoffConfiguration);

				// On conflicts the user stays on the first page and the job is evaluated but never
				// finalized.
				if (handoffCreateJob.HasNoConflicts())
				{
					// Fill out the options page with the defaults we have
					if (projectDoc.HandoffInfo.GetGeneralHandoffConfigForRole(HandoffConfiguration.Role) == null)
					{
						optionsPageShown = true;

						// Example: role Reviewer1 with a project named Alpha gives the base
						// package name "R1 Alpha"; a role outside the three cases throws.
						string roleAbbrev = "";
						switch (this.HandoffConfiguration.Role)
						{
							case HandoffRoles.Translator: roleAbbrev = "T"; break;
							case HandoffRoles.Reviewer1: roleAbbrev = "R1"; break;
							case HandoffRoles.Reviewer2: roleAbbrev = "R2"; break;
							default: throw new ApplicationException();
						}
						this.pOptions.SetBasePackageName(String.Format("{0} {1}", roleAbbrev, this.projectDoc.Name));
					}
					else
					{
						// Skip options page
						optionsPageShown = false;
						// Moving to 1 here lets the page 1 block below run in the same click,
						// finalizing with the stored configuration, and the increment at the end
						// then lands on the overview page 2.
						pageNum++;
					}
				}
				else
				{
					MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("Project.Handoff.CreateWizard.Conflict"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
			}

			// Reached by Next on the options page or by the skip above; either way the summary is
			// built before the overview is displayed.
			if (this.pageNum == 1)
			{
				HandoffConfiguration handoffConfig;
				if (optionsPageShown)
				{
					handoffConfig = this.pOptions.GeneralHandoffConfiguration;
				}
				else
				{
					handoffConfig = this.projectDoc.HandoffInfo.GetGeneralHandoffConfigForRole(HandoffConfiguration.Role);
				}

				handoffCreateJob.FinalizeWithConfig(handoffConfig);
				handoffPackageSummary = handoffCreateJob.GetSummary();
				this.pOverview.Display(handoffPackageSummary);
			}
			else if (this.pageNum == this.pages.Length - 1) // Finish button pressed
			{
				// Finish is refused while the package would contain no documents.
				if (handoffPackageSummary.AffectedDocuments.Count == 0)
				{
					MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("Project.Handoff.CreateWizard.NoAffectedDocuments"));
					return;
				}
				// If any document was handed off in a lower role but not yet delivered, finishing
				// needs an explicit Yes; any other answer keeps the wizard open.
				if (handoffPackageSummary.AffectedDocuments.Exists(doc => doc.LowerRoleHandedoffNotDelivered) && MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("Project.Handoff.CreateWizard.DocumenNotDeliveredInOtherRole")
																				, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{
					return;
				}

				DialogResult = DialogResult.OK;
				this.Close();
				return;
			}

			// Shared advance for the first page when options are shown and for the options page.
			this.pageNum++;
			this.displayPage();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void pGeneral_OptionsChanged(object sender, EventArgs e)
		{
			this.setButtonStates();
		}

		/// <summary>
		/// Tests if the settings on the current page are valid.
		/// </summary>
		/// <returns></returns>
		private bool currentPageIsOK()
		{
			if (this.pageNum == 0)
			{
				return this.pGeneral.ConfigurationOK;
			}
			else if (this.pageNum == 1)
			{
				return this.pOptions.ConfigurationOK;
			}
			else // page 2 and default: OK
			{
				return true;
			}
		}
		#endregion

		#region public functions
		/// <summary>
		/// Initializes the wizard for the given project.
		/// </summary>
		/// <param name="projectDoc">A project document object to base handoff settings on.</param>
		public void Initialize(ProjectDocument projectDoc)
		{
			if (projectDoc == null)
			{
				throw new ArgumentNullException();
			}

			// Sanity check, check is done by commands.
			if (!projectDoc.HandoffInfo.IsAnyHandoffCheckPerformed || projectDoc.HandoffInfo.LastHandoffCheckOutOfDate)
			{
				throw new InvalidOperationException("The project handoff state cannot be verified because either no checks have been performed or the last checks is out of date. Must perform handoff checks before a handoff can be created.");
			}

			this.projectDoc = projectDoc;

			// The general page works on the project's current target language, and the options
			// page gets the handoff packages directory derived from the project directory.
			this.pGeneral.Initialize(projectDoc, projectDoc.CurrentTargetLang);

			this.pOptions.Initialize(HandoffController.GetHandoffPackagesDirectoryForProject(projectDoc.ProjectDirectory));
		}
		#endregion

		#region properties
		public HandoffPackageConfiguration HandoffConfiguration
		{
			// Read live from the general page, so it reflects the current selection rather than a
			// snapshot.
			get { return this.pGeneral.HandoffPackageConfiguration; }
		}

		public HandoffCreateJob HandoffCreateJob
		{
			// Null until Next has been pressed on the first page.
			get { return handoffCreateJob; }
		}

		public List<Guid> GetAffectedDocumentGuids()
		{
			// Requires handoffPackageSummary, which exists only after the options step was passed;
			// GUIDs come back in the summary's document order.
			List<Guid> affectedDocGuids = new List<Guid>();
			foreach (HandoffPackageSummary.DocumentInHandoffSummary affectedDoc in handoffPackageSummary.AffectedDocuments)
			{
				affectedDocGuids.Add(affectedDoc.DocumentGuid);
			}
			return affectedDocGuids;
		}
		#endregion

		#region HelpButton
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// KeyPreview is enabled in InitializeComponent, so F1 reaches the form even while a
			// child control has focus.
			if (e.KeyData == Keys.F1)
			{
				btnHelp_Click(null, null);
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("rentaZo-handoff-wizard.html");
		}
		#endregion

		#region VS Generated

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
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
			this.btnBack = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.horizontalLine = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.wizardHeader = new RentaZo.Controls.CommonControls.RentaZoWizardHeader();
			this.pnlPage = new System.Windows.Forms.Panel();
			this.btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnBack
			// 
			this.btnBack.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnBack.Location = new System.Drawing.Point(264, 372);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(82, 23);
			this.btnBack.TabIndex = 1;
			this.btnBack.Text = "< &Back";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnNext
			// 
			this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnNext.Location = new System.Drawing.Point(352, 372);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(82, 23);
			this.btnNext.TabIndex = 2;
			this.btnNext.Text = "&Next >";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(440, 372);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(82, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// horizontalLine
			// 
			this.horizontalLine.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.horizontalLine.Location = new System.Drawing.Point(0, 364);
			this.horizontalLine.Name = "horizontalLine";
			this.horizontalLine.Size = new System.Drawing.Size(620, 8);
			this.horizontalLine.TabIndex = 19;
			// 
			// wizardHeader
			// 
			this.wizardHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(254)))), ((int)(((byte)(240)))));
			this.wizardHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.wizardHeader.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.wizardHeader.Location = new System.Drawing.Point(0, 0);
			this.wizardHeader.Name = "wizardHeader";
			this.wizardHeader.Size = new System.Drawing.Size(621, 60);
			this.wizardHeader.TabIndex = 17;
			// 
			// pnlPage
			// 
			this.pnlPage.Anchor = ((System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
			this.pnlPage.Location = new System.Drawing.Point(0, 60);
			this.pnlPage.Name = "pnlPage";
			this.pnlPage.Size = new System.Drawing.Size(620, 300);
			this.pnlPage.TabIndex = 0;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnHelp.Location = new System.Drawing.Point(528, 372);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(82, 23);
			this.btnHelp.TabIndex = 4;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// HandoffWizardForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(621, 406);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.pnlPage);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.horizontalLine);
			this.Controls.Add(this.wizardHeader);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(629, 433);
			this.Name = "HandoffWizardForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "rentaZo handoff wizard";
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
