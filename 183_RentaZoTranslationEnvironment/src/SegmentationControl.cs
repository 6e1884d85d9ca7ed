/*
 * Shows one side's segmentation rules as two editable lists on tabs: sentence match patterns and
 * regex extension names. UpdateControl splits the handler's lists into the controls. Each edit
 * goes through SubControlChanged, which concatenates the lists back into the handler, rejects
 * disallowed patterns and rebuilds the regex list, reporting invalid expressions. Preview runs the
 * current lists through a separate handler, apply saves the chosen side to its file, and SRX
 * import and export use the shared importer and exporter instances.
 */
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.GUI;
using ControlLocalizer = RentaZo.Common.Localizer.ControlLocalizer;
using SerializationHelper = Bridarix.Utils.SerializationHelper;
using RentaZo.TranslationEnvironment.SRX;
using RentaZo.TranslationEnvironment.SegmentationRules;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// The Source flag decides whether every load, edit, preview, save, import and export uses the
	/// handler's source-side or target-side rules; it defaults to false, the target side.
	/// </summary>
	[RentaZoLocalized]
	public class SegmentationControl : ConfigPageBase2
	{
		/// <summary>
		/// Localizes all texts, then sets both label pairs of each list from their own resource
		/// keys. Both lists share the change and preview handlers; only the sentence pattern list
		/// gets import and export handlers, and only it has ImportExportEnabled set in the
		/// designer.
		/// </summary>
		public SegmentationControl()
		{
			this.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.sentenceMatchPatternControl.ChildLabel.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.SegmentationControl.sentenceMatchPatternControl.ChildLabel.Text");
			this.sentenceMatchPatternControl.MainLabel.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.SegmentationControl.sentenceMatchPatternControl.MainLabel.Text");
			this.regexExtensionControl.ChildLabel.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.SegmentationControl.regexExtensionControl.ChildLabel.Text");
			this.regexExtensionControl.MainLabel.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.SegmentationControl.regexExtensionControl.MainLabel.Text");
			this.sentenceMatchPatternControl.ListChanged += this.SubControlChanged;
			this.regexExtensionControl.ListChanged += this.SubControlChanged;
			this.sentenceMatchPatternControl.PreviewRequested += this.PreviewRequested;
			this.regexExtensionControl.PreviewRequested += this.PreviewRequested;
			this.sentenceMatchPatternControl.ImportRequested += this.sentenceMatchPatternControl_ImportRequested;
			this.sentenceMatchPatternControl.ExportOptimizedRequested += this.sentenceMatchPatternControl_ExportOptimizedRequested;
			this.sentenceMatchPatternControl.ExportDetailedRequested += this.sentenceMatchPatternControl_ExportDetailedRequested;
		}

		/// <summary>
		/// Once the control is loaded, regexExtensionControl's import/export stays off and the tab
		/// control fills the page instead of keeping its designer size of 616 by 370.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.regexExtensionControl.InitNastyLayout();
			this.regexExtensionControl.ImportExportEnabled = false;
			this.tabControl1.Dock = DockStyle.Fill;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: each SettingsControl list sits on its own tab and starts with
		/// ControlNumber 0 and no MainList; UpdateControl later sets the lists and the numbers 1
		/// and 2.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl1 = new TabControl();
			this.tabPage1 = new TabPage();
			this.sentenceMatchPatternControl = new SettingsControl();
			this.tabPage2 = new TabPage();
			this.regexExtensionControl = new SettingsControl();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			base.SuspendLayout();
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.ItemSize = new Size(63, 18);
			this.tabControl1.Location = new Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new Size(616, 370);
			this.tabControl1.TabIndex = 1;
			this.tabPage1.Controls.Add(this.sentenceMatchPatternControl);
			this.tabPage1.Location = new Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new Size(608, 344);
			this.tabPage1.TabIndex = 2;
			this.tabPage1.Text = "Segmentation";
			this.sentenceMatchPatternControl.BackColor = SystemColors.Control;
			this.sentenceMatchPatternControl.BtnPreview = true;
			this.sentenceMatchPatternControl.ControlNumber = 0;
			this.sentenceMatchPatternControl.Dock = DockStyle.Fill;
			this.sentenceMatchPatternControl.Font = new Font("Microsoft Sans Serif", 9f);
			this.sentenceMatchPatternControl.ImportExportEnabled = true;
			this.sentenceMatchPatternControl.Location = new Point(0, 0);
			this.sentenceMatchPatternControl.MainList = null;
			this.sentenceMatchPatternControl.Name = "sentenceMatchPatternControl";
			this.sentenceMatchPatternControl.Size = new Size(608, 344);
			this.sentenceMatchPatternControl.TabIndex = 3;
			this.tabPage2.Controls.Add(this.regexExtensionControl);
			this.tabPage2.Location = new Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new Size(608, 344);
			this.tabPage2.TabIndex = 4;
			this.tabPage2.Text = "Custom lists";
			this.regexExtensionControl.BackColor = SystemColors.Control;
			this.regexExtensionControl.BtnPreview = true;
			this.regexExtensionControl.ControlNumber = 0;
			this.regexExtensionControl.Dock = DockStyle.Fill;
			this.regexExtensionControl.Font = new Font("Microsoft Sans Serif", 9f);
			this.regexExtensionControl.ImportExportEnabled = false;
			this.regexExtensionControl.Location = new Point(0, 0);
			this.regexExtensionControl.MainList = null;
			this.regexExtensionControl.Name = "regexExtensionControl";
			this.regexExtensionControl.Size = new Size(608, 344);
			this.regexExtensionControl.TabIndex = 5;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.Controls.Add(this.tabControl1);
			base.Name = "SegmentationControl";
			base.Size = new Size(616, 370);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Does nothing until a handler is set. Source and SegmentationHandler must be set first,
		/// because the flag picks which pair of handler lists is split into the two controls.
		/// </summary>
		public void UpdateControl()
		{
			if (this.segmentationHandler == null)
			{
				return;
			}
			if (this.source)
			{
				this.sentenceMatchPatternControl.MainList = this.segmentationHandler.RulePreprocesser.SplitTransform(this.segmentationHandler.SourceSentenceMatchPatterns, true);
				this.regexExtensionControl.MainList = this.segmentationHandler.RulePreprocesser.SplitTransform(this.segmentationHandler.SourceRegexExtensionNames, false);
			}
			else
			{
				this.sentenceMatchPatternControl.MainList = this.segmentationHandler.RulePreprocesser.SplitTransform(this.segmentationHandler.TargetSentenceMatchPatterns, true);
				this.regexExtensionControl.MainList = this.segmentationHandler.RulePreprocesser.SplitTransform(this.segmentationHandler.TargetRegexExtensionNames, false);
			}
			// Distinct numbers let SubControlChanged tell which list an invalid expression came
			// from.
			this.sentenceMatchPatternControl.ControlNumber = 1;
			this.regexExtensionControl.ControlNumber = 2;
			this.sentenceMatchPatternControl.FillWhite();
			this.regexExtensionControl.FillWhite();
		}

		/// <summary>
		/// Both fields hold the same instance, so edits written through localSegmentationHandler
		/// are what onApply and export read back through SegmentationHandler.
		/// </summary>
		public SegmentationHandler SegmentationHandler
		{
			get
			{
				return this.segmentationHandler;
			}
			set
			{
				this.segmentationHandler = value;
				this.localSegmentationHandler = value;
			}
		}

		/// <summary>
		/// Runs after either list changes. It writes both lists back into the handler, not only the
		/// one that changed, and then checks the patterns. A disallowed pattern shows a message,
		/// RemoveNotAllowedSegmentationRules is applied to the stored collection, and the method
		/// returns false before the page is marked changed. Otherwise the page is marked changed
		/// and the regex list is rebuilt; if that rebuild throws ArgumentException, the offending
		/// list is painted red, both preview buttons are turned off and the expression being
		/// validated is shown, yet the method still returns true.
		/// </summary>
		public bool SubControlChanged(object sender, bool mainList, int controlNumber)
		{
			if (this.source)
			{
				this.localSegmentationHandler.SourceSentenceMatchPatterns = this.localSegmentationHandler.RulePreprocesser.ConcatTransform(this.sentenceMatchPatternControl.MainList, true);
				this.localSegmentationHandler.SourceRegexExtensionNames = this.localSegmentationHandler.RulePreprocesser.ConcatTransform(this.regexExtensionControl.MainList, false);
				if (!this.localSegmentationHandler.RulePreprocesser.IsEverySegmentationRuleAllowed(this.localSegmentationHandler.SourceSentenceMatchPatterns))
				{
					string text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.NotAllowedRegularExpression.Text");
					string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.NotAllowedRegularExpression.Caption");
					MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					this.localSegmentationHandler.RulePreprocesser.RemoveNotAllowedSegmentationRules(this.localSegmentationHandler.SourceSentenceMatchPatterns);
					return false;
				}
				this.sentenceMatchPatternControl.FillWhite();
			}
			else
			{
				this.localSegmentationHandler.TargetSentenceMatchPatterns = this.localSegmentationHandler.RulePreprocesser.ConcatTransform(this.sentenceMatchPatternControl.MainList, true);
				this.localSegmentationHandler.TargetRegexExtensionNames = this.localSegmentationHandler.RulePreprocesser.ConcatTransform(this.regexExtensionControl.MainList, false);
				if (!this.localSegmentationHandler.RulePreprocesser.IsEverySegmentationRuleAllowed(this.localSegmentationHandler.TargetSentenceMatchPatterns))
				{
					string text2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.NotAllowedRegularExpression.Text");
					string caption2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.NotAllowedRegularExpression.Caption");
					MessageBox.Show(text2, caption2, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					this.localSegmentationHandler.RulePreprocesser.RemoveNotAllowedSegmentationRules(this.localSegmentationHandler.TargetSentenceMatchPatterns);
					return false;
				}
				this.sentenceMatchPatternControl.FillWhite();
			}
			base.setChanged();
			try
			{
				if (this.source)
				{
					this.localSegmentationHandler.UpdateSourceRegexList();
				}
				else
				{
					this.localSegmentationHandler.UpdateTargetRegexList();
				}
				// A successful rebuild clears any red marking and turns preview back on for both
				// lists.
				this.sentenceMatchPatternControl.FillWhite();
				this.regexExtensionControl.FillWhite();
				this.sentenceMatchPatternControl.BtnPreview = true;
				this.regexExtensionControl.BtnPreview = true;
			}
			catch (ArgumentException)
			{
				// controlNumber is compared with the numbers UpdateControl assigned, and mainList
				// is passed unchanged to FillRed.
				if (controlNumber == this.sentenceMatchPatternControl.ControlNumber)
				{
					this.sentenceMatchPatternControl.FillRed(mainList);
				}
				else if (controlNumber == this.regexExtensionControl.ControlNumber)
				{
					this.regexExtensionControl.FillRed(mainList);
				}
				this.sentenceMatchPatternControl.BtnPreview = false;
				this.regexExtensionControl.BtnPreview = false;
				string text3 = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.InvalidRegularExpression.Text"), this.localSegmentationHandler.StringBeingValidated);
				string caption3 = AppDefines.AppName;
				MessageBox.Show(text3, caption3, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			return true;
		}

		/// <summary>
		/// Previews the unsaved lists with a new, separate handler, so the page's own handler is
		/// not touched. An invalid expression is reported, but the preview form still opens with
		/// that handler. The form copies the parent's TopMost setting so it is not hidden behind a
		/// topmost owner. It is disposed after ShowDialog returns, because a form shown modally is
		/// not disposed when it closes.
		/// </summary>
		public void PreviewRequested(object sender)
		{
			SegmentationHandler segmentationHandler = new SegmentationHandler();
			SegmentationRulesData data = new SegmentationRulesData
			{
				SentenceMatchPatterns = segmentationHandler.RulePreprocesser.ConcatTransform(this.sentenceMatchPatternControl.MainList, true),
				RegexExtensionNames = segmentationHandler.RulePreprocesser.ConcatTransform(this.regexExtensionControl.MainList, false)
			};
			try
			{
				if (this.source)
				{
					segmentationHandler.SourceSegmentationRulesData = data;
					segmentationHandler.UpdateSourceRegexList();
				}
				else
				{
					segmentationHandler.TargetSegmentationRulesData = data;
					segmentationHandler.UpdateTargetRegexList();
				}
			}
			catch (ArgumentException)
			{
				string text = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.InvalidRegularExpression.Text"), segmentationHandler.StringBeingValidated);
				string caption = AppDefines.AppName;
				MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			SegmentationPreviewForm segmentationPreviewForm = new SegmentationPreviewForm(segmentationHandler, this.source);
			if (base.ParentForm.TopMost)
			{
				segmentationPreviewForm.TopMost = true;
			}
			segmentationPreviewForm.ShowDialog();
			segmentationPreviewForm.Dispose();
		}

		/// <summary>
		/// Saves only the side chosen by Source, writing its rules data in binary to that side's
		/// file path. That data already holds every accepted edit, because SubControlChanged writes
		/// into the same handler.
		/// </summary>
		protected override bool onApply()
		{
			if (this.source)
			{
				SerializationHelper.SerializeBinary(this.SegmentationHandler.SourceSegmentationRulesData, this.SegmentationHandler.SourceFilePath);
			}
			else
			{
				SerializationHelper.SerializeBinary(this.SegmentationHandler.TargetSegmentationRulesData, this.SegmentationHandler.TargetFilePath);
			}
			return true;
		}

		protected override bool onInit()
		{
			return true;
		}

		/// <summary>
		/// Write-only; set it before UpdateControl so the lists load from the intended side.
		/// </summary>
		public bool Source
		{
			set
			{
				this.source = value;
			}
		}

		/// <summary>
		/// Opens and parses one SRX file, then looks up the rule for the current side's language by
		/// its long name. If the name is not listed or the lookup returns null, a message is shown
		/// and nothing changes. Otherwise the converted rules replace that side's data and are
		/// saved to its file at once, not on apply, and UpdateControl reloads both lists.
		/// </summary>
		protected virtual void sentenceMatchPatternControl_ImportRequested(object sender)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			string @string = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.OfdFilter");
			openFileDialog.Filter = @string + "(*.srx)|*.srx";
			openFileDialog.Multiselect = false;
			if (openFileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			SRXImporter.Instance.OpenSRXFile(openFileDialog.FileName);
			SRXImporter.Instance.Import();
			string text = this.source ? this.segmentationHandler.SourceSegmentationLanguage.LongName : this.segmentationHandler.TargetSegmentationLanguage.LongName;
			StringCollection languageRuleNames = SRXImporter.Instance.LanguageRuleNames;
			if (!languageRuleNames.Contains(text))
			{
				MessageBox.Show(text + " " + RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.ProjectImportLangNotFound"));
				return;
			}
			LanguageRule languageRuleByName = SRXImporter.Instance.LanguageRules.GetLanguageRuleByName(text);
			if (languageRuleByName == null)
			{
				MessageBox.Show(text + " " + RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.ProjectImportLangNotFound"));
				return;
			}
			if (this.source)
			{
				this.segmentationHandler.SourceSegmentationRulesData = LanguageRule.ToSegmentationRulesData(languageRuleByName, !SRXImporter.Instance.DetailedSRX);
				SerializationHelper.SerializeBinary(this.SegmentationHandler.SourceSegmentationRulesData, this.SegmentationHandler.SourceFilePath);
			}
			else
			{
				this.segmentationHandler.TargetSegmentationRulesData = LanguageRule.ToSegmentationRulesData(languageRuleByName, !SRXImporter.Instance.DetailedSRX);
				SerializationHelper.SerializeBinary(this.SegmentationHandler.TargetSegmentationRulesData, this.SegmentationHandler.TargetFilePath);
			}
			this.UpdateControl();
			MessageBox.Show(text + " " + RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.ProjectImportDone"));
		}

		/// <summary>
		/// Creates the file before the rules are assigned and Export is called. The collection
		/// holds one rule, named by the current side's language long name and built from that
		/// side's current rules data, including edits not yet applied.
		/// </summary>
		protected virtual void export()
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			string @string = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.OfdFilter");
			saveFileDialog.Filter = @string + "(*.srx)|*.srx";
			if (saveFileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			SRXExporter.Instance.CreateSRXFile(saveFileDialog.FileName);
			LanguageRuleCollection languageRuleCollection = new LanguageRuleCollection();
			string text = this.source ? this.segmentationHandler.SourceSegmentationLanguage.LongName : this.segmentationHandler.TargetSegmentationLanguage.LongName;
			if (this.source)
			{
				languageRuleCollection.Add(LanguageRule.FromSegmentationRulesData(this.segmentationHandler.SourceSegmentationRulesData, text));
			}
			else
			{
				languageRuleCollection.Add(LanguageRule.FromSegmentationRulesData(this.segmentationHandler.TargetSegmentationRulesData, text));
			}
			SRXExporter.Instance.LanguageRules = languageRuleCollection;
			SRXExporter.Instance.Export();
			MessageBox.Show(text + " " + RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationEnvironment.SRX.ProjectExportDone"));
		}

		/// <summary>
		/// Each export handler sets DetailedExport on the shared exporter just before exporting, so
		/// the mode always matches the button that started the export.
		/// </summary>
		private void sentenceMatchPatternControl_ExportOptimizedRequested(object sender)
		{
			SRXExporter.Instance.DetailedExport = false;
			this.export();
		}

		private void sentenceMatchPatternControl_ExportDetailedRequested(object sender)
		{
			SRXExporter.Instance.DetailedExport = true;
			this.export();
		}

		private Container components;

		protected TabControl tabControl1;

		protected TabPage tabPage1;

		protected TabPage tabPage2;

		public SettingsControl sentenceMatchPatternControl;

		public SettingsControl regexExtensionControl;

		protected SegmentationHandler segmentationHandler;

		protected SegmentationHandler localSegmentationHandler;

		private bool source;
	}
}
