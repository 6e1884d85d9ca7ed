/*
 * Extends the standard open-file dialog with an embedded language-and-keyword panel for picking
 * reference documents. The constructor builds the panel, shows target-language controls according
 * to the import mode and starts with OK disabled. Each file-name change recomputes whether the
 * selection holds a bilingual file type, and that flag with the mode decides whether a source
 * language alone or both languages are required; language changes rerun the same check. When the
 * dialog is closing, the same rule cancels closing if a required language is missing, and callers
 * then read names, languages and keywords through the properties.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using RentaZo.DocConverterFramework;
using RentaZo.ReferenceDocuments.Common;
using System.Drawing;
using Language = RentaZo.Languages.Language;

namespace RentaZo.ReferenceDocuments.GUI
{
	[RentaZoLocalized]
	public class OpenFileDialogRefDocExtender : FileDialogControlBase
	{
		System.ComponentModel.IContainer components = null;
		LangAndKeywordOptionsControl langAndKeywordOptionsControl;

		private RefDocImportModeEnum importMode;
		/// <summary>
		/// True when the latest file-name change counted at least one bilingual file type; it then
		/// requires both languages in any mode.
		/// </summary>
		private bool bilingualInSelection;

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

        private void InitializeComponent()
        {
            this.langAndKeywordOptionsControl = new RentaZo.ReferenceDocuments.GUI.LangAndKeywordOptionsControl();
            this.SuspendLayout();
            // 
            // langAndKeywordOptionsControl
            // 
            this.langAndKeywordOptionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.langAndKeywordOptionsControl.Location = new System.Drawing.Point(6, 6);
            this.langAndKeywordOptionsControl.Name = "langAndKeywordOptionsControl";
            this.langAndKeywordOptionsControl.SelectedSourceLanguage = null;
            this.langAndKeywordOptionsControl.SelectedTargetLanguage = null;
            this.langAndKeywordOptionsControl.Size = new System.Drawing.Size(448, 104);
            this.langAndKeywordOptionsControl.TabIndex = 0;
            // 
            // OpenFileDialogRefDocExtender
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.langAndKeywordOptionsControl);
            this.Name = "OpenFileDialogRefDocExtender";
            this.Padding = new System.Windows.Forms.Padding(6, 6, 6, 16);
            this.Size = new System.Drawing.Size(460, 126);
            this.EventClosingDialog += new System.ComponentModel.CancelEventHandler(this.OpenFileDialogRefDocExtender_EventClosingDialog);
            this.ResumeLayout(false);

        }


		#region Constructor(s)

        public OpenFileDialogRefDocExtender(RefDocImportModeEnum importMode, 
            System.Collections.Generic.List<Language> supportedSourceLanguages,
            System.Collections.Generic.List<Language> supportedTargetLanguages)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            this.importMode = importMode;

            if (supportedTargetLanguages == null)
				supportedTargetLanguages = new System.Collections.Generic.List<Language>();
			this.langAndKeywordOptionsControl.InitLanguageControls(supportedSourceLanguages, supportedTargetLanguages);
			// Target-language controls are shown for these three modes and hidden for any other,
			// such as the EducatedGuess mode used by BinaryRefDocImportController.
			this.langAndKeywordOptionsControl.ShowTargetLangControls =
				(this.importMode == RefDocImportModeEnum.DefinitelyBilingual) ||
				(this.importMode == RefDocImportModeEnum.AssumeBilingual) ||
				(this.importMode == RefDocImportModeEnum.AssumeMonolingual);
			this.langAndKeywordOptionsControl.SetLanguageControlsEnabledState(true);
			this.langAndKeywordOptionsControl.SelectedLanguageChanged += new EventHandler(langAndKeywordOptionsControl_SelectedLanguageChanged);
			// OK starts disabled until a file-name or language change lets
			// UpdateOpenButtonEnabledState find the required languages.
			this.FileDlgEnableOkBtn = false;
		}

		public void SelectLanguages(string sourceLangCode, string targetLangCode)
		{
			this.langAndKeywordOptionsControl.SelectedSourceLanguage = new Language(sourceLangCode);
			this.langAndKeywordOptionsControl.SelectedTargetLanguage = new Language(targetLangCode);
		}

		

		#endregion

		private void langAndKeywordOptionsControl_SelectedLanguageChanged(object sender, EventArgs e)
		{
			this.UpdateOpenButtonEnabledState();
		}

		private void UpdateOpenButtonEnabledState()
		{
			// Bilingual mode, or any bilingual file in the selection, needs both source and
			// target; otherwise a source language is enough.
			if (importMode == RefDocImportModeEnum.DefinitelyBilingual || bilingualInSelection)
			{
				if (this.langAndKeywordOptionsControl.SelectedSourceLanguage == null || 
					this.langAndKeywordOptionsControl.SelectedTargetLanguage == null)
				{
					this.FileDlgEnableOkBtn = false;
				}
				else
				{
					this.FileDlgEnableOkBtn = true;
				}
			}
			else if (importMode != RefDocImportModeEnum.DefinitelyBilingual)
			{
				if (this.langAndKeywordOptionsControl.SelectedSourceLanguage == null)
				{
					this.FileDlgEnableOkBtn = false;
				}
				else
				{
					this.FileDlgEnableOkBtn = true;
				}
			}
			else
			{
				this.FileDlgEnableOkBtn = true;
			}
		}

		#region FileDialogControlBase impl

		public override void OnFileNameChanged(IWin32Window sender, string fileName)
		{
			base.OnFileNameChanged (sender, fileName);

			// count bilingual file types in file selection
			int countBilingualInSelection = DocTypeManager.CountBilingualTypes(fileName.Split('\"'), false);
			// With several files the name box holds quoted names, so splitting on quotes yields
			// pieces such as "", "a.mbd", " ", "b.doc", "" before counting.
			bilingualInSelection = countBilingualInSelection > 0;

			if (importMode == RefDocImportModeEnum.DefinitelyBilingual)
			{
				// In bilingual mode the language controls stay usable only while the selection
				// contains a bilingual type.
				this.langAndKeywordOptionsControl.SetLanguageControlsEnabledState(bilingualInSelection);
			}

			// The flag alone can switch the rule between source-only and both languages, so the
			// button state is rechecked here.
			UpdateOpenButtonEnabledState();
		}

		protected override void OnPrepareMSDialog()
		{
			base.OnPrepareMSDialog ();

			this.FileDlgStartLocation = RentaZo.Common.AddonWindowLocation.StartPositionInCenter;
			
			// Starts in the folder that BinaryRefDocImportController stores from the first file of
			// a previous successful selection.
			MSDialog.InitialDirectory = RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath;
            // One particular activation code value limits the dialog to a single file; any other
            // value allows several.
            if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(27) == 202) 
			{
				(this.MSDialog as OpenFileDialog).Multiselect = false;
			}
			else 
			{
				(this.MSDialog as OpenFileDialog).Multiselect = true;
			}

			this.MSDialog.CheckFileExists = true;
			this.MSDialog.CheckPathExists  = true;
			this.MSDialog.RestoreDirectory = true; 
			this.MSDialog.ShowHelp = false;      
			this.MSDialog.DereferenceLinks = true; 

			if (importMode == RefDocImportModeEnum.DefinitelyBilingual)
			{
				// Filter entries alternate a localized label and its semicolon-separated patterns,
				// joined by pipes; the first entry lists every bilingual extension together.
				MSDialog.Filter =
					RentaZoResourceManager.Instance.GetString("Project.AllSupportedBilingualFormats.FilterText") +
					" (*.mbd, *.xlf, *.xlif, *.xliff, *.xlz)|*.mbd;*.xlf;*.xlif;*.xliff;*.xlz|" +
					RentaZoResourceManager.Instance.GetString("Project.RentaZoBilingualDocuments.FilterText") +
					" (*.mbd)|*.mbd|" +
					RentaZoResourceManager.Instance.GetString("Project.BilingualXLIFFDocuments.FilterText") +
					" (*.xlf, *.xlif, *.xliff, *.xlz)|*.xlf;*.xlif;*.xliff;*.xlz";
			}
			else
			{
				int indexOfMulti;
				MSDialog.Filter = DocumentConverterFactory.GetFileFilters(true, false, out indexOfMulti);
				if (importMode == RefDocImportModeEnum.EducatedGuess)
				{
					// FilterIndex counts from 1; with indexOfMulti 3, EducatedGuess preselects
					// entry 4 and other modes entry 3.
					MSDialog.FilterIndex = indexOfMulti+1;
				}
				else
				{
					MSDialog.FilterIndex = indexOfMulti;
				}
			}
		}

		#endregion

		#region Properties

		public string[] FileNames
		{
			get
			{
				// Meant to be read after the dialog returns OK.
				return this.MSDialog.FileNames;
			}
		}

		public Language SourceLanguage
		{
			get
			{
				return this.langAndKeywordOptionsControl.SelectedSourceLanguage;
			}
		}

		public Language TargetLanguage
		{
			get
			{
				return this.langAndKeywordOptionsControl.SelectedTargetLanguage;
			}
		}

		public System.Collections.Generic.List<string> KeyWords
		{
			get
			{
				return this.langAndKeywordOptionsControl.KeyWords;
			}
		}

		#endregion

		/// <summary>
		/// Check whether the selected language combination is right when the Open button 
		/// is clicked
		/// </summary>
		private void OpenFileDialogRefDocExtender_EventClosingDialog(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Repeats the button rule at close, so pressing Enter or double-clicking a file cannot
			// finish without the required languages.
			if (importMode == RefDocImportModeEnum.DefinitelyBilingual || bilingualInSelection)
			{
				if ((this.langAndKeywordOptionsControl.SelectedSourceLanguage == null || this.langAndKeywordOptionsControl.SelectedTargetLanguage == null))
				{
					e.Cancel = true;
				}
			}
			else if (importMode != RefDocImportModeEnum.DefinitelyBilingual)
			{
				if (this.langAndKeywordOptionsControl.SelectedSourceLanguage == null)
				{
					e.Cancel = true;
				}
			}
		}
	}
}
