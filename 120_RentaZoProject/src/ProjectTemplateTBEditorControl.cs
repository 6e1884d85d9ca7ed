/*
 * Edits the term base part of a project template: a naming rule with placeholders, flags for
 * matching project metadata, QA use, adding missing languages, and an explicit term base list
 * hosted in a WPF selector. Callers first pass the server URL, template data and template name
 * through Initialize, then call Actualize to fill the controls. Only the first Actualize builds
 * the UI; later calls only refresh placeholder values. Control handlers write straight back into
 * templateData.ProjectTBsEx, and the initializing flag keeps them quiet while Actualize sets
 * values. UnInit disposes the hosted WPF selector.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.ProjectTemplate;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;

#pragma warning disable RentaZo010 // Access to a localized RESX resource by direct string literal.
namespace RentaZo.Project
{
	public class ProjectTemplateTBEditorControl : UserControl
	{
		/// <summary>
		/// Set at the end of the first Actualize; from then on Actualize only pushes fresh
		/// placeholder values into the naming rule and returns.
		/// </summary>
		private bool initialized;
		/// <summary>
		/// True while Actualize assigns control values, so the CheckedChanged and NamingRuleChanged
		/// handlers do not write those values back into templateData.
		/// </summary>
		private bool initializing;
		/// <summary>
		/// Created in Actualize; createTermbase adds new term bases to it, so Actualize must have
		/// run before the create link is used.
		/// </summary>
		private TermbaseSelectorView termbaseSelector;
		/// <summary>
		/// Null or empty means local mode: local term bases are listed and created, otherwise the
		/// server's published ones.
		/// </summary>
		private string serverUrl;
		private ProjectTemplateData templateData;
		private string templateName;

		private IContainer components;
		private Label lblTBNamingRule;
		private Label lblAutoAddTBWithMetaMatch;
		private CheckBox cbTBProject;
		private CheckBox cbTBClient;
		private CheckBox cbTBSubject;
		private CheckBox cbTBDomain;
		private LinkLabelEx llAddTB;
		private ElementHost ehTermbaseSelector;
		private GradientPanel gpAddTBsAutomatically;
		private Label lblAddTBsAutomatically;
		private GradientPanel gpAddTBsIndividually;
		private Label lblAddTBsIndividually;
		private TableLayoutPanel tlpTB;
		private Panel panel1;
		private PlaceholderControl phcTBNamingRule;
		private CheckBox cbUseInQA;
		private GradientPanel gpAddMissingLanguages;
		private Label lblAddMissingLanguages;
		private CheckBox cbAddMissingLanguages;

		#region Constructor and public methods

		public ProjectTemplateTBEditorControl()
		{
			InitializeComponent();

			// In the designer, skip resource localization and tooltip setup.
			if (DesignHelper.IsDesigning()) { return; }

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			initTooltips();
		}

		/// <summary>
		/// Only stores the arguments; Actualize reads them, so this must be called first.
		/// </summary>
		public void Initialize(string serverUrl, ProjectTemplateData templateData, string templateName)
		{
			this.serverUrl = serverUrl;
			this.templateData = templateData;
			this.templateName = templateName;
		}

		public void Actualize()
		{
			var templateRes = templateData.ProjectTBsEx;
			// Resolver seeded with the project languages and metadata, plus the template name
			// passed to Initialize.
			var placeholders = new PlaceholderResolver(templateData.ProjectLanguages.SourceLanguage, templateData.ProjectLanguages.TargetLanguages, true)
													{
														[ProjectTemplatePlaceholderType.ProjectName] = templateData.GenericProjectMeta.ProjectId,
														[ProjectTemplatePlaceholderType.Client] = templateData.GenericProjectMeta.Client,
														[ProjectTemplatePlaceholderType.Domain] = templateData.GenericProjectMeta.Domain,
														[ProjectTemplatePlaceholderType.Subject] = templateData.GenericProjectMeta.Subject,
														[ProjectTemplatePlaceholderType.Template] = templateName
													};

			if (initialized)
			{
				// This control is *not* recreated when the page is displayed anew. So if the user re-enters
				// the project data, the former placeholders are now no longer valid. We must find them in the
				// name rule and replace their values.

				foreach (var pair in placeholders)
				{
					// Placeholders are addressed by the enum member name, the same names
					// updateLangCodesInNamingRule uses for the language placeholders.
					phcTBNamingRule.UpdatePlaceholderValue(pair.Key.ToString(), pair.Value);
				}

				return;
			}

			// Suppress the change handlers until the end of this method.
			initializing = true;

			// The naming rule control gets the stored rule plus a descriptor for each listed
			// placeholder type, resolved against the values above.
			phcTBNamingRule.Initialize(templateRes.NamingRule,
										ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(new List<ProjectTemplatePlaceholderType>
																										{
																											ProjectTemplatePlaceholderType.ProjectName,
																											ProjectTemplatePlaceholderType.Client,
																											ProjectTemplatePlaceholderType.Domain,
																											ProjectTemplatePlaceholderType.Subject,
																											ProjectTemplatePlaceholderType.Template,
																											ProjectTemplatePlaceholderType.SrcLangIso2,
																											ProjectTemplatePlaceholderType.SrcLangIso3,
																											ProjectTemplatePlaceholderType.SourceLanguageLcid,
																											ProjectTemplatePlaceholderType.TrgLangIso2,
																											ProjectTemplatePlaceholderType.TrgLangIso3,
																											ProjectTemplatePlaceholderType.TargetLanguageLcid,
																											ProjectTemplatePlaceholderType.LanguageCounter,
																											ProjectTemplatePlaceholderType.DateAsYYMMDD,
																											ProjectTemplatePlaceholderType.DateAsMMDDYY,
																											ProjectTemplatePlaceholderType.DateAsDDMMYY,
																											ProjectTemplatePlaceholderType.TrgLangListIso2,
																											ProjectTemplatePlaceholderType.TrgLangListIso3,
																											ProjectTemplatePlaceholderType.TargetLanguageListLcid
																										},
																										placeholders));

			// Each checkbox mirrors one bit of the MetaMatchType mask; for example Project|Domain
			// checks cbTBProject and cbTBDomain and leaves the other two clear.
			cbTBProject.Checked = ((templateRes.MetaMatchType & TemplateResourceMetaMatchType.Project) == TemplateResourceMetaMatchType.Project);
			cbTBClient.Checked = ((templateRes.MetaMatchType & TemplateResourceMetaMatchType.Client) == TemplateResourceMetaMatchType.Client);
			cbTBSubject.Checked = ((templateRes.MetaMatchType & TemplateResourceMetaMatchType.Subject) == TemplateResourceMetaMatchType.Subject);
			cbTBDomain.Checked = ((templateRes.MetaMatchType & TemplateResourceMetaMatchType.Domain) == TemplateResourceMetaMatchType.Domain);

			cbUseInQA.Checked = !templateRes.ExcludeAutomaticallyAddedTBsFromQA;

			bool showAddMissingLanguagesControls = true;
			// The missing-languages option is shown for local use or for a server that meets the
			// minimum version; otherwise it is hidden and its space is given to the selector.
			if (Defines.IsMyComputerUrl(serverUrl) || ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.MissingTBLangsInTemplates, serverUrl))
			{
				cbAddMissingLanguages.Checked = templateData.ProjectTBsEx.AddMissingLanguages;
			}
			else
			{
				showAddMissingLanguagesControls = false;
				gpAddMissingLanguages.Visible = false;
				cbAddMissingLanguages.Visible = false;
				// With the designer positions, 452 - 392 = 60: the link moves down to 452 and the
				// selector grows from 242 to 302 pixels, filling the hidden controls' area.
				int adjustHeight = cbAddMissingLanguages.Top - llAddTB.Top;
				llAddTB.Top += adjustHeight;
				ehTermbaseSelector.Height += adjustHeight;
			}

			// Runs after the naming rule is initialized so the language placeholders get current
			// values.
			updateLangCodesInNamingRule();

			List<TermbaseInfo> allTermbasesList = new List<TermbaseInfo>();
			List<TermbaseInfo> projectTermbasesList = new List<TermbaseInfo>();

			if (string.IsNullOrEmpty(serverUrl))
			{
				// We'll list local term bases. 

				foreach (var info in TBFunctions.Registry.GetAllInfos())
				{
					// Term bases restricted to a project are not offered.
					if (info.RestrictedProjectId.Equals(Guid.Empty))
					{
						// The fifth argument is true when the term base has a URL other than
						// serverUrl; since serverUrl is empty here, any non-empty URL sets it.
						allTermbasesList.Add(new TermbaseInfo(info.Guid, info.Name, info.Languages.Cast<string>().ToList(), info.Url, !string.IsNullOrEmpty(info.Url) && info.Url != (serverUrl ?? string.Empty), true));
					}
				}
			}
			else
			{
				// We'll list term bases on the server.

				var allTermbases = TBFunctions.ListRemoteTBs(serverUrl, new HeavyResourceFilterInfo { OnlyPublished = true });
				// Only published term bases were requested from the server.
				foreach (TBGlobalInfo tb in allTermbases.GlobalInfos)
				{
					allTermbasesList.Add(new TermbaseInfo(tb.Guid, tb.Name, tb.Languages.Cast<string>().ToList(), serverUrl, false, true));
				}
			}
			
			foreach (TemplateTBResourceInfo projectTB in templateData.ProjectTBsEx.Resources)
			{
				// SingleOrDefault throws if the listing holds two entries with the same id.
				var existingTerm = allTermbasesList.SingleOrDefault(atb => atb.Id.Equals(projectTB.ResourceId));
				if (existingTerm != null)
				{
					projectTermbasesList.Add(existingTerm);
					// UseInQA is set on the shared object, so the entry in allTermbasesList shows
					// the template's QA setting too.
					existingTerm.UseInQA = !projectTB.ExcludeFromQA;
				}
				else
				{
					// Template term bases not found in the listing are still shown, built from the
					// data saved in the template.
					projectTermbasesList.Add(new TermbaseInfo(projectTB.ResourceId, projectTB.ResourceName, projectTB.Languages,
						projectTB.Url,
						!string.IsNullOrEmpty(projectTB.Url) && projectTB.Url != (serverUrl ?? string.Empty),
						!projectTB.ExcludeFromQA));
				}
			}

			// The selector reports each change of the project list through
			// onProjectTermbasesChanged.
			termbaseSelector = new TermbaseSelectorView(new TermbaseSelectorContentInfo(showAddMissingLanguagesControls, allTermbasesList, projectTermbasesList, onProjectTermbasesChanged));
			ehTermbaseSelector.Child = termbaseSelector;

			initialized = true;
			initializing = false;
		}

		public void UnInit()
		{
			// Releases the hosted WPF selector; the host field is cleared afterwards.
			ElementHostHelper.DisposeElementHost(ehTermbaseSelector);
			ehTermbaseSelector = null;
		}

		#endregion

		#region Event handlers

		private void cbTBMeta_CheckedChanged(object sender, EventArgs e)
		{
			if (initializing) { return; }

			// The mask is rebuilt from None using all four boxes, so one handler serves every
			// checkbox whichever one changed.
			templateData.ProjectTBsEx.MetaMatchType = TemplateResourceMetaMatchType.None;

			if (cbTBProject.Checked) { templateData.ProjectTBsEx.MetaMatchType |= TemplateResourceMetaMatchType.Project; }
			if (cbTBClient.Checked) { templateData.ProjectTBsEx.MetaMatchType |= TemplateResourceMetaMatchType.Client; }
			if (cbTBSubject.Checked) { templateData.ProjectTBsEx.MetaMatchType |= TemplateResourceMetaMatchType.Subject; }
			if (cbTBDomain.Checked) { templateData.ProjectTBsEx.MetaMatchType |= TemplateResourceMetaMatchType.Domain; }
		}

		/// <summary>
		/// Replaces the placeholders that use language codes by their correct values as seen right now.
		/// </summary>
		private void updateLangCodesInNamingRule()
		{
			// Source language
			var srcLang = new Language(templateData.ProjectLanguages.SourceLanguage);
			// LangCode gives the three-letter code, which is then mapped to its two-letter form.
			string srcLangIso3 = srcLang.LangCode;
			string srcLangIso2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(srcLangIso3);
			phcTBNamingRule.UpdatePlaceholderValue("SrcLangIso2", srcLangIso2);
			phcTBNamingRule.UpdatePlaceholderValue("SrcLangIso3", srcLangIso3);
			//... Target language
			string trgLangIso3 = string.Empty;
			string trgLangIso2 = string.Empty;
			// With no target languages, the single-target placeholders become empty strings.
			if (templateData.ProjectLanguages.TargetLanguages.Count > 0)
			{
				var trgLang = new Language(templateData.ProjectLanguages.TargetLanguages.First());
				trgLangIso3 = trgLang.LangCode;
				trgLangIso2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(trgLangIso3);
			}

			// List placeholders join all targets with "-", so targets A and B give "A-B"; the
			// three-letter list uses the stored entries unchanged.
			string trgLangListIso3 = string.Join("-", this.templateData.ProjectLanguages.TargetLanguages.ToArray());
			string trgLangListIso2 = string.Join("-", this.templateData.ProjectLanguages.TargetLanguages.Select(l => LanguageData.GetIsoCode2LetterFromIsoCode3Letter(l)));

			phcTBNamingRule.UpdatePlaceholderValue("TrgLangIso2", trgLangIso2);
			phcTBNamingRule.UpdatePlaceholderValue("TrgLangIso3", trgLangIso3);
			phcTBNamingRule.UpdatePlaceholderValue("TrgLangListIso2", trgLangListIso2);
			phcTBNamingRule.UpdatePlaceholderValue("TrgLangListIso3", trgLangListIso3);
		}

		private void llAddTB_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (string.IsNullOrEmpty(serverUrl))
			{
				// When the activation check reports that activation is needed, no dialog is
				// opened.
				if (ActivationChecker.NeedsActivation(12)) { return; }

				// Dialog preset for a local term base with a default name and the current Windows
				// user.
				var pai = new TBGlobalInfo(ResourceType.Local, RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.DefaultName"), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, SystemInformation.UserName, string.Empty, string.Empty, false, false, true, false);

				using (var tbCreateForm = new TBCreateForm())
				{
					tbCreateForm.LocalMode = true; //we are not setting it to false so that the control will disable the server tab in this mode
					tbCreateForm.ServerUrl = serverUrl; //prepare where do we want to create the TB in case if the user switches to server mode in the dialog
					tbCreateForm.HandleCommit = createTermbase;
					tbCreateForm.ShowDialog(false, true, pai, LanguageData.Languages, new string[0]);
				}
			}
			else // Server mode
			{
				var pai = new TBGlobalInfo(ResourceType.Remote, RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.DefaultName"), string.Empty, serverUrl, string.Empty, string.Empty, string.Empty, SystemInformation.UserName, string.Empty, string.Empty, false, false, true, false);

				using (var tbCreateForm = new TBCreateForm())
				{
					tbCreateForm.LocalMode = false;
					tbCreateForm.ServerUrl = serverUrl;
					tbCreateForm.HandleCommit = createTermbase;
					// The second dialog argument is the result of a server authorization check for
					// this server URL.
					tbCreateForm.ShowDialog(false, Common.Application.AuthCodeHandler.GetServerAuthCode(4200, serverUrl) == 1, pai, LanguageData.Languages, new string[0]);
				}
			}
		}

		private void onProjectTermbasesChanged(List<TermbaseInfo> projectTermbases)
		{
			// Replaces the whole resource list; Rank is the position in the selector list, so A,
			// B, C get ranks 0, 1, 2.
			templateData.ProjectTBsEx.Resources = projectTermbases.Select((ptb) =>
			{
				var result = new TemplateTBResourceInfo();
				result.ResourceId = ptb.Id;
				result.ResourceName = ptb.Name;
				result.Languages = ptb.Languages;
				result.Rank = projectTermbases.IndexOf(ptb);
				// URL is stored only when it differs from serverUrl; term bases on the template's
				// own server keep null.
				result.Url = ptb.Url != serverUrl ? ptb.Url : null;
				result.ExcludeFromQA = !ptb.UseInQA;
				return result;
			}).ToList();
		}

		private bool createTermbase(TBCreateForm dialog)
		{
			if (dialog.LocalMode)
			{
				try
				{
					// Creates the term base locally from the dialog input; failures are reported
					// below and false is returned.
					TBGlobalInfo info = TBFunctions.CreateLocal(dialog.Info);

					// The new local term base is added to the selector only in local mode.
					if (string.IsNullOrEmpty(serverUrl))
					{
						termbaseSelector.AddCreatedTermbase(new TermbaseInfo(info.Guid, info.Name, info.Languages.Cast<string>().ToList(), info.Url, false, true));
					}

					return true;
				}
				catch (Exception ex)
				{
					ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Termbase.ErrorCreatingTB.Text", true);
				}

				return false;
			}
			else //server
			{
				try
				{
					// Created and published as Master, then relabelled RemoteMaster for the local
					// counterpart added to the selector.
					dialog.Info.TBType = TBType.Master;
					dialog.Info.Guid = RemotingObjectFactory.GetServerTermbaseManager(dialog.ServerUrl, RemotingGuiBehavior.Default).CreateAndPublish(dialog.Info, null);

					// We must return the local term base, as callers further down expect local term bases, and the PublishedTermBaseCache on the server
					// is always involved in local access.
					// Create a local counterpart to the remote term base. 
					dialog.Info.TBType = TBType.RemoteMaster;
					termbaseSelector.AddCreatedTermbase(new TermbaseInfo(dialog.Info.Guid, dialog.Info.Name, dialog.Info.Languages.Cast<string>().ToList(), dialog.Info.Url, false, true));
					return true;
				}
				catch (Exception ex)
				{
					ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Termbase.ErrorCreatingTBOnServer.Text", true);
				}

				return false;
			}
		}
		#endregion

		private void phcTBNamingRule_NamingRuleChanged(object sender, EventArgs e)
		{
			if (initializing) { return; }

			// The stored rule is trimmed of surrounding whitespace.
			templateData.ProjectTBsEx.NamingRule = phcTBNamingRule.NamingRule.Trim();
		}

		private void cbUseInQA_CheckedChanged(object sender, System.EventArgs e)
		{
			if (initializing) { return; }

			// Stored inverted: checked means the automatically added term bases are used in QA.
			templateData.ProjectTBsEx.ExcludeAutomaticallyAddedTBsFromQA = !cbUseInQA.Checked;
		}

		private void cbAddMissingLanguages_CheckedChanged(object sender, System.EventArgs e)
		{
			if (initializing) { return; }

			templateData.ProjectTBsEx.AddMissingLanguages = cbAddMissingLanguages.Checked;
		}

		private void initTooltips()
		{
			// Registering the tooltip in components lets Dispose release it; the container is
			// created if the designer code made none.
			var tooltip = new ToolTip(components ?? (components = new Container()));
			tooltip.AutoPopDelay = 20000;
			tooltip.InitialDelay = 1000;
			tooltip.ReshowDelay = 500;
			tooltip.Popup += onToolTipPopup;

			tooltip.SetToolTip(cbUseInQA, RentaZoResourceManager.Instance.GetString("ProjectTemplateTBEditorControl.UseInQACheckbox.Tooltip"));
			tooltip.SetToolTip(cbAddMissingLanguages, RentaZoResourceManager.Instance.GetString("ProjectTemplateTBEditorControl.AddMissingLanguages.Tooltip"));
		}

		private void onToolTipPopup(object sender, PopupEventArgs e)
		{
			// Only this tooltip gets a precomputed size.
			if (e.AssociatedControl == cbAddMissingLanguages)
			{
				// So that the tooltip don't jump around a bit depending on instantly or lazily resizing a tooltip. It might be better to make it really multi-line
				// in the resx, but I'm not sure then the passage text would reflow if we resize the tooltip.
				using (var graphics = Graphics.FromHwnd(cbAddMissingLanguages.Handle))
				{
					// Text is measured with word wrapping to at most 640 pixels wide, and that
					// size is applied before the tooltip shows.
					var textSize = TextRenderer.MeasureText(graphics,
						RentaZoResourceManager.Instance.GetString("ProjectTemplateTBEditorControl.AddMissingLanguages.Tooltip"), System.Windows.Forms.Control.DefaultFont,
						new Size(640, Int32.MinValue), TextFormatFlags.Internal | TextFormatFlags.WordBreak);
					e.ToolTipSize = textSize;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Releases the tooltip and other components held in the container.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: a four-column grid holds the naming rule and the metadata checkboxes,
		/// with section headers, the WPF host, the create link and the missing-languages controls
		/// below; the handlers above are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTBNamingRule = new System.Windows.Forms.Label();
			this.lblAutoAddTBWithMetaMatch = new System.Windows.Forms.Label();
			this.cbTBProject = new System.Windows.Forms.CheckBox();
			this.cbTBClient = new System.Windows.Forms.CheckBox();
			this.cbTBSubject = new System.Windows.Forms.CheckBox();
			this.cbTBDomain = new System.Windows.Forms.CheckBox();
			this.llAddTB = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.ehTermbaseSelector = new System.Windows.Forms.Integration.ElementHost();
			this.tlpTB = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cbUseInQA = new System.Windows.Forms.CheckBox();
			this.gpAddTBsIndividually = new RentaZo.Controls.GradientPanel();
			this.lblAddTBsIndividually = new System.Windows.Forms.Label();
			this.gpAddTBsAutomatically = new RentaZo.Controls.GradientPanel();
			this.lblAddTBsAutomatically = new System.Windows.Forms.Label();
			this.gpAddMissingLanguages = new RentaZo.Controls.GradientPanel();
			this.lblAddMissingLanguages = new System.Windows.Forms.Label();
			this.cbAddMissingLanguages = new System.Windows.Forms.CheckBox();
			this.phcTBNamingRule = new RentaZo.Controls.PlaceholderControl();
			this.tlpTB.SuspendLayout();
			this.panel1.SuspendLayout();
			this.gpAddTBsIndividually.SuspendLayout();
			this.gpAddTBsAutomatically.SuspendLayout();
			this.gpAddMissingLanguages.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTBNamingRule
			// 
			this.lblTBNamingRule.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTBNamingRule.Location = new System.Drawing.Point(0, 0);
			this.lblTBNamingRule.Margin = new System.Windows.Forms.Padding(0);
			this.lblTBNamingRule.Name = "lblTBNamingRule";
			this.lblTBNamingRule.Size = new System.Drawing.Size(301, 32);
			this.lblTBNamingRule.TabIndex = 0;
			this.lblTBNamingRule.Text = "Term base naming rule (use existing or create new)";
			// 
			// lblAutoAddTBWithMetaMatch
			// 
			this.tlpTB.SetColumnSpan(this.lblAutoAddTBWithMetaMatch, 2);
			this.lblAutoAddTBWithMetaMatch.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblAutoAddTBWithMetaMatch.Location = new System.Drawing.Point(331, 0);
			this.lblAutoAddTBWithMetaMatch.Margin = new System.Windows.Forms.Padding(0);
			this.lblAutoAddTBWithMetaMatch.Name = "lblAutoAddTBWithMetaMatch";
			this.lblAutoAddTBWithMetaMatch.Size = new System.Drawing.Size(301, 32);
			this.lblAutoAddTBWithMetaMatch.TabIndex = 1;
			this.lblAutoAddTBWithMetaMatch.Text = "Automatically add term bases that match the metadata of the project";
			// 
			// cbTBProject
			// 
			this.cbTBProject.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbTBProject.Location = new System.Drawing.Point(334, 35);
			this.cbTBProject.Name = "cbTBProject";
			this.cbTBProject.Size = new System.Drawing.Size(144, 20);
			this.cbTBProject.TabIndex = 2;
			this.cbTBProject.Text = "Project";
			this.cbTBProject.UseVisualStyleBackColor = true;
			this.cbTBProject.CheckedChanged += new System.EventHandler(this.cbTBMeta_CheckedChanged);
			// 
			// cbTBClient
			// 
			this.cbTBClient.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbTBClient.Location = new System.Drawing.Point(484, 35);
			this.cbTBClient.Name = "cbTBClient";
			this.cbTBClient.Size = new System.Drawing.Size(145, 20);
			this.cbTBClient.TabIndex = 3;
			this.cbTBClient.Text = "Client";
			this.cbTBClient.UseVisualStyleBackColor = true;
			this.cbTBClient.CheckedChanged += new System.EventHandler(this.cbTBMeta_CheckedChanged);
			// 
			// cbTBSubject
			// 
			this.cbTBSubject.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbTBSubject.Location = new System.Drawing.Point(484, 61);
			this.cbTBSubject.Name = "cbTBSubject";
			this.cbTBSubject.Size = new System.Drawing.Size(145, 20);
			this.cbTBSubject.TabIndex = 5;
			this.cbTBSubject.Text = "Subject";
			this.cbTBSubject.UseVisualStyleBackColor = true;
			this.cbTBSubject.CheckedChanged += new System.EventHandler(this.cbTBMeta_CheckedChanged);
			// 
			// cbTBDomain
			// 
			this.cbTBDomain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbTBDomain.Location = new System.Drawing.Point(334, 61);
			this.cbTBDomain.Name = "cbTBDomain";
			this.cbTBDomain.Size = new System.Drawing.Size(144, 20);
			this.cbTBDomain.TabIndex = 4;
			this.cbTBDomain.Text = "Domain";
			this.cbTBDomain.UseVisualStyleBackColor = true;
			this.cbTBDomain.CheckedChanged += new System.EventHandler(this.cbTBMeta_CheckedChanged);
			// 
			// llAddTB
			// 
			this.llAddTB.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llAddTB.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.llAddTB.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.llAddTB.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llAddTB.LinkArea = new System.Windows.Forms.LinkArea(0, 21);
			this.llAddTB.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.llAddTB.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llAddTB.Location = new System.Drawing.Point(8, 392);
			this.llAddTB.Name = "llAddTB";
			this.llAddTB.Size = new System.Drawing.Size(300, 20);
			this.llAddTB.TabIndex = 1;
			this.llAddTB.TabStop = true;
			this.llAddTB.Text = "Create new term base";
			this.llAddTB.UseCompatibleTextRendering = true;
			this.llAddTB.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llAddTB.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llAddTB_LinkClicked);
			// 
			// ehTermbaseSelector
			// 
			this.ehTermbaseSelector.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.ehTermbaseSelector.Location = new System.Drawing.Point(4, 146);
			this.ehTermbaseSelector.Name = "ehTermbaseSelector";
			this.ehTermbaseSelector.Size = new System.Drawing.Size(632, 242);
			this.ehTermbaseSelector.TabIndex = 0;
			this.ehTermbaseSelector.Text = "ehTermbaseSelector";
			this.ehTermbaseSelector.Child = null;
			// 
			// tlpTB
			// 
			this.tlpTB.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tlpTB.ColumnCount = 4;
			this.tlpTB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpTB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tlpTB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tlpTB.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tlpTB.Controls.Add(this.lblTBNamingRule, 0, 0);
			this.tlpTB.Controls.Add(this.lblAutoAddTBWithMetaMatch, 2, 0);
			this.tlpTB.Controls.Add(this.cbTBProject, 2, 1);
			this.tlpTB.Controls.Add(this.cbTBSubject, 3, 2);
			this.tlpTB.Controls.Add(this.cbTBClient, 3, 1);
			this.tlpTB.Controls.Add(this.cbTBDomain, 2, 2);
			this.tlpTB.Controls.Add(this.panel1, 0, 1);
			this.tlpTB.Location = new System.Drawing.Point(4, 28);
			this.tlpTB.Name = "tlpTB";
			this.tlpTB.RowCount = 3;
			this.tlpTB.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpTB.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpTB.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpTB.Size = new System.Drawing.Size(632, 80);
			this.tlpTB.TabIndex = 11;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cbUseInQA);
			this.panel1.Controls.Add(this.phcTBNamingRule);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 32);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.tlpTB.SetRowSpan(this.panel1, 2);
			this.panel1.Size = new System.Drawing.Size(301, 52);
			this.panel1.TabIndex = 7;
			// 
			// cbUseInQA
			// 
			this.cbUseInQA.Location = new System.Drawing.Point(3, 27);
			this.cbUseInQA.Name = "cbUseInQA";
			this.cbUseInQA.Size = new System.Drawing.Size(160, 23);
			this.cbUseInQA.TabIndex = 1;
			this.cbUseInQA.Text = "Use in QA";
			this.cbUseInQA.UseVisualStyleBackColor = true;
			this.cbUseInQA.CheckedChanged += new System.EventHandler(this.cbUseInQA_CheckedChanged);
			// 
			// gpAddTBsIndividually
			// 
			this.gpAddTBsIndividually.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gpAddTBsIndividually.BackEndColor = System.Drawing.Color.FromArgb(175, 180, 210);
			this.gpAddTBsIndividually.BackStartColor = System.Drawing.Color.White;
			this.gpAddTBsIndividually.Controls.Add(this.lblAddTBsIndividually);
			this.gpAddTBsIndividually.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Linear;
			this.gpAddTBsIndividually.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.gpAddTBsIndividually.Location = new System.Drawing.Point(0, 118);
			this.gpAddTBsIndividually.Name = "gpAddTBsIndividually";
			this.gpAddTBsIndividually.Size = new System.Drawing.Size(640, 22);
			this.gpAddTBsIndividually.TabIndex = 10;
			// 
			// lblAddTBsIndividually
			// 
			this.lblAddTBsIndividually.BackColor = System.Drawing.Color.Transparent;
			this.lblAddTBsIndividually.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblAddTBsIndividually.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAddTBsIndividually.Location = new System.Drawing.Point(0, 0);
			this.lblAddTBsIndividually.Name = "lblAddTBsIndividually";
			this.lblAddTBsIndividually.Size = new System.Drawing.Size(640, 22);
			this.lblAddTBsIndividually.TabIndex = 0;
			this.lblAddTBsIndividually.Text = "Add term bases individually";
			this.lblAddTBsIndividually.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gpAddTBsAutomatically
			// 
			this.gpAddTBsAutomatically.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gpAddTBsAutomatically.BackEndColor = System.Drawing.Color.FromArgb(175, 180, 210);
			this.gpAddTBsAutomatically.BackStartColor = System.Drawing.Color.White;
			this.gpAddTBsAutomatically.Controls.Add(this.lblAddTBsAutomatically);
			this.gpAddTBsAutomatically.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Linear;
			this.gpAddTBsAutomatically.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.gpAddTBsAutomatically.Location = new System.Drawing.Point(0, 0);
			this.gpAddTBsAutomatically.Name = "gpAddTBsAutomatically";
			this.gpAddTBsAutomatically.Size = new System.Drawing.Size(640, 22);
			this.gpAddTBsAutomatically.TabIndex = 9;
			// 
			// lblAddTBsAutomatically
			// 
			this.lblAddTBsAutomatically.BackColor = System.Drawing.Color.Transparent;
			this.lblAddTBsAutomatically.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblAddTBsAutomatically.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAddTBsAutomatically.Location = new System.Drawing.Point(0, 0);
			this.lblAddTBsAutomatically.Name = "lblAddTBsAutomatically";
			this.lblAddTBsAutomatically.Size = new System.Drawing.Size(640, 22);
			this.lblAddTBsAutomatically.TabIndex = 0;
			this.lblAddTBsAutomatically.Text = "Add term bases automatically";
			this.lblAddTBsAutomatically.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gpAddMissingLanguages
			// 
			this.gpAddMissingLanguages.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gpAddMissingLanguages.BackEndColor = System.Drawing.Color.FromArgb(175, 180, 210);
			this.gpAddMissingLanguages.BackStartColor = System.Drawing.Color.White;
			this.gpAddMissingLanguages.Controls.Add(this.lblAddMissingLanguages);
			this.gpAddMissingLanguages.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Linear;
			this.gpAddMissingLanguages.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.gpAddMissingLanguages.Location = new System.Drawing.Point(0, 424);
			this.gpAddMissingLanguages.Name = "gpAddMissingLanguages";
			this.gpAddMissingLanguages.Size = new System.Drawing.Size(640, 22);
			this.gpAddMissingLanguages.TabIndex = 12;
			// 
			// lblAddMissingLanguages
			// 
			this.lblAddMissingLanguages.BackColor = System.Drawing.Color.Transparent;
			this.lblAddMissingLanguages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblAddMissingLanguages.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAddMissingLanguages.Location = new System.Drawing.Point(0, 0);
			this.lblAddMissingLanguages.Name = "lblAddMissingLanguages";
			this.lblAddMissingLanguages.Size = new System.Drawing.Size(640, 22);
			this.lblAddMissingLanguages.TabIndex = 0;
			this.lblAddMissingLanguages.Text = "Add missing languages";
			this.lblAddMissingLanguages.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbAddMissingLanguages
			// 
			this.cbAddMissingLanguages.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbAddMissingLanguages.Location = new System.Drawing.Point(3, 452);
			this.cbAddMissingLanguages.Name = "cbAddMissingLanguages";
			this.cbAddMissingLanguages.Size = new System.Drawing.Size(632, 23);
			this.cbAddMissingLanguages.TabIndex = 13;
			this.cbAddMissingLanguages.Text = "Automatically add missing project languages to term bases";
			this.cbAddMissingLanguages.UseVisualStyleBackColor = true;
			this.cbAddMissingLanguages.CheckedChanged += new System.EventHandler(this.cbAddMissingLanguages_CheckedChanged);
			// 
			// phcTBNamingRule
			// 
			this.phcTBNamingRule.Dock = System.Windows.Forms.DockStyle.Fill;
			this.phcTBNamingRule.Location = new System.Drawing.Point(0, 0);
			this.phcTBNamingRule.MaxLength = int.MaxValue;
			this.phcTBNamingRule.Name = "phcTBNamingRule";
			this.phcTBNamingRule.Size = new System.Drawing.Size(301, 48);
			this.phcTBNamingRule.TabIndex = 0;
			this.phcTBNamingRule.NamingRuleChanged += new System.EventHandler(this.phcTBNamingRule_NamingRuleChanged);
			// 
			// ProjectTemplateTBEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbAddMissingLanguages);
			this.Controls.Add(this.gpAddMissingLanguages);
			this.Controls.Add(this.tlpTB);
			this.Controls.Add(this.gpAddTBsIndividually);
			this.Controls.Add(this.gpAddTBsAutomatically);
			this.Controls.Add(this.llAddTB);
			this.Controls.Add(this.ehTermbaseSelector);
			this.Name = "ProjectTemplateTBEditorControl";
			this.Size = new System.Drawing.Size(640, 480);
			this.tlpTB.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.gpAddTBsIndividually.ResumeLayout(false);
			this.gpAddTBsAutomatically.ResumeLayout(false);
			this.gpAddMissingLanguages.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
#pragma warning restore RentaZo010 // Access to a localized RESX resource by direct string literal.
