/*
 * Lets the user pick a source and a target language and, once both are set and differ, loads that
 * pair's data into a new handler and shows it in the inherited tab pages. The tab control starts
 * disabled and is enabled after the first valid pair. On apply, the edited lists are joined back
 * into the handler, its regular expressions are rebuilt and the global settings are saved. An
 * ArgumentException from that step shows the failing string and makes apply report failure.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Specialized;

using RentaZo.Common;
using Language = RentaZo.Languages.Language;
using SerializationHelper = Bridarix.Utils.SerializationHelper;
using RentaZo.Common.Localizer;
using RentaZo.Common.Interfaces;

namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// Summary description for GlobalVeldeViklationControl.
	/// </summary>
	[RentaZo.Common.RentaZoLocalized()]
	public class GlobalVeldeViklationControl : VeldeViklationControl
	{

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label labelSourceLanguage;
		private RentaZo.Common.LanguageControl languageControlTarget;
		private RentaZo.Common.LanguageControl languageControlSource;
		private System.Windows.Forms.Label labelTargetLanguage;


		#region constructor/destructor
		public GlobalVeldeViklationControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		protected override void	OnLoad( EventArgs e )
		{
			// Only two of the four inherited editors get this layout setup here; lang2Control and
			// convControl do not.
			regexExtensionControl.InitNastyLayout();
			regexExtensionControl.ImportExportEnabled=false;
			veldeViklateRulesControl.InitNastyLayout();
			veldeViklateRulesControl.ImportExportEnabled=false;

			// This places the tabs under the language row. With the label at y=8 and height 24 its
			// bottom is 32, so Top becomes 40, and Height is 414 - 40 - 4 = 370 at the designer
			// size.
			tabControl.Width = ClientSize.Width;
			tabControl.Top = labelSourceLanguage.Bottom + 8;
			tabControl.Height = Height - tabControl.Top - 4;
			// The anchors are set after the manual sizing, so the tabs then grow and shrink with
			// this page.
			this.tabControl.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) 
				| System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if( null != components )
					components.Dispose();

			base.Dispose( disposing );
		}
		#endregion

		#region Windows Forms Designer generated code

		/// <summary>
		/// Resizes the inherited tab control and pages and leaves the tab control disabled until a
		/// language pair is chosen. Both language controls are wired to the same handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelSourceLanguage = new System.Windows.Forms.Label();
			this.languageControlTarget = new RentaZo.Common.LanguageControl();
			this.languageControlSource = new RentaZo.Common.LanguageControl();
			this.labelTargetLanguage = new System.Windows.Forms.Label();
			this.tabControl.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.tabPage4.SuspendLayout();
			this.tabPage5.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Enabled = false;
			this.tabControl.Location = new System.Drawing.Point(0, 40);
			this.tabControl.Size = new System.Drawing.Size(719, 370);
			this.tabControl.TabIndex = 5;
			// 
			// tabPage1
			// 
			this.tabPage1.Size = new System.Drawing.Size(711, 344);
			// 
			// tabPage3
			// 
			this.tabPage3.Size = new System.Drawing.Size(608, 344);
			// 
			// tabPage4
			// 
			this.tabPage4.Size = new System.Drawing.Size(608, 344);
			// 
			// tabPage5
			// 
			this.tabPage5.Size = new System.Drawing.Size(608, 344);
			// 
			// veldeViklateRulesControl
			// 
			this.veldeViklateRulesControl.Size = new System.Drawing.Size(711, 344);
			//
			// lang2Control
			//
			this.lang2Control.Size = new System.Drawing.Size(608, 344);
			//
			// convControl
			//
			this.convControl.Size = new System.Drawing.Size(608, 344);
			//
			// regexExtensionControl
			//
			this.regexExtensionControl.Size=new System.Drawing.Size(608, 344);
			//
			// labelSourceLanguage
			//
			this.labelSourceLanguage.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelSourceLanguage.Location = new System.Drawing.Point(4, 8);
			this.labelSourceLanguage.Name = "labelSourceLanguage";
			this.labelSourceLanguage.Size = new System.Drawing.Size(136, 24);
			this.labelSourceLanguage.TabIndex = 1;
			this.labelSourceLanguage.Text = "Source language";
			this.labelSourceLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// languageControlTarget
			// 
			this.languageControlTarget.Location = new System.Drawing.Point(492, 8);
			this.languageControlTarget.Name = "languageControlTarget";
			this.languageControlTarget.Size = new System.Drawing.Size(204, 24);
			this.languageControlTarget.TabIndex = 4;
			this.languageControlTarget.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.OnSelectedLanguageChanged);
			// 
			// languageControlSource
			// 
			this.languageControlSource.Location = new System.Drawing.Point(140, 8);
			this.languageControlSource.Name = "languageControlSource";
			this.languageControlSource.Size = new System.Drawing.Size(204, 24);
			this.languageControlSource.TabIndex = 2;
			this.languageControlSource.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.OnSelectedLanguageChanged);
			// 
			// labelTargetLanguage
			// 
			this.labelTargetLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelTargetLanguage.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelTargetLanguage.Location = new System.Drawing.Point(356, 8);
			this.labelTargetLanguage.Name = "labelTargetLanguage";
			this.labelTargetLanguage.Size = new System.Drawing.Size(136, 24);
			this.labelTargetLanguage.TabIndex = 3;
			this.labelTargetLanguage.Text = "Target language";
			this.labelTargetLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GlobalVeldeViklationControl
			//After changing anything here, check the source of the resource file
			//Non-standard Values are to be removed before localizing!
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.Controls.Add(this.languageControlTarget);
			this.Controls.Add(this.languageControlSource);
			this.Controls.Add(this.labelTargetLanguage);
			this.Controls.Add(this.labelSourceLanguage);
			this.Name = "GlobalVeldeViklationControl";
			this.Size = new System.Drawing.Size(719, 414);
			this.Controls.SetChildIndex(this.labelSourceLanguage, 0);
			this.Controls.SetChildIndex(this.tabControl, 0);
			this.Controls.SetChildIndex(this.labelTargetLanguage, 0);
			this.Controls.SetChildIndex(this.languageControlSource, 0);
			this.Controls.SetChildIndex(this.languageControlTarget, 0);
			this.tabControl.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.tabPage4.ResumeLayout(false);
			this.tabPage5.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Form events
		/// <summary>
		/// Returns false when a regular expression fails validation during the save.
		/// </summary>
		protected override bool onApply()
		{
				return(SaveChanges());
		}

		protected override bool onInit()
		{
			return(true);
		}

		/// <summary>
		/// Update veldeviklation data config
		/// </summary>
		/// <returns></returns>
		private bool SaveChanges()
		{
			// When no valid pair has been chosen yet there is no handler, nothing is saved and the
			// result is true.
			if(veldeViklationHandler!=null)
			{
				veldeViklationHandler.MetricsConverterList=convControl.MetricConverterList;

				// Each list is joined back with ConcatTransform, the counterpart of the
				// SplitTransform calls in UpdateControl.
				veldeViklationHandler.VeldeViklateList=veldeViklationHandler.RulePreprocesser.ConcatTransform(veldeViklateRulesControl.MainList, false);
				
				veldeViklationHandler.TranslationSource=veldeViklationHandler.RulePreprocesser.ConcatTransform(lang2Control.MainList1, false);
				veldeViklationHandler.TranslationDest=veldeViklationHandler.RulePreprocesser.ConcatTransform(lang2Control.MainList2, false);

				veldeViklationHandler.RegexExtensionNames=veldeViklationHandler.RulePreprocesser.ConcatTransform(regexExtensionControl.MainList, false);

				try
				{	 
					// UpdateRegexList runs before GlobalSettingsSave, so a throwing expression
					// stops the save. The handler's list fields above have already been
					// overwritten by then.
					veldeViklationHandler.UpdateRegexList();
					veldeViklationHandler.GlobalSettingsSave();
				}
				catch (ArgumentException ae)
				{
					// StringBeingValidated holds the string that failed and is shown in the
					// message.
					string msg = string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.InvalidRegularExpression.Text"), veldeViklationHandler.StringBeingValidated);

					string capt = AppDefines.AppName;
					MessageBox.Show(msg, capt, MessageBoxButtons.OK, MessageBoxIcon.Error);

					return(false);
				}
			}

			return(true);
		}
		#endregion

		#region public functions
		public void InitLanguageControls(StringCollection sourceLanguages, StringCollection targetLanguages)
		{
			languageControlSource.Initialize(sourceLanguages);
			languageControlTarget.Initialize(targetLanguages);
		}


		#endregion

		#region properties
		/// <summary>
		/// Null unless both languages are chosen and their LangCode values differ. For example, en
		/// and en gives null, while en and de gives a pair. The setter clears both controls when
		/// given null.
		/// </summary>
		private RentaZo.Common.LanguagePair LanguagePair
		{
			get
			{
				if (languageControlSource.SelectedLanguage != null && languageControlTarget.SelectedLanguage != null && languageControlSource.SelectedLanguage.LangCode!=languageControlTarget.SelectedLanguage.LangCode)
					return new RentaZo.Common.LanguagePair(languageControlSource.SelectedLanguage, languageControlTarget.SelectedLanguage);
				else
					return null;
			}
			set
			{
				if (value != null)
				{
					languageControlSource.SelectedLanguage = value.Source; 
					languageControlTarget.SelectedLanguage = value.Target;
				}
				else
				{
					languageControlSource.SelectedLanguage = null;
					languageControlTarget.SelectedLanguage = null;
				}
			}
		}
		#endregion
		#region Event handlers

		/// <summary>
		/// Reads both controls, not just newLanguage. handleIfChanged runs before the current
		/// handler is replaced. Assigning through the property also updates the base class's local
		/// handler reference.
		/// </summary>
		private void OnSelectedLanguageChanged(object sender, Language newLanguage)
		{
			if (LanguagePair != null)
			{
				handleIfChanged();

				VeldeViklationHandler=new RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationHandler();
				VeldeViklationHandler.LoadVeldeViklationData(LanguagePair);
				UpdateControl();

				// Once a valid pair has been seen, the tabs stay enabled; nothing here disables
				// them again.
				tabControl.Enabled = true;

			}
		}
		#endregion
	}

}
