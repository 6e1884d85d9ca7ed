/*
 * Edits the LiveDocs corpus settings of a project template: a placeholder-based naming rule, four
 * metadata-match flags, and an explicit corpus list chosen in a hosted WPF selector. Callers pass
 * the server URL, template data and name to Initialize, then call Actualize to fill the UI; later
 * Actualize calls only refresh placeholder values. Handlers write each edit straight back into the
 * shared ProjectTemplateData, while the initializing flag mutes them during loading. UnInit
 * disposes the element host.
 */
using RentaZo.Common;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.ProjectTemplate;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Utils.Gui;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace RentaZo.Project
{
	public class ProjectTemplateLiveDocEditorControl : UserControl
	{
		public ProjectTemplateLiveDocEditorControl()
		{
			this.InitializeComponent();
			// Returns before localization so the designer can build the control without loading
			// localized texts.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
			{
				return;
			}
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Only stores the values and touches no UI; it must run before Actualize, which reads
		/// projectTemplate without a null check.
		/// </summary>
		public void Initialize(string serverUrl, ProjectTemplateData templData, string templateName)
		{
			this.serverUrl = serverUrl;
			this.projectTemplate = templData;
			this.templateName = templateName;
		}

		public void Actualize()
		{
			PlaceholderResolver placeholderResolver = new PlaceholderResolver(this.projectTemplate.ProjectLanguages.SourceLanguage, this.projectTemplate.ProjectLanguages.TargetLanguages, true);
			placeholderResolver[ProjectTemplatePlaceholderType.Project] = this.projectTemplate.GenericProjectMeta.ProjectId;
			placeholderResolver[ProjectTemplatePlaceholderType.Client] = this.projectTemplate.GenericProjectMeta.Client;
			placeholderResolver[ProjectTemplatePlaceholderType.Domain] = this.projectTemplate.GenericProjectMeta.Domain;
			placeholderResolver[ProjectTemplatePlaceholderType.Subject] = this.projectTemplate.GenericProjectMeta.Subject;
			placeholderResolver[ProjectTemplatePlaceholderType.Template] = this.templateName;
			// After the first full load, only the naming-rule placeholder values are refreshed,
			// keyed by the enum member name; the checkboxes, corpus lists and selector keep their
			// state.
			if (this.initialized)
			{
				foreach (KeyValuePair<ProjectTemplatePlaceholderType, string> keyValuePair in placeholderResolver)
				{
					this.phcLiveDocsNamingRule.UpdatePlaceholderValue(keyValuePair.Key.ToString(), keyValuePair.Value);
				}
				return;
			}
			// Setting CheckBox.Checked below raises CheckedChanged, and loading the rule may raise
			// NamingRuleChanged; this flag stops those handlers from rewriting the template while
			// it is being read.
			this.initializing = true;
			this.phcLiveDocsNamingRule.Initialize(this.projectTemplate.ProjectCorpora.NamingRule, ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(new List<ProjectTemplatePlaceholderType>
			{
				ProjectTemplatePlaceholderType.Project,
				ProjectTemplatePlaceholderType.Client,
				ProjectTemplatePlaceholderType.Domain,
				ProjectTemplatePlaceholderType.Subject,
				ProjectTemplatePlaceholderType.Template,
				ProjectTemplatePlaceholderType.NumberInBatch,
				ProjectTemplatePlaceholderType.NumberOfFilesInBatch,
				ProjectTemplatePlaceholderType.Month,
				ProjectTemplatePlaceholderType.Day,
				ProjectTemplatePlaceholderType.Year,
				ProjectTemplatePlaceholderType.Hour,
				ProjectTemplatePlaceholderType.SrcLangIso2,
				ProjectTemplatePlaceholderType.SrcLangIso3,
				ProjectTemplatePlaceholderType.TrgLangIso2,
				ProjectTemplatePlaceholderType.TrgLangIso3,
				ProjectTemplatePlaceholderType.TrgLangListIso2,
				ProjectTemplatePlaceholderType.TrgLangListIso3,
				ProjectTemplatePlaceholderType.TrgLangList
			}, placeholderResolver));
			this.updateLangCodesInNamingRule();
			// MetaMatchType is read as bit flags: 1 Project, 2 Client, 4 Domain, 8 Subject. For
			// example, a value of 5 checks Project and Domain.
			this.cbLiveDocsProject.Checked = ((int)this.projectTemplate.ProjectCorpora.MetaMatchType & 1) == 1;
			this.cbLiveDocsClient.Checked = ((int)this.projectTemplate.ProjectCorpora.MetaMatchType & 2) == 2;
			this.cbLiveDocsSubject.Checked = ((int)this.projectTemplate.ProjectCorpora.MetaMatchType & 8) == 8;
			this.cbLiveDocsDomain.Checked = ((int)this.projectTemplate.ProjectCorpora.MetaMatchType & 4) == 4;
			Dictionary<Guid, CorpusInfo> dictionary;
			// Without a server URL, local and pinned corpora are merged; otherwise the server's
			// list is used. ToDictionary needs unique Guids and throws if one repeats.
			if (string.IsNullOrEmpty(this.serverUrl))
			{
				dictionary = (from c in CorpusFunctions.GetLocalList(null).Union(CorpusFunctions.GetPinnedList(null))
				select c).ToDictionary((CorpusInfo c) => c.Guid, (CorpusInfo c) => c);
			}
			else
			{
				dictionary = (from c in CorpusFunctions.GetCorpusInfos(this.serverUrl, (RentaZo.ReferenceDocuments.Common.CorpusListFilter)null)
				select c).ToDictionary((CorpusInfo c) => c.Guid, (CorpusInfo c) => c);
			}
			List<LiveDocInfo> liveDocs = new List<LiveDocInfo>();
			List<LiveDocInfo> projectLiveDocs = new List<LiveDocInfo>();
			foreach (CorpusInfo corpusInfo in dictionary.Values)
			{
				// Only corpora with no project restriction are offered as available. The last
				// argument is true when a corpus lives on a server other than this.serverUrl, with
				// a null serverUrl compared as an empty string.
				if (corpusInfo.RestrictedProjectId.Equals(Guid.Empty))
				{
					liveDocs.Add(new LiveDocInfo(corpusInfo.Guid, corpusInfo.Name, corpusInfo.Languages, corpusInfo.ServerURL, !string.IsNullOrEmpty(corpusInfo.ServerURL) && corpusInfo.ServerURL != (this.serverUrl ?? string.Empty)));
				}
			}
			// Names of template resources are refreshed from the lookup; a resource missing from
			// it is still listed under its stored name.
			foreach (TemplateCorpusResourceInfo templateCorpusResourceInfo in this.projectTemplate.ProjectCorpora.Resources)
			{
				if (dictionary.ContainsKey(templateCorpusResourceInfo.ResourceId))
				{
					templateCorpusResourceInfo.ResourceName = dictionary[templateCorpusResourceInfo.ResourceId].Name;
				}
				projectLiveDocs.Add(new LiveDocInfo(templateCorpusResourceInfo.ResourceId, templateCorpusResourceInfo.ResourceName, templateCorpusResourceInfo.Languages, templateCorpusResourceInfo.Url, !string.IsNullOrEmpty(templateCorpusResourceInfo.Url) && templateCorpusResourceInfo.Url != (this.serverUrl ?? string.Empty)));
			}
			this.liveDocSelector = new LiveDocSelectorView(new LiveDocSelectorContentInfo(liveDocs, projectLiveDocs, new LiveDocSelectorContentInfo.OnProjectLiveDocsChangedDelegate(this.onProjectLiveDocsChanged)));
			this.ehLiveDocSelector.Child = this.liveDocSelector;
			this.initialized = true;
			this.initializing = false;
		}

		/// <summary>
		/// Disposes the WPF host and its content, then clears the field.
		/// </summary>
		public void UnInit()
		{
			ElementHostHelper.DisposeElementHost(this.ehLiveDocSelector);
			this.ehLiveDocSelector = null;
		}

		/// <summary>
		/// Replaces the whole Resources list with new objects. A URL equal to serverUrl is stored
		/// as null, so corpora on the current server are saved without a URL.
		/// </summary>
		private void onProjectLiveDocsChanged(List<LiveDocInfo> projectLiveDocs)
		{
			this.projectTemplate.ProjectCorpora.Resources = (from pld in projectLiveDocs
			select new TemplateCorpusResourceInfo
			{
				ResourceId = pld.Id,
				ResourceName = pld.Name,
				Languages = pld.Languages,
				Url = ((pld.Url != this.serverUrl) ? pld.Url : null)
			}).ToList<TemplateCorpusResourceInfo>();
		}

		/// <summary>
		/// All four checkboxes share this handler; it rebuilds the flags from None each time, so
		/// the stored value always matches the current boxes.
		/// </summary>
		private void cbCorporaMeta_CheckedChanged(object sender, EventArgs e)
		{
			if (this.initializing)
			{
				return;
			}
			this.projectTemplate.ProjectCorpora.MetaMatchType = TemplateResourceMetaMatchType.None;
			if (this.cbLiveDocsProject.Checked)
			{
				this.projectTemplate.ProjectCorpora.MetaMatchType |= TemplateResourceMetaMatchType.Project;
			}
			if (this.cbLiveDocsClient.Checked)
			{
				this.projectTemplate.ProjectCorpora.MetaMatchType |= TemplateResourceMetaMatchType.Client;
			}
			if (this.cbLiveDocsSubject.Checked)
			{
				this.projectTemplate.ProjectCorpora.MetaMatchType |= TemplateResourceMetaMatchType.Subject;
			}
			if (this.cbLiveDocsDomain.Checked)
			{
				this.projectTemplate.ProjectCorpora.MetaMatchType |= TemplateResourceMetaMatchType.Domain;
			}
		}

		private void phcLiveDocsNamingRule_NamingRuleChanged(object sender, EventArgs e)
		{
			if (this.initializing)
			{
				return;
			}
			// Stored trimmed, so leading or trailing spaces typed into the rule are not saved.
			this.projectTemplate.ProjectCorpora.NamingRule = this.phcLiveDocsNamingRule.NamingRule.Trim();
		}

		/// <summary>
		/// The source ISO-3 code comes from Language and the 2-letter code is derived from it. The
		/// single-target placeholders use only the first target and stay empty when there are none.
		/// The list placeholders join the raw target strings with "-"; for targets {"a","b"},
		/// TrgLangListIso3 is "a-b".
		/// </summary>
		private void updateLangCodesInNamingRule()
		{
			string langCode = new Language(this.projectTemplate.ProjectLanguages.SourceLanguage).LangCode;
			string isoCode2LetterFromIsoCode3Letter = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(langCode);
			this.phcLiveDocsNamingRule.UpdatePlaceholderValue("SrcLangIso2", isoCode2LetterFromIsoCode3Letter);
			this.phcLiveDocsNamingRule.UpdatePlaceholderValue("SrcLangIso3", langCode);
			string text = string.Empty;
			string text2 = string.Empty;
			string text3 = string.Empty;
			string text4 = string.Empty;
			if (this.projectTemplate.ProjectLanguages.TargetLanguages.Count > 0)
			{
				string langCode2 = new Language(this.projectTemplate.ProjectLanguages.TargetLanguages.First<string>()).LangCode;
				text = langCode2;
				text2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(text);
			}
			text3 = string.Join("-", this.projectTemplate.ProjectLanguages.TargetLanguages.ToArray<string>());
			text4 = string.Join("-", from l in this.projectTemplate.ProjectLanguages.TargetLanguages
			select LanguageData.GetIsoCode2LetterFromIsoCode3Letter(l));
			this.phcLiveDocsNamingRule.UpdatePlaceholderValue("TrgLangIso2", text2);
			this.phcLiveDocsNamingRule.UpdatePlaceholderValue("TrgLangIso3", text);
			this.phcLiveDocsNamingRule.UpdatePlaceholderValue("TrgLangListIso2", text4.ToString());
			this.phcLiveDocsNamingRule.UpdatePlaceholderValue("TrgLangListIso3", text3.ToString());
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
		/// Designer layout: the four checkboxes sit in a table, columns 2 and 3 of rows 1 and 2,
		/// and share one handler; the naming-rule control spans two rows.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbLiveDocsSubject = new CheckBox();
			this.cbLiveDocsDomain = new CheckBox();
			this.cbLiveDocsClient = new CheckBox();
			this.cbLiveDocsProject = new CheckBox();
			this.lblAutoAddLiveDocsWithMetaMatch = new Label();
			this.lblUseLiveDocs = new Label();
			this.ehLiveDocSelector = new ElementHost();
			this.tlpLiveDocs = new TableLayoutPanel();
			this.phcLiveDocsNamingRule = new PlaceholderControl();
			this.gpAddLiveDocsIndividually = new GradientPanel();
			this.lblAddLiveDocsIndividually = new Label();
			this.gpAddLiveDocsAutomatically = new GradientPanel();
			this.lblAddLiveDocsAutomatically = new Label();
			this.tlpLiveDocs.SuspendLayout();
			this.gpAddLiveDocsIndividually.SuspendLayout();
			this.gpAddLiveDocsAutomatically.SuspendLayout();
			base.SuspendLayout();
			this.cbLiveDocsSubject.Dock = DockStyle.Fill;
			this.cbLiveDocsSubject.Location = new Point(484, 61);
			this.cbLiveDocsSubject.Name = "cbLiveDocsSubject";
			this.cbLiveDocsSubject.Size = new Size(145, 20);
			this.cbLiveDocsSubject.TabIndex = 15;
			this.cbLiveDocsSubject.Text = "Subject";
			this.cbLiveDocsSubject.UseVisualStyleBackColor = true;
			this.cbLiveDocsSubject.CheckedChanged += this.cbCorporaMeta_CheckedChanged;
			this.cbLiveDocsDomain.Dock = DockStyle.Fill;
			this.cbLiveDocsDomain.Location = new Point(334, 61);
			this.cbLiveDocsDomain.Name = "cbLiveDocsDomain";
			this.cbLiveDocsDomain.Size = new Size(144, 20);
			this.cbLiveDocsDomain.TabIndex = 14;
			this.cbLiveDocsDomain.Text = "Domain";
			this.cbLiveDocsDomain.UseVisualStyleBackColor = true;
			this.cbLiveDocsDomain.CheckedChanged += this.cbCorporaMeta_CheckedChanged;
			this.cbLiveDocsClient.Dock = DockStyle.Fill;
			this.cbLiveDocsClient.Location = new Point(484, 35);
			this.cbLiveDocsClient.Name = "cbLiveDocsClient";
			this.cbLiveDocsClient.Size = new Size(145, 20);
			this.cbLiveDocsClient.TabIndex = 13;
			this.cbLiveDocsClient.Text = "Client";
			this.cbLiveDocsClient.UseVisualStyleBackColor = true;
			this.cbLiveDocsClient.CheckedChanged += this.cbCorporaMeta_CheckedChanged;
			this.cbLiveDocsProject.Dock = DockStyle.Fill;
			this.cbLiveDocsProject.Location = new Point(334, 35);
			this.cbLiveDocsProject.Name = "cbLiveDocsProject";
			this.cbLiveDocsProject.Size = new Size(144, 20);
			this.cbLiveDocsProject.TabIndex = 12;
			this.cbLiveDocsProject.Text = "Project";
			this.cbLiveDocsProject.UseVisualStyleBackColor = true;
			this.cbLiveDocsProject.CheckedChanged += this.cbCorporaMeta_CheckedChanged;
			this.tlpLiveDocs.SetColumnSpan(this.lblAutoAddLiveDocsWithMetaMatch, 2);
			this.lblAutoAddLiveDocsWithMetaMatch.Dock = DockStyle.Fill;
			this.lblAutoAddLiveDocsWithMetaMatch.Location = new Point(331, 0);
			this.lblAutoAddLiveDocsWithMetaMatch.Margin = new Padding(0);
			this.lblAutoAddLiveDocsWithMetaMatch.Name = "lblAutoAddLiveDocsWithMetaMatch";
			this.lblAutoAddLiveDocsWithMetaMatch.Size = new Size(301, 32);
			this.lblAutoAddLiveDocsWithMetaMatch.TabIndex = 11;
			this.lblAutoAddLiveDocsWithMetaMatch.Text = "Automatically add LiveDocs corpora that match the metadata of the project";
			this.lblUseLiveDocs.Dock = DockStyle.Fill;
			this.lblUseLiveDocs.Location = new Point(0, 0);
			this.lblUseLiveDocs.Margin = new Padding(0);
			this.lblUseLiveDocs.Name = "lblUseLiveDocs";
			this.lblUseLiveDocs.Size = new Size(301, 32);
			this.lblUseLiveDocs.TabIndex = 9;
			this.lblUseLiveDocs.Text = "Create or use LiveDocs corpora that match the following naming rule";
			this.ehLiveDocSelector.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.ehLiveDocSelector.Location = new Point(4, 140);
			this.ehLiveDocSelector.Name = "ehLiveDocSelector";
			this.ehLiveDocSelector.Size = new Size(632, 332);
			this.ehLiveDocSelector.TabIndex = 22;
			this.ehLiveDocSelector.Text = "ehLiveDocSelector";
			this.ehLiveDocSelector.Child = null;
			this.tlpLiveDocs.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.tlpLiveDocs.ColumnCount = 4;
			this.tlpLiveDocs.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			this.tlpLiveDocs.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30f));
			this.tlpLiveDocs.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
			this.tlpLiveDocs.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
			this.tlpLiveDocs.Controls.Add(this.lblUseLiveDocs, 0, 0);
			this.tlpLiveDocs.Controls.Add(this.phcLiveDocsNamingRule, 0, 1);
			this.tlpLiveDocs.Controls.Add(this.lblAutoAddLiveDocsWithMetaMatch, 2, 0);
			this.tlpLiveDocs.Controls.Add(this.cbLiveDocsProject, 2, 1);
			this.tlpLiveDocs.Controls.Add(this.cbLiveDocsSubject, 3, 2);
			this.tlpLiveDocs.Controls.Add(this.cbLiveDocsClient, 3, 1);
			this.tlpLiveDocs.Controls.Add(this.cbLiveDocsDomain, 2, 2);
			this.tlpLiveDocs.Location = new Point(4, 28);
			this.tlpLiveDocs.Name = "tlpLiveDocs";
			this.tlpLiveDocs.RowCount = 3;
			this.tlpLiveDocs.RowStyles.Add(new RowStyle());
			this.tlpLiveDocs.RowStyles.Add(new RowStyle());
			this.tlpLiveDocs.RowStyles.Add(new RowStyle());
			this.tlpLiveDocs.Size = new Size(632, 80);
			this.tlpLiveDocs.TabIndex = 23;
			this.phcLiveDocsNamingRule.Dock = DockStyle.Fill;
			this.phcLiveDocsNamingRule.Location = new Point(3, 35);
			this.phcLiveDocsNamingRule.Name = "phcLiveDocsNamingRule";
			this.tlpLiveDocs.SetRowSpan(this.phcLiveDocsNamingRule, 2);
			this.phcLiveDocsNamingRule.Size = new Size(295, 46);
			this.phcLiveDocsNamingRule.TabIndex = 10;
			this.phcLiveDocsNamingRule.NamingRuleChanged += this.phcLiveDocsNamingRule_NamingRuleChanged;
			this.gpAddLiveDocsIndividually.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.gpAddLiveDocsIndividually.BackEndColor = Color.FromArgb(175, 180, 210);
			this.gpAddLiveDocsIndividually.BackStartColor = Color.White;
			this.gpAddLiveDocsIndividually.Controls.Add(this.lblAddLiveDocsIndividually);
			this.gpAddLiveDocsIndividually.GradientMode = GradientPanel.GradientModes.Vertical;
			this.gpAddLiveDocsIndividually.GradientOrientation = Orientation.Horizontal;
			this.gpAddLiveDocsIndividually.Location = new Point(0, 112);
			this.gpAddLiveDocsIndividually.Name = "gpAddLiveDocsIndividually";
			this.gpAddLiveDocsIndividually.Size = new Size(640, 22);
			this.gpAddLiveDocsIndividually.TabIndex = 19;
			this.lblAddLiveDocsIndividually.BackColor = Color.Transparent;
			this.lblAddLiveDocsIndividually.Dock = DockStyle.Fill;
			this.lblAddLiveDocsIndividually.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblAddLiveDocsIndividually.Location = new Point(0, 0);
			this.lblAddLiveDocsIndividually.Name = "lblAddLiveDocsIndividually";
			this.lblAddLiveDocsIndividually.Size = new Size(640, 22);
			this.lblAddLiveDocsIndividually.TabIndex = 0;
			this.lblAddLiveDocsIndividually.Text = "Add LiveDocs corpora individually";
			this.lblAddLiveDocsIndividually.TextAlign = ContentAlignment.MiddleLeft;
			this.gpAddLiveDocsAutomatically.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.gpAddLiveDocsAutomatically.BackEndColor = Color.FromArgb(175, 180, 210);
			this.gpAddLiveDocsAutomatically.BackStartColor = Color.White;
			this.gpAddLiveDocsAutomatically.Controls.Add(this.lblAddLiveDocsAutomatically);
			this.gpAddLiveDocsAutomatically.GradientMode = GradientPanel.GradientModes.Vertical;
			this.gpAddLiveDocsAutomatically.GradientOrientation = Orientation.Horizontal;
			this.gpAddLiveDocsAutomatically.Location = new Point(0, 0);
			this.gpAddLiveDocsAutomatically.Name = "gpAddLiveDocsAutomatically";
			this.gpAddLiveDocsAutomatically.Size = new Size(640, 22);
			this.gpAddLiveDocsAutomatically.TabIndex = 18;
			this.lblAddLiveDocsAutomatically.BackColor = Color.Transparent;
			this.lblAddLiveDocsAutomatically.Dock = DockStyle.Fill;
			this.lblAddLiveDocsAutomatically.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblAddLiveDocsAutomatically.Location = new Point(0, 0);
			this.lblAddLiveDocsAutomatically.Name = "lblAddLiveDocsAutomatically";
			this.lblAddLiveDocsAutomatically.Size = new Size(640, 22);
			this.lblAddLiveDocsAutomatically.TabIndex = 0;
			this.lblAddLiveDocsAutomatically.Text = "Add LiveDocs corpora automatically";
			this.lblAddLiveDocsAutomatically.TextAlign = ContentAlignment.MiddleLeft;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.tlpLiveDocs);
			base.Controls.Add(this.ehLiveDocSelector);
			base.Controls.Add(this.gpAddLiveDocsIndividually);
			base.Controls.Add(this.gpAddLiveDocsAutomatically);
			base.Name = "ProjectTemplateLiveDocEditorControl";
			base.Size = new Size(640, 480);
			this.tlpLiveDocs.ResumeLayout(false);
			this.gpAddLiveDocsIndividually.ResumeLayout(false);
			this.gpAddLiveDocsAutomatically.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Set at the end of the first Actualize; afterwards Actualize only updates placeholder
		/// values.
		/// </summary>
		private bool initialized;

		/// <summary>
		/// True only while Actualize loads values into the controls; both edit handlers return
		/// early while it is set.
		/// </summary>
		private bool initializing;

		private LiveDocSelectorView liveDocSelector;

		private string serverUrl;

		/// <summary>
		/// Shared with the caller and changed in place by the handlers, so edits reach the caller
		/// without an explicit save.
		/// </summary>
		private ProjectTemplateData projectTemplate;

		private string templateName;

		private IContainer components;

		private CheckBox cbLiveDocsSubject;

		private CheckBox cbLiveDocsDomain;

		private CheckBox cbLiveDocsClient;

		private CheckBox cbLiveDocsProject;

		private Label lblAutoAddLiveDocsWithMetaMatch;

		private Label lblUseLiveDocs;

		private GradientPanel gpAddLiveDocsAutomatically;

		private Label lblAddLiveDocsAutomatically;

		private GradientPanel gpAddLiveDocsIndividually;

		private Label lblAddLiveDocsIndividually;

		private PlaceholderControl phcLiveDocsNamingRule;

		private ElementHost ehLiveDocSelector;

		private TableLayoutPanel tlpLiveDocs;
	}
}
