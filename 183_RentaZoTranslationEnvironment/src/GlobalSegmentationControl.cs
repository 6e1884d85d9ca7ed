using System;
using System.Collections.Specialized;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using Localizer = RentaZo.Common.Localizer;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.SegmentationRules;
using Language = RentaZo.Languages.Language;
using SerializationHelper = Bridarix.Utils.SerializationHelper;

namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// A control for global segmentation rules. This is shown in the option dialog.
	/// Contains a language selector combo. The sentence and regex rule lists are enabled
	/// only after a language is selected.
	/// </summary>
	[RentaZoLocalized]
	public class GlobalSegmentationControl : SegmentationControl
	{
		/// <summary>
		/// Event handler type for test buttons clicked.
		/// </summary>
		public delegate void GlobalSegmentationEventHandler( object sender );

		#region Designer related stuffs

		private RentaZo.Common.LanguageControl languageControl1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;

		#endregion

		/// <summary>
		/// Saves a copy of passed items collection.
		/// </summary>
		private StringCollection languageStrings;

		/// <summary>
		/// Disables both rule lists until a language is chosen, since no SegmentationHandler exists
		/// before then and the lists would have nothing to edit or save.
		/// </summary>
		public GlobalSegmentationControl()
		{
			InitializeComponent();
			// localization helper
			Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// this variable sets whether this control handles
			// source or target settings
			this.Source = true;
			// at first disable list boxes,
			// until a language from languageControl is spotted
			sentenceMatchPatternControl.Disable();
			regexExtensionControl.Disable();
		}

		/// <summary>
		/// base.OnLoad is not called here, so the Load event of this control is never raised; the
		/// tab control is sized to fill the area below the label and then anchored so it resizes
		/// with the page.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			this.regexExtensionControl.InitNastyLayout();
			this.regexExtensionControl.ImportExportEnabled = false;
			this.tabControl1.Width = this.ClientSize.Width;
			this.tabControl1.Top = this.label1.Bottom + 8;

			// Fills the remaining height below the label and leaves a 4 pixel bottom margin; with
			// the designer height 411 and a label bottom of 31, Top is 39 and Height is 368.
			this.tabControl1.Height = this.Height - this.tabControl1.Top - 4;
			this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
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
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.languageControl1 = new RentaZo.Common.LanguageControl();
			this.label1 = new System.Windows.Forms.Label();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Location = new System.Drawing.Point(0, 40);
			this.tabControl1.Size = new System.Drawing.Size(595, 356);
			this.tabControl1.TabIndex = 3;
			// 
			// tabPage1
			// 
			this.tabPage1.Size = new System.Drawing.Size(587, 330);
			// 
			// tabPage2
			// 
			this.tabPage2.Size = new System.Drawing.Size(587, 330);
			// 
			// sentenceMatchPatternControl
			// 
			this.sentenceMatchPatternControl.Size = new System.Drawing.Size(587, 330);
			// 
			// regexExtensionControl
			// 
			this.regexExtensionControl.Size = new System.Drawing.Size(587, 330);
			// 
			// languageControl1
			// 
			this.languageControl1.Location = new System.Drawing.Point(164, 8);
			this.languageControl1.Name = "languageControl1";
			this.languageControl1.Size = new System.Drawing.Size(204, 24);
			this.languageControl1.TabIndex = 2;
			this.languageControl1.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.OnSelectedLanguageChanged);
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label1.Location = new System.Drawing.Point(4, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "Segmentation language";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GlobalSegmentationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.languageControl1);
			this.Name = "GlobalSegmentationControl";
			this.Size = new System.Drawing.Size(600, 411);
			this.Controls.SetChildIndex(this.tabControl1, 0);
			this.Controls.SetChildIndex(this.languageControl1, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
		/// <summary>
		/// override for changes in ConfigPage 
		/// </summary>
		/// <returns>true if the changes were saved.</returns>
		protected override bool onApply()
		{
			return SaveChanges();
		}

		/// <summary>
		/// Returns true when no language has been chosen yet, because there is nothing to save.
		/// Returns false only when a rule fails to parse as a regular expression, so the page stays
		/// open and the user can correct it.
		/// </summary>
		private bool SaveChanges()
		{
			if( segmentationHandler != null ) 
			{
				// concatenate rules and save to file
				// later these will be read by Segmenter when
				// instantiated
				segmentationHandler.SourceSentenceMatchPatterns 
					= segmentationHandler.RulePreprocesser.ConcatTransform( this.sentenceMatchPatternControl.MainList, true );
				// The second ConcatTransform argument is true for sentence patterns and false for
				// regex extension names, so each list is joined by its own rules.
				segmentationHandler.SourceRegexExtensionNames 
					= segmentationHandler.RulePreprocesser.ConcatTransform( this.regexExtensionControl.MainList, false );
				try 
				{
					// The regex list is rebuilt before saving, so an invalid expression throws
					// here and nothing is written to the settings file.
					segmentationHandler.UpdateSourceRegexList();
					segmentationHandler.GlobalSettingsSave();
				} 
				catch( System.ArgumentException )	// error in regex string
				{
					// The failing string is read from segmentationHandler, the handler that
					// rebuilt the regex list, so the message shows the expression that failed.
					string msg = String.Format( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.InvalidRegularExpression.Text" ), segmentationHandler.StringBeingValidated );
					String title = AppDefines.AppName;
					System.Windows.Forms.MessageBox.Show( msg, title, MessageBoxButtons.OK, MessageBoxIcon.Hand );
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Inits the language control.
		/// </summary>
		/// <param name="stringCollection">String collection of language resource names.</param>
		public void InitLanguageControl( StringCollection stringCollection )
		{
			// first init the language control
			languageControl1.Initialize( stringCollection );
			// then save the collection immediately
			languageStrings = stringCollection;
		}

		/// <summary>
		/// Returns null when no known language has this long name, including a name from an
		/// imported file that does not match any configured language. Each language is built anew
		/// on every call, so the cost grows with the number of languages.
		/// </summary>
		private Language languageFromLongName( string longName )
		{
			for( int i = 0 ; i < languageStrings.Count ; i++ )
			{
				Language lang = new Language( languageStrings[i] );
				if( lang.LongName == longName )
					return lang;
			}
			return null;
		}

		/// <summary>
		/// A null selection is ignored, so the lists keep their current state and handler.
		/// </summary>
		private void OnSelectedLanguageChanged(object sender, Language newLanguage)
		{
			if (newLanguage == null)
				return;

			// Pending edits for the previous language are handled before the handler is replaced;
			// after the replacement they would be lost.
			handleIfChanged();
			// some data are selected in the list, so we can enable this listbox
			this.sentenceMatchPatternControl.Enable();
			this.regexExtensionControl.Enable();

			// now creating a SegmentationHandler
			this.SegmentationHandler = new RentaZo.TranslationEnvironment.SegmentationRules.SegmentationHandler();
			SegmentationHandler.LoadSourceSegmentationRulesData(newLanguage);
			this.UpdateControl();
		}

		/// <summary>
		/// Import the list.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		protected override void sentenceMatchPatternControl_ImportRequested( object sender )
		{
			OpenFileDialog ofd = new OpenFileDialog();
			// set filter dialog
			String SRXFilters = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.OfdFilter" );
			ofd.Filter = SRXFilters + "(*.srx)|*.srx";

			ofd.Multiselect = false; 
			if ( ofd.ShowDialog() != DialogResult.OK )
				return;

			// The importer is a shared singleton, so the file is opened and the importer reset
			// before Import runs; a reset after Import would discard what was read.
			RentaZo.TranslationEnvironment.SRX.SRXImporter.Instance.OpenSRXFile( ofd.FileName );
			RentaZo.TranslationEnvironment.SRX.SRXImporter.Instance.Reset();
			RentaZo.TranslationEnvironment.SRX.SRXImporter.Instance.Import();
			
			RentaZo.TranslationEnvironment.SRX.LanguageRuleCollection lrc = new RentaZo.TranslationEnvironment.SRX.LanguageRuleCollection();
			
			RentaZo.TranslationEnvironment.SRX.LanguageRuleSelectionForm lrsf = new RentaZo.TranslationEnvironment.SRX.LanguageRuleSelectionForm();
			lrsf.Label = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.GlobalImport" );
			lrsf.LanguageStrings = RentaZo.TranslationEnvironment.SRX.SRXImporter.Instance.LanguageRuleNames;
			if (languageControl1.SelectedLanguage != null)
				lrsf.SelectedLanguageString = languageControl1.SelectedLanguage.LongName;
			
			if (lrsf.ShowDialog() != DialogResult.OK)
				return;

			// Reads the names the user checked in the dialog; a name with no matching rule in the
			// file is skipped.
			foreach (string name in lrsf.LanguageStrings)
			{
				// Get the rule
				RentaZo.TranslationEnvironment.SRX.LanguageRule lr = RentaZo.TranslationEnvironment.SRX.SRXImporter.Instance.LanguageRules.GetLanguageRuleByName(name);
				if (lr != null)
					lrc.Add(lr);

			}

			// Convert languageRules to SegmentationRulesDatas 
			// and save them
			for (int i=0; i < lrc.Count; i++)
			{
				// Create Rulebag from rule
				SegmentationRulesData srd = SRX.LanguageRule.ToSegmentationRulesData(lrc[i], !SRX.SRXImporter.Instance.DetailedSRX);
				// "Default" is stored under its own file, and every other rule must match a
				// configured language by its long name or it is not saved.
				string filePath;

				if (lrc[i].LanguageRulename == "Default")
					filePath = ConfigManager.ConfigItems["SegmentationRules"].GetFilePath(new Language("Default"));
				else
				{
					Language lang = languageFromLongName(lrc[i].LanguageRulename);
					if (lang == null)	// ignore if doesnt have language
						continue;

					filePath = ConfigManager.ConfigItems["SegmentationRules"].GetFilePath(lang);
				}
				// and save rules to file
				SerializationHelper.SerializeBinary(srd, filePath);
			}
			// Reloads the current language from disk, because the import may have overwritten its
			// rule file; unsaved edits in the lists are replaced.
			if (languageControl1.SelectedLanguage != null)
			{
				this.SegmentationHandler = new RentaZo.TranslationEnvironment.SegmentationRules.SegmentationHandler();
				SegmentationHandler.LoadSourceSegmentationRulesData(languageControl1.SelectedLanguage);
				this.UpdateControl();
			}
			if (lrsf.LanguageStrings.Count != 0)
				System.Windows.Forms.MessageBox.Show( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.GlobalImportDone" ) );
		}

		/// <summary>
		/// The output file is created before the user picks any languages, so cancelling the
		/// selection dialog still exports an empty rule set to that file.
		/// </summary>
		protected override void export()
		{
			SaveFileDialog sfd = new SaveFileDialog();
			String SRXFilters = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.OfdFilter" );
			sfd.Filter = SRXFilters + "(*.srx)|*.srx";

			if (sfd.ShowDialog() != DialogResult.OK)
				return;
			SRX.SRXExporter.Instance.Reset();
			SRX.SRXExporter.Instance.CreateSRXFile(sfd.FileName);

			// get a list of all available SRX strings (the default and all languages)
			SRX.LanguageRuleCollection lrc = new SRX.LanguageRuleCollection();
			SRX.LanguageRuleSelectionForm lrsf = new SRX.LanguageRuleSelectionForm();
			lrsf.Label = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.GlobalExport" );

			// "Default" always comes first in the offered list, followed by each language's
			// display string.
			StringCollection allLanguageRules = new StringCollection();
			allLanguageRules.Add("Default");
			foreach (string l in languageStrings)
				allLanguageRules.Add(RentaZoResourceManager.Instance.GetLanguageString(l));
			lrsf.LanguageStrings = allLanguageRules;

			lrsf.Height = 2 * lrsf.Height;	// make it bigger

			if (languageControl1.SelectedLanguage != null)
				lrsf.SelectedLanguageString = languageControl1.SelectedLanguage.LongName;
			
			StringCollection selectedLanguageRules = new StringCollection();

			// A cancelled dialog leaves the selection empty, so no rules are added and no
			// completion message is shown.
			if (lrsf.ShowDialog() == DialogResult.OK)
				selectedLanguageRules = lrsf.LanguageStrings;

			for (int i=0; i<selectedLanguageRules.Count; i++)
			{
				// load the tags from file
				RentaZo.TranslationEnvironment.SegmentationRules.SegmentationRulesData srd;
				if (selectedLanguageRules[i] == "Default")
					srd = SegmentationRulesData.CreateDefault();
				else
				{
					Language l = languageFromLongName(selectedLanguageRules[i]);
					if (l == null)
						continue;

					string filePath = ConfigManager.ConfigItems["SegmentationRules"].GetFilePath(l);
					srd = (SegmentationRulesData)SerializationHelper.DeserializeBinary(typeof(SegmentationRulesData), filePath);
					// A missing or unreadable rule file falls back to the language's built-in
					// rules and then to the default rules, so every language that is selected and
					// resolved produces a rule.
					if (srd == null)
					{
						srd = SegmentationRulesData.CreateLang(l);
						if (srd ==null)
							srd = SegmentationRulesData.CreateDefault();
					}
				}
				// transform tags to Rulechain
				lrc.Add(SRX.LanguageRule.FromSegmentationRulesData(srd, selectedLanguageRules[i]));
			}

			// Create SRX with Exporter.
			SRX.SRXExporter.Instance.LanguageRules = lrc;
			SRX.SRXExporter.Instance.Export();
			if (selectedLanguageRules.Count != 0)
				System.Windows.Forms.MessageBox.Show( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.GlobalExportDone" ) );
		}
	}
}
