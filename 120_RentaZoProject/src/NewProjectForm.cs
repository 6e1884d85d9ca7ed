/*
 * Builds the new-project wizard on top of NewProjectFormBase with four tab pages: project data,
 * translation documents, translation memories and termbases. The constructor rebuilds the page
 * order, localises the texts and binds the project to the document settings control. When the
 * activation check matches, it removes the memory and termbase pages and ties the Finish button to
 * the document count. Moving forward to page 1 creates the project's storage database and copies
 * project metadata into the termbase settings. UpdateHeaderText, onHelp and the AcceptButton logic
 * all map page indexes to behaviour, so they depend on the page order set in the constructor.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.DocConverterFramework;
using RentaZo.Framework;
using RentaZo.Security;
using RentaZo.TranslationEnvironment;
using RentaZo.Project;
using RentaZo.Translation;
using RentaZo.Termbase;
using RentaZo.Translation2SQL;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory;
using GenuineChannels.Context;

namespace RentaZo.Project.Legacy
{
	public class NewProjectForm : RentaZo.Project.NewProjectFormBase
	{
		private System.Windows.Forms.TabPage tpAddTranslationDocument;
        private System.Windows.Forms.TabPage tpTermbases;

		/// <summary>
		/// Termbase page content; the constructor and updateTBData fill its global settings from
		/// the project.
		/// </summary>
		private RentaZo.Termbase.TBProjectSettingsControl tbProjectSettingsControl;
		private TranslationProjectSettingsControl translationProjectSettingsControl1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            this.components = new System.ComponentModel.Container();
            this.tpAddTranslationDocument = new System.Windows.Forms.TabPage();
            this.translationProjectSettingsControl1 = new RentaZo.Project.TranslationProjectSettingsControl();
            this.tpTermbases = new System.Windows.Forms.TabPage();
            this.tbProjectSettingsControl = new RentaZo.Termbase.TBProjectSettingsControl();
            this.tabControl.SuspendLayout();
            this.tpProjectData.SuspendLayout();
            this.tpAddTranslationMemory.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tpAddTranslationDocument.SuspendLayout();
            this.tpTermbases.SuspendLayout();
            this.SuspendLayout();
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
            // tpAddTranslationDocument
            // 
            this.tpAddTranslationDocument.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(153)))));
            this.tpAddTranslationDocument.Controls.Add(this.translationProjectSettingsControl1);
            this.tpAddTranslationDocument.Location = new System.Drawing.Point(4, 5);
            this.tpAddTranslationDocument.Name = "tpAddTranslationDocument";
            this.tpAddTranslationDocument.Size = new System.Drawing.Size(596, 287);
            this.tpAddTranslationDocument.TabIndex = 1;
            // 
            // translationProjectSettingsControl1
            // 
            this.translationProjectSettingsControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.translationProjectSettingsControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(153)))));
            this.translationProjectSettingsControl1.FullFunctionality = false;
            this.translationProjectSettingsControl1.Location = new System.Drawing.Point(0, 0);
            this.translationProjectSettingsControl1.Name = "translationProjectSettingsControl1";
            this.translationProjectSettingsControl1.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.translationProjectSettingsControl1.Size = new System.Drawing.Size(593, 287);
            this.translationProjectSettingsControl1.TabIndex = 0;
            // 
            // tpTermbases
            // 
            this.tpTermbases.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(153)))));
            this.tpTermbases.Controls.Add(this.tbProjectSettingsControl);
            this.tpTermbases.Location = new System.Drawing.Point(4, 5);
            this.tpTermbases.Name = "tpTermbases";
            this.tpTermbases.Size = new System.Drawing.Size(596, 287);
            this.tpTermbases.TabIndex = 3;
            // 
            // tbProjectSettingsControl
            // 
            this.tbProjectSettingsControl.AddOnCreate = false;
            this.tbProjectSettingsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbProjectSettingsControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(153)))));
            this.tbProjectSettingsControl.Location = new System.Drawing.Point(0, 0);
            this.tbProjectSettingsControl.Name = "tbProjectSettingsControl";
            this.tbProjectSettingsControl.ReducedView = true;
            this.tbProjectSettingsControl.Size = new System.Drawing.Size(593, 287);
            this.tbProjectSettingsControl.TabIndex = 0;
            // 
            // NewProjectForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(153)))));
            this.ClientSize = new System.Drawing.Size(604, 399);
            this.Name = "NewProjectForm";
            this.tabControl.ResumeLayout(false);
            this.tpProjectData.ResumeLayout(false);
            this.tpProjectData.PerformLayout();
            this.tpAddTranslationMemory.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tpAddTranslationDocument.ResumeLayout(false);
            this.tpTermbases.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		public NewProjectForm(ProjectDocument projectDoc)
			: base(projectDoc)
		{
			InitializeComponent();

            this.SuspendLayout();
            tabControl.SuspendLayout();

            // Removes every page first so the tab control holds exactly the four added next, with
            // no duplicates.
            tabControl.Controls.Clear();
            tabControl.Controls.Add(this.tpProjectData);
            tabControl.Controls.Add(this.tpAddTranslationDocument);
            tabControl.Controls.Add(this.tpAddTranslationMemory);
            tabControl.Controls.Add(this.tpTermbases);

            // Each call puts the page at its position: project data, translation document,
            // translation memory, termbases, the order the page indexes below rest on.
            tabControl.Controls.SetChildIndex(this.tpProjectData, 0);
            tabControl.Controls.SetChildIndex(this.tpAddTranslationDocument, 1);
            tabControl.Controls.SetChildIndex(this.tpTermbases, 3);
            tabControl.Controls.SetChildIndex(this.tpAddTranslationMemory, 2);
            
            tabControl.ResumeLayout();
            this.ResumeLayout();

			// In the designer the constructor stops here, so localisation, the activation lookup
			// and project binding run only at run time.
			if (DesignHelper.IsDesigning())
				return;
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			translationProjectSettingsControl1.FullFunctionality = false;
			// When the activation code matches, the wizard is cut to two pages and Finish starts
			// disabled; only translationDocumentNumberChanged enables it again.
			if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(27) == 202)
			{
				this.Text = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(),
					"Project.NewProjectForm.NewProjectForm.Text");
				this.buttonFinish.Enabled = false;
				demoMode = true;
				translationProjectSettingsControl1.DemoMode = true;
                // With these two pages gone, index 1 is the last page, which is why onNextTabPage
                // makes Finish the default button at index 1 in demoMode.
                this.tabControl.Controls.Remove(this.tpAddTranslationMemory);
                this.tabControl.Controls.Remove(this.tpTermbases);
                translationProjectSettingsControl1.DocumentListChanged += 
					new TranslationProjectSettingsControl.DocumentListChangedDelegate(
					translationDocumentNumberChanged);
			}
			translationProjectSettingsControl1.Document = project;

            //TB STUFF
            this.tbProjectSettingsControl.TBGlobalSettings.SupportedLanguages = Bridarix.Utils.LanguageCodes.Languages;
            tbProjectSettingsControl.ShowDirectEdit = null;
            this.tbProjectSettingsControl.AddOnCreate = true;
            this.tbProjectSettingsControl.ReducedView = true;

            translationProjectSettingsControl1.ReducedView = true;

		}

		private void translationDocumentNumberChanged()
		{
			// Finish is enabled for exactly one document; zero documents, or adding a second one,
			// leaves it disabled.
			if (translationProjectSettingsControl1.DocumentNumber == 1)
				this.buttonFinish.Enabled = true;
			else
				this.buttonFinish.Enabled = false;
		}

		/// <summary>
		/// Indexes 0 to 3 follow the page order set in the constructor; any other index leaves the
		/// header texts unchanged but still repaints the header.
		/// </summary>
		protected override void UpdateHeaderText(int idx)
		{
			if (idx == 0)
			{
				wizardHeader1.PageTitle		= RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(),
					"PageTitles.PI");				
				wizardHeader1.PageMessage1	= RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), 
					"WizardHeader.PI1");
				wizardHeader1.PageMessage2	= RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), 
					"WizardHeader.PI2");
			}
			if (idx == 1)
			{
				wizardHeader1.PageTitle		= RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), 
					"PageTitles.TR2");
				wizardHeader1.PageMessage1	= RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), 
					"WizardHeader.TR1");
				wizardHeader1.PageMessage2	= RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), 
					"WizardHeader.TR2");
			}
			if (idx == 2)
			{
				wizardHeader1.PageTitle		= RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), 
					"PageTitles.TM");
				wizardHeader1.PageMessage1	= RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), 
					"WizardHeader.TM1");
				wizardHeader1.PageMessage2	= RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), 
					"WizardHeader.TM2");
			}
            if (idx == 3)
            {
                wizardHeader1.PageTitle = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(),
                    "PageTitles.TB");
                wizardHeader1.PageMessage1 = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(),
                    "WizardHeader.TB1");
                wizardHeader1.PageMessage2 = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(),
                    "WizardHeader.TB2");

            }
			((Control)wizardHeader1).Update();
		}

		/// <summary>
		/// Executed when switching to the next tab page.
		/// </summary>
		protected override void onNextTabPage()
		{
			// The index checks below read SelectedIndex after the base call has returned.
			base.onNextTabPage();
			if (tabControl.SelectedIndex == 1)
			{
                // The database goes in the document type's working directory beside the project
                // file, e.g. directory C:\Projects and name Alpha give C:\Projects\ joined with
                // that working directory.
                string projectFileName = Path.Combine(ProjectDirectory, ProjectName);
                string dataPath = Path.Combine(Path.GetDirectoryName(projectFileName), RentaZo.ApplicationFramework.DocTypeManager.DocumentTypeMappingTable[typeof(TranslationDocument)].WorkingDirectory);

                // The using block disposes the returned object at once; only the side effect of
                // creating the database is kept.
                using (RentaZo.Translation.Storage.SqlCeStorageService.CreateDatabase(dataPath, this.project.ProjectGuid, null)) { } // the current project database (the older Translation2SQLCeSerialiser.CreateProjectDB)
			}
            
            if (tabControl.SelectedIndex == 1)
			{
				updateTBData();
			}

            // Finish becomes the Enter-key default on the last page: index 3 normally, index 1
            // once demoMode has removed two pages.
            if (!demoMode && tabControl.SelectedIndex == 3)
                AcceptButton = buttonFinish;
            else if (demoMode && tabControl.SelectedIndex == 1)
                AcceptButton = buttonFinish;
		}

        /// <summary>
        /// Copies the project's metadata into the termbase defaults and limits the language filter
        /// to the project's language pair; values are read at call time, so later project edits are
        /// not picked up until it runs again.
        /// </summary>
        private void updateTBData()
        {
            this.tbProjectSettingsControl.TBGlobalSettings.SupportedLanguages = Bridarix.Utils.LanguageCodes.Languages;
            this.tbProjectSettingsControl.TBGlobalSettings.DefDomain = this.project.Domain;
            this.tbProjectSettingsControl.TBGlobalSettings.DefSubject = this.project.Subject;
            this.tbProjectSettingsControl.TBGlobalSettings.DefClientID = this.project.ClientID;
            this.tbProjectSettingsControl.TBGlobalSettings.DefProjectID = this.project.ProjectID;
            this.tbProjectSettingsControl.TBGlobalSettings.DefAuthor = this.project.CreatedBy;
            this.tbProjectSettingsControl.TBGlobalSettings.FilterLanguagePair = this.project.LanguagePair;
        }

		protected override void onHelp()
		{
			 string fileName = AppDefines.HelpFileName;
       
			// Topics follow the page indexes; in the reduced wizard only cases 0 and 1 can be
			// reached, and any other index shows no help.
			switch (tabControl.SelectedIndex)
			{
				case 0:
					RentaZo.Controls.HelpHelper.ShowHelp(fileName, "en_9999_NewProjectWizard.html");
					break;
   
				case 1:
					RentaZo.Controls.HelpHelper.ShowHelp(fileName, "en_0030_translationdocuments.html");
					break;

				case 2:
					RentaZo.Controls.HelpHelper.ShowHelp(fileName, "en_0040_translationmemories.html");
					break;

                case 3:
                    RentaZo.Controls.HelpHelper.ShowHelp(fileName, "en_0050_termbases.html");
                    break;
            }
		}

	}
}
