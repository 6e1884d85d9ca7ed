/*
 * A three-page wizard form, built on the new-project wizard base, imports a Star Transit PXF
 * package into a project. The constructor looks up the Transit converter by filter name, orders
 * the tabs as project data, converter settings, then translation memory, and hosts the converter's
 * settings control on the middle page. Before the wizard moves on from the settings page, the
 * controller imports the files with the converter configuration. On the memory page it can also
 * import reference material into the memory picked in a combo box, and that combo is rebuilt
 * whenever the project memory list changes. Finish is enabled only on the memory page, and
 * cancelling replaces the project memory list with an empty collection.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project
{
	public class TransitPackageImportForm : NewProjectFormBase
	{
		private System.Windows.Forms.TabPage tpTranslationDocuments;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ComboBox cbImportRefExtractTMSelect;

		/// <summary>
		/// Controller passed to the constructor; it does both imports and reports whether the
		/// package holds reference files.
		/// </summary>
		private TransitPackageImportController	impCrtl;
		/// <summary>
		/// Its Configuration is edited in place by the settings control and is passed unchanged to
		/// both import calls.
		/// </summary>
		private IDocumentConverter transitDocConverter;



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
			this.tpTranslationDocuments = new System.Windows.Forms.TabPage();
			this.label6 = new System.Windows.Forms.Label();
			this.cbImportRefExtractTMSelect = new System.Windows.Forms.ComboBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.tabControl.SuspendLayout();
			this.tpProjectData.SuspendLayout();
			this.tpAddTranslationMemory.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tpTranslationDocuments);
			this.tabControl.Controls.SetChildIndex(this.tpAddTranslationMemory, 0);
			this.tabControl.Controls.SetChildIndex(this.tpTranslationDocuments, 0);
			this.tabControl.Controls.SetChildIndex(this.tpProjectData, 0);
			// 
			// tpAddTranslationMemory
			// 
			this.tpAddTranslationMemory.Controls.Add(this.panel2);
			this.tpAddTranslationMemory.Size = new System.Drawing.Size(573, 295);
			this.tpAddTranslationMemory.Controls.SetChildIndex(this.panel2, 0);
			this.tpAddTranslationMemory.Controls.SetChildIndex(this.tmProjectSettingsControl, 0);
			// 
			// tmProjectSettingsControl
			// 
			this.tmProjectSettingsControl.Size = new System.Drawing.Size(573, 269);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(432, 0);
			// 
			// buttonNext
			// 
			this.buttonNext.Location = new System.Drawing.Point(260, 0);
			// 
			// buttonFinish
			// 
			this.buttonFinish.Location = new System.Drawing.Point(346, 0);
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(518, 0);
			// 
			// tpTranslationDocuments
			// 
			this.tpTranslationDocuments.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(204)), ((System.Byte)(204)), ((System.Byte)(153)));
			this.tpTranslationDocuments.Location = new System.Drawing.Point(4, 5);
			this.tpTranslationDocuments.Name = "tpTranslationDocuments";
			this.tpTranslationDocuments.Size = new System.Drawing.Size(596, 287);
			this.tpTranslationDocuments.TabIndex = 3;
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label6.Location = new System.Drawing.Point(3, 4);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(349, 32);
			this.label6.TabIndex = 79;
			this.label6.Text = "Import reference material into this translation &memory";
			// 
			// cbImportRefExtractTMSelect
			// 
			this.cbImportRefExtractTMSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportRefExtractTMSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbImportRefExtractTMSelect.FormattingEnabled = true;
			this.cbImportRefExtractTMSelect.Location = new System.Drawing.Point(352, 1);
			this.cbImportRefExtractTMSelect.Name = "cbImportRefExtractTMSelect";
			this.cbImportRefExtractTMSelect.Size = new System.Drawing.Size(217, 21);
			this.cbImportRefExtractTMSelect.TabIndex = 81;
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel2.Controls.Add(this.label6);
			this.panel2.Controls.Add(this.cbImportRefExtractTMSelect);
			this.panel2.Location = new System.Drawing.Point(0, 269);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(577, 27);
			this.panel2.TabIndex = 82;
			// 
			// TransitPackageImportForm
			// 
			this.ClientSize = new System.Drawing.Size(604, 399);
			this.Name = "TransitPackageImportForm";
			this.Text = "Import Transit PXF package";
			this.tabControl.ResumeLayout(false);
			this.tpProjectData.ResumeLayout(false);
			this.tpProjectData.PerformLayout();
			this.tpAddTranslationMemory.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public TransitPackageImportForm(TransitPackageImportController ctrl) : base(ctrl.ProjectDocument)
		{
			InitializeComponent();

			// At design time, construction stops here, so the designer never needs the converter
			// or the controller data.
			if(DesignHelper.IsDesigning())
				return;

			transitDocConverter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.StarTransit.TransitConverter");
			// A missing filter aborts construction, because the settings page and both imports
			// depend on this converter.
			if (transitDocConverter == null)
			{
				throw new ApplicationException("Cannot find Star Transit filter.");
			}

			this.SuspendLayout();
			tabControl.SuspendLayout();

			tabControl.Controls.Clear();	// We need to restructure the tabPages
			tabControl.Controls.Add(tpProjectData);							// 0
			tabControl.Controls.Add(this.tpTranslationDocuments);			// 1

			// The converter's own settings control fills the page and stretches with it; its
			// configuration is read back when files are imported.
			// The Star Transit settings control of the UI part edits the converter's (default)
			// configuration in place.
			transitDocConverter.Configuration = transitDocConverter.GetDefaultConfiguration();
			UserControl configUserControl = RentaZo.DocConverterFramework.Sdk.UI.DocumentConverterControlFactory.GetStarTransitUserControlForConfiguration(transitDocConverter.Configuration);
			tpTranslationDocuments.Controls.Add(configUserControl);
			configUserControl.Location = new Point(0, 0);
			configUserControl.Size = this.tpTranslationDocuments.Size;
			configUserControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;

			tabControl.Controls.Add(tpAddTranslationMemory);				// 2

			// Each call puts the page at its position: project data, converter, memory, the order
			// the page indexes below rest on.
			tabControl.Controls.SetChildIndex(tpProjectData, 0);
			tabControl.Controls.SetChildIndex(tpTranslationDocuments, 1);
			tabControl.Controls.SetChildIndex(tpAddTranslationMemory, 2);

			tabControl.ResumeLayout();
			this.ResumeLayout();

			Common.Localizer.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.buttonFinish.Enabled = false;

			// Index 0 is always the "None" entry, and onBeforeNextTab reads index 0 as "import no
			// reference material".
			this.cbImportRefExtractTMSelect.Items.Add(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Transit.PXFImport.WizardImportIntoTM.None"));
			this.cbImportRefExtractTMSelect.SelectedIndex = 0;

			// The project fields come from the document handed to the base constructor, and the
			// project base directory comes from the controller.
			textProjectName.Text = project.Name;
			this.projectBaseDirectory = ctrl.ProjectBaseDirectory;
			textProjectDirectory.Text = project.ProjectDirectory;
			textClientID.Text = project.ClientID;
			textProjectDescription.Text = project.Description;

			languageControlSource.SelectedLanguage = project.LanguagePair.Source;
			languageControlTarget.SelectedLanguage = project.LanguagePair.Target;
			// A language picker stays editable only when the package left that language unset
			// (null).
			languageControlSource.Enabled = (languageControlSource.SelectedLanguage == null);
			languageControlTarget.Enabled = (languageControlTarget.SelectedLanguage == null);

			// onNextTabPage and onBeforeNextTab both read this field.
			impCrtl = ctrl;
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			// Set again after base.OnLoad, so Finish stays disabled until the memory page is
			// reached.
			buttonFinish.Enabled = false;
		}
		
		#region Overridables

		/// <summary>
		/// Maps the page index to header texts: 0 is project info, 1 is the Transit settings, 2 is
		/// memory; any other index keeps the previous texts but still refreshes the header.
		/// </summary>
		protected override void UpdateHeaderText(int idx)
		{
			if(idx == 0)			// Project Info
			{
				wizardHeader1.PageTitle = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "PageTitles.PI");
				wizardHeader1.PageMessage1 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "WizardHeader.PI1");
				wizardHeader1.PageMessage2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "WizardHeader.PI2");
			}

			if (idx == 1)
			{
				this.wizardHeader1.PageTitle = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TransitPXFImportWizard.P2.Title");
				this.wizardHeader1.PageMessage1 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TransitPXFImportWizard.P2.L1");
				this.wizardHeader1.PageMessage2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TransitPXFImportWizard.P2.L2");
			}
			
			if(idx == 2)			// TM
			{
				wizardHeader1.PageTitle = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "PageTitles.TM");
				wizardHeader1.PageMessage1 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "WizardHeader.TM1");
				wizardHeader1.PageMessage2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "WizardHeader.TM2");
			}

			this.wizardHeader1.Update();
		}

		protected override void onNextTabPage()
		{
			base.onNextTabPage();
			// Finish is enabled, and becomes the Enter-key default, only at index 2.
			this.buttonFinish.Enabled = (tabControl.SelectedIndex == 2);
			if(tabControl.SelectedIndex == 2)
			{
				this.AcceptButton = this.buttonFinish;
			}

			if (tabControl.SelectedIndex == 2)
			{
				// The choice is offered only when the controller reports reference files.
				cbImportRefExtractTMSelect.Enabled = impCrtl.HasReferenceFiles;
				// The combo's list of memory names is filled only by this handler, so until the
				// event fires it holds just "None".
				ProjectTMManager.Instance.ProjectInfoListChanged += new EventHandler(TMProjectList_ProjectInfoListChanged);
			}
		}
		
		/// <summary>
		/// Returns the result of the page's own step: the import result for page 1, the reference
		/// import or the user's answer for page 2, and true otherwise.
		/// </summary>
		protected override bool onBeforeNextTab()
		{
			if(tabControl.SelectedIndex == 1)
			{
				return impCrtl.ImportFiles(this, this.transitDocConverter.Configuration);
			}
			else if(tabControl.SelectedIndex == 2)
			{
				// An index above 0 means the user picked a memory name.
				if(cbImportRefExtractTMSelect.SelectedIndex > 0)
				{
					TMProjectInfo mrt = null;
					// Matches by display name; if names repeat, the last match wins.
					foreach (TMProjectInfo info in ProjectTMManager.Instance.GetProjectInfos())
					{
						if ((this.cbImportRefExtractTMSelect.SelectedItem as string) == info.GlobalInfo.Name)
						{
							mrt = info;
						}
					}

					// When no memory carries the selected name, nothing is imported and the method
					// falls through to true.
					if (mrt != null)
					{
						return impCrtl.ImportReferenceMaterial(this, this.transitDocConverter.Configuration, mrt);
					}
				}
				else if (impCrtl.HasReferenceFiles)
				{
					// Reference files exist but no memory was chosen, so the user is asked; No
					// returns false, Yes continues without importing them.
					return MessageBox.Show(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Transit.PXFImport.NoTMSpecifiedForRefImport"), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
				}
			}

			return true;
		}

		/// <summary>
		/// Rebuilds the combo with "None" first and then each memory name, preselecting the primary
		/// memory; if several are primary, the last one listed wins.
		/// </summary>
		void TMProjectList_ProjectInfoListChanged(object sender, System.EventArgs e)
		{
			cbImportRefExtractTMSelect.Items.Clear();
			cbImportRefExtractTMSelect.Items.Add(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Transit.PXFImport.WizardImportIntoTM.None"));

			foreach (TMProjectInfo info in ProjectTMManager.Instance.GetProjectInfos())
			{
				cbImportRefExtractTMSelect.Items.Add(info.GlobalInfo.Name);
				if (info.IsPrimary)
				{
					cbImportRefExtractTMSelect.SelectedItem = info.GlobalInfo.Name;
				}
			}

			// This is necessary in case above. cbImportRefExtractTMSelect is the same and no SelectedItem event
			// will fire, leaving it blank. So we're making sure we have at least one selected.
			if (cbImportRefExtractTMSelect.SelectedItem == null)
			{
				cbImportRefExtractTMSelect.SelectedIndex = 0;
			}
		}

		protected override void ValidateEnteredData()
		{
			base.ValidateEnteredData();
			// The base validation may change Finish, so it is set again to be enabled only on page
			// 2.
			this.buttonFinish.Enabled = (this.tabControl.SelectedIndex == 2);
		}

		protected override void onHelp()
		{
			// Indexes other than 0 to 2 open no help.
			string helpLink = AppDefines.HelpFileName;
			
			switch(tabControl.SelectedIndex)
			{
				case 0:
					RentaZo.Controls.HelpHelper.ShowHelp(helpLink, AppDefines.WizardNewProject1);
					break;
				case 1:
					RentaZo.Controls.HelpHelper.ShowHelp(helpLink, AppDefines.WizardNewProject2);
					break;
				case 2:
					RentaZo.Controls.HelpHelper.ShowHelp(helpLink, AppDefines.WizardNewProject3);
					break;
			}
		}

		/// <summary>
		/// Restores TM Registry if the user cancelled the window.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Removing the handler works with a new delegate instance because delegates compare
			// equal by target and method.
			ProjectTMManager.Instance.ProjectInfoListChanged -= new EventHandler(this.TMProjectList_ProjectInfoListChanged);
			if (this.DialogResult == DialogResult.Cancel)
			{
				// On Cancel, the manager gets a new empty collection; any other dialog result
				// keeps its list.
				ProjectTMManager.Instance.SetProjectInfos(new TranslationMemory.Common.TMProjectInfoCollection());
			}

			base.OnClosing(e);
		}
		#endregion
	}
}
