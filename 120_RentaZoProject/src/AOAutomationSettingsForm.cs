/*
 * Lets the user edit per-language-pair machine translation automation settings for a project,
 * working on the passed-in SendToAOSettings object in place. OnLoad checks for a server URL and
 * project languages, connects to the server and fills the pair combo box. Picking a pair points
 * selectedSettings at that pair's entry, and the checkbox and the options control's
 * SettingsChanged handler write into it. On OK, OnClosing blocks closing while any enabled pair is
 * incomplete. On Cancel, it puts back the pair list from the clone taken in the constructor.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Networking.Common.AsiaOnlineMT;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ServerProject;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Utils.Gui;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
	public partial class AOAutomationSettingsForm : Form
	{
		private readonly string serverUrl;
		private readonly TemplateProjectLanguages projectLanguages;

		private IServerProjectManager serverProjectManager;
		private IServerAsiaOnlineManager asiaOnlineManager;

		/// <summary>
		/// Edited in place, so the caller sees changes as they are made.
		/// </summary>
		private SendToAOSettings settings;
		private readonly SendToAOSettings originalSettings;
		/// <summary>
		/// The entry for the pair shown in the combo box, and the target of every edit; it is null
		/// until a pair is first selected.
		/// </summary>
		private SendToAOSettingsForLanguagePair selectedSettings;

		public AOAutomationSettingsForm(string serverUrl, SendToAOSettings settings,
			TemplateProjectLanguages projectLanguages)
		{
			InitializeComponent();

			// In design mode the method returns early and leaves the fields unset.
			if (DesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.serverUrl = serverUrl;
			this.settings = settings;
			// The snapshot is taken before any edit, so Cancel can restore the language pair list.
			this.originalSettings = settings.Clone() as SendToAOSettings;
			this.projectLanguages = projectLanguages;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			string caption;
			string text;

			// Without a server URL, the settings can't be edited. The method disables every input
			// and returns before any remote call.
			if (string.IsNullOrEmpty(serverUrl))
			{
				caption = RentaZoResourceManager.Instance.GetString("AOAutomationSettingsForm.MessageBox.Caption");
				text = RentaZoResourceManager.Instance.GetString("AOAutomationSettingsForm.EditLocally.Text");
				MessageBox.Show(this, text, caption,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				cbLanguagePair.Enabled = false;
				cbEnableLanguagePair.Enabled = false;
				llDisableAllLanguagePairs.Enabled = false;
				aoOptionsControl.Enabled = false;
				return;
			}
			// A pair needs a source and at least one target. Otherwise the combo box would have no
			// items to bind.
			if (projectLanguages.SourceLanguage == null || projectLanguages.TargetLanguages.Count == 0)
			{
				caption = RentaZoResourceManager.Instance.GetString("AOAutomationSettingsForm.MessageBox.Caption");
				text = RentaZoResourceManager.Instance.GetString("AOAutomationSettingsForm.MissingLanguages.Text");
				MessageBox.Show(this, text, caption,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				cbLanguagePair.Enabled = false;
				cbEnableLanguagePair.Enabled = false;
				llDisableAllLanguagePairs.Enabled = false;
				aoOptionsControl.Enabled = false;
				return;
			}

			serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
			asiaOnlineManager = RemotingObjectFactory.GetAsiaOnlineManager(serverUrl);

			var asiaOnlineConfig = asiaOnlineManager.GetConfig();
			// The options control is initialized before updateControls, because binding the combo
			// box selects a pair, and that passes the pair to this control.
			this.aoOptionsControl.Initialize(serverUrl, asiaOnlineConfig);

			this.updateControls();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Only OK is validated. Any other result falls through to the cancel branch.
			if (DialogResult == DialogResult.OK)
			{
				// Let's check and see if there are any language pairs that are set inconsistently.
				var invalidLanguagePairs = from s in settings.SettingsForLanguagePairs
										   where s.IsEnabled && !((s.SendEditedSegments || s.SendNotStartedOrFragAssSegments || s.SendPreTranslatedSegments)
										   && s.DomainCombinationCode != null && s.ProjectId != null)
										   select new LanguagePairDisplayRecord(s.SourceLanguage, s.TargetLanguage);
				if (invalidLanguagePairs.Count() > 0)
				{
					string caption = RentaZoResourceManager.Instance.GetString("AOAutomationSettingsForm.MessageBox.Caption");
					// The invalid pairs are joined with newlines into the localized message, one
					// "Source -> Target" per line.
					string text = string.Format(RentaZoResourceManager.Instance.GetString("AOAutomationSettingsForm.SettingsAreInvalid.Text"), string.Join("\n", invalidLanguagePairs.Select(lp => lp.ToString()).ToArray()));
					MessageBox.Show(this, text, caption,
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					// Cancelling the close keeps the dialog open so the user can correct the
					// listed pairs.
					e.Cancel = true;
				}
				else
					base.OnClosing(e);
			}
			else // CANCEL
			{
				base.OnClosing(e);
				// Reset settings.
				settings.SettingsForLanguagePairs = originalSettings.SettingsForLanguagePairs;
			}
		}

		/// <summary>
		/// Builds one display record per target language, each paired with the single source
		/// language. Binding selects the first record, which raises SelectedIndexChanged and loads
		/// that pair's settings.
		/// </summary>
		private void updateControls()
		{
			List<LanguagePairDisplayRecord> items = new List<LanguagePairDisplayRecord>();
			foreach (var target in this.projectLanguages.TargetLanguages)
				items.Add(new LanguagePairDisplayRecord(this.projectLanguages.SourceLanguage, target));
			this.cbLanguagePair.DataSource = items;
		}
		private void cbEnableLanguagePair_CheckedChanged(object sender, EventArgs e)
		{
			// The checkbox state is written to the selected pair's settings and also enables or
			// disables the options control.
			this.aoOptionsControl.Enabled = this.selectedSettings.IsEnabled = this.cbEnableLanguagePair.Checked;
		}

		private void cbLanguagePair_SelectedIndexChanged(object sender, EventArgs e)
		{
			LanguagePairDisplayRecord selectedLanguagePair = this.cbLanguagePair.SelectedItem as LanguagePairDisplayRecord;
			// Single throws unless exactly one settings entry matches both language codes, so
			// SettingsForLanguagePairs must hold one entry per project pair.
			this.selectedSettings = settings.SettingsForLanguagePairs.Single(s => s.SourceLanguage == selectedLanguagePair.SourceLanguage.LangCode &&
							 s.TargetLanguage == selectedLanguagePair.TargetLanguage.LangCode);
			this.cbEnableLanguagePair.Checked = this.aoOptionsControl.Enabled = this.selectedSettings.IsEnabled;
			// For example, this gives "Enable language pair (English -> German)", with ToString
			// supplying the pair text.
			this.cbEnableLanguagePair.Text = string.Format("{0}" + " (" + "{1})", "Enable language pair", selectedLanguagePair);
			this.aoOptionsControl.SetLanguagePairAndAutomationSettings(new LanguagePair(selectedLanguagePair.SourceLanguage, selectedLanguagePair.TargetLanguage),
																	   this.selectedSettings);
		}

		private void llDisableAllLanguagePairs_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Clears IsEnabled on every pair, not only the selected one. Unchecking the box then
			// disables the options control through CheckedChanged, if the box was checked.
			this.settings.SettingsForLanguagePairs.ForEach(s => s.IsEnabled = false);
			this.cbEnableLanguagePair.Checked = false;
		}

		/// <summary>
		/// Copies every option from the control into the selected pair's settings on each change.
		/// </summary>
		private void aoOptionsControl_SettingsChanged(object sender, EventArgs e)
		{
			this.selectedSettings.SendEditedSegments = this.aoOptionsControl.TranslateEditedRows;
			this.selectedSettings.SendNotStartedOrFragAssSegments = this.aoOptionsControl.TranslateNotStartedOnFragAssembledRows;
			this.selectedSettings.SendPreTranslatedSegments = this.aoOptionsControl.TranslatePreTranslatedRows;
			this.selectedSettings.PreTransMatchRate = this.aoOptionsControl.MatchRate;
			// When no domain combination is chosen, the code and name are both cleared. That makes
			// an enabled pair fail the check in OnClosing.
			if (this.aoOptionsControl.DomainCombination == null)
			{
				this.selectedSettings.DomainCombinationCode = null;
				this.selectedSettings.DomainCombinationName = null;
			}
			else
			{
				this.selectedSettings.DomainCombinationCode = this.aoOptionsControl.DomainCombination.DomainCombinationCode;
				this.selectedSettings.DomainCombinationName = this.aoOptionsControl.DomainCombination.DomainCombinationName;
			}
			this.selectedSettings.ProjectId = this.aoOptionsControl.ProjectId;
			this.selectedSettings.JobTimeout = this.aoOptionsControl.JobTimeout;
			this.selectedSettings.CreateBeforeSnapshot = this.aoOptionsControl.CreateBeforeSnapshot;
			this.selectedSettings.BeforeSnapshotComment = this.aoOptionsControl.BeforeSnapshotComment;
			this.selectedSettings.CreateAfterSnapshot = this.aoOptionsControl.CreateAfterSnapshot;
			this.selectedSettings.AfterSnapshotComment = this.aoOptionsControl.AfterSnapshotComment;
		}

		#region Helper Class
		/// <summary>
		/// Wraps a source and target language code as Language objects for the combo box. ToString
		/// supplies the text shown.
		/// </summary>
		class LanguagePairDisplayRecord
		{
			public readonly Language SourceLanguage;
			public readonly Language TargetLanguage;
			public LanguagePairDisplayRecord(string sourceLanguage, string targetLanguage)
			{
				this.SourceLanguage = new Language(sourceLanguage);
				this.TargetLanguage = new Language(targetLanguage);
			}

			public override string ToString()
			{
				return string.Format("{0} {1} {2}", this.SourceLanguage.DisplayName, "->", this.TargetLanguage.DisplayName);
			}
		}
		#endregion
	}
}
