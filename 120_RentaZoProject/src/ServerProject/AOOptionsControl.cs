/*
 * Binds a panel of per-language-pair options for sending rows to a remote translation manager and
 * exposes the chosen values as read-only properties. Initialize must run first, since it stores
 * the server URL and obtains the manager that SetLanguagePair queries for domain combinations,
 * project IDs and the default job timeout. SetLanguagePairAndAutomationSettings fills the lists
 * that way, then overwrites every control with saved settings. Every control's change event goes
 * to one handler, which raises SettingsChanged and enables or disables the dependent inputs.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.AsiaOnlineMT;
using RentaZo.Security;
using RentaZo.Activator.Common;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.ServerProject
{
	public partial class AOOptionsControl : UserControl
	{
		private IServerAsiaOnlineManager asiaOnlineManager;
		/// <summary>
		/// True only while saved settings are loaded, so the control changes made in code then do
		/// not raise SettingsChanged.
		/// </summary>
		private bool initializing = false;

		public event EventHandler SettingsChanged;

		public AOOptionsControl()
		{
			InitializeComponent();
			// Inside the designer, the constructor returns before localizing the texts.
			if (DesignHelper.IsDesigning()) return;

			ControlLocalizer.Instance.SetAllTexts(
				System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		private string serverUrl = null;
		private AsiaOnlineConfig configuration = null;

		public void Initialize(string serverUrl, AsiaOnlineConfig configuration) 
		{
			this.serverUrl = serverUrl;
			this.configuration = configuration;
			// SetLanguagePair calls methods on this manager, so Initialize has to run before it.
			asiaOnlineManager = RemotingObjectFactory.GetAsiaOnlineManager(serverUrl);
		}

		public void SetLanguagePair(LanguagePair languagePair)
		{
			// If the pair or either of its languages is null, no list or value changes and the
			// controls keep their current state.
			if (languagePair != null && languagePair.Source != null && languagePair.Target != null)
			{
				int languagePairCode = asiaOnlineManager.LookingForAOLanguagepairCode(languagePair.Source.LangCode,
					languagePair.Target.LangCode);
				AODomainCombination[] domCombs = asiaOnlineManager.ListDomainCombinations(languagePairCode);
				cbDomainCombination.DataSource = domCombs;
				if (cbDomainCombination.Items.Count > 0)
				{
					cbDomainCombination.SelectedIndex = 0;
				}

				if (ClientSessionManager.Instance.IsServerVersionMinimum(
					new RentaZoVersion(6, 2, 14), serverUrl))
				{
					int[] projectIds = asiaOnlineManager.GetProjectIds();
					cbProjectId.DataSource = projectIds;
					if (cbProjectId.Items.Count > 0)
					{
						cbProjectId.SelectedIndex = 0;
					}
				}
				else
				{
					cbProjectId.Enabled = false;
				}
				var config = asiaOnlineManager.GetConfig();
				if (config != null)
				{
					// Setting Value outside Minimum or Maximum throws ArgumentOutOfRangeException,
					// so the server's wait time is clamped to 1..1000 first: 0 becomes 1, and 2000
					// becomes 1000.
					if (nudJobTimeout.Minimum > config.WaitTime)
						nudJobTimeout.Value = nudJobTimeout.Minimum;
					else if (nudJobTimeout.Maximum < config.WaitTime)
						nudJobTimeout.Value = nudJobTimeout.Maximum;
					else
						nudJobTimeout.Value = config.WaitTime;
				}
				else
				{
					// With no configuration from the server, the timeout falls back to 10 hours.
					nudJobTimeout.Value = 10;
				}
			}
		}

		public void SetLanguagePairAndAutomationSettings(LanguagePair languagePair, 
			RentaZo.TranslationEnvironment.ProjectTemplate.SendToAOSettingsForLanguagePair automationSettings)
		{
			initializing = true;

			SetLanguagePair(languagePair);

			cbEdited.Checked = automationSettings.SendEditedSegments;
			cbNotStartedOrFragAss.Checked = automationSettings.SendNotStartedOrFragAssSegments;
			cbPreTranslated.Checked = automationSettings.SendPreTranslatedSegments;
			nudMatchRate.Value = automationSettings.PreTransMatchRate;
			if (automationSettings.DomainCombinationCode != null)
			{
				AODomainCombination newAODomainCombination = null;
				// This matches by code against the bound array; if no item matches,
				// newAODomainCombination stays null and the selection is cleared.
				foreach (AODomainCombination _AODomainCombination in (AODomainCombination[])cbDomainCombination.DataSource)
				{
					if(_AODomainCombination.DomainCombinationCode == automationSettings.DomainCombinationCode.Value)
					{
						newAODomainCombination = _AODomainCombination;
						break;
					}
				}
				cbDomainCombination.SelectedItem = newAODomainCombination;
			}
			else
			{
				cbDomainCombination.SelectedItem = null;
			}
			if (automationSettings.ProjectId != null)
			{
				// On servers older than 6.2.14 no list is bound, so the selection is cleared.
				if (cbProjectId.DataSource != null &&
					((int[])cbProjectId.DataSource).Contains(automationSettings.ProjectId.Value))
				{
					cbProjectId.SelectedItem = automationSettings.ProjectId.Value;
				}
				else
				{
					cbProjectId.SelectedItem = null;
				}
			}
			else
			{
				cbProjectId.SelectedItem = null;
			}
			nudJobTimeout.Value = automationSettings.JobTimeout;
			cbBeforeSnapshot.Checked = automationSettings.CreateBeforeSnapshot;
			tbBeforeComment.Text = automationSettings.BeforeSnapshotComment;
			cbAfterSnapshot.Checked = automationSettings.CreateAfterSnapshot;
			tbAfterComment.Text = automationSettings.AfterSnapshotComment;

			initializing = false;
		}

		public bool TranslateEditedRows { get { return cbEdited.Checked; } }
		public bool TranslateNotStartedOnFragAssembledRows { get { return cbNotStartedOrFragAss.Checked; } }
		public bool TranslatePreTranslatedRows { get { return cbPreTranslated.Checked; } }
		/// <summary>
		/// The designer sets no range for nudMatchRate, so NumericUpDown's default range of 0..100
		/// applies and the value always fits in a byte.
		/// </summary>
		public byte MatchRate { get { return (byte)nudMatchRate.Value; } }
		public AODomainCombination DomainCombination
		{
			get 
			{
				if (cbDomainCombination.SelectedItem != null)
				{
					return (AODomainCombination)cbDomainCombination.SelectedItem;
				}

				return null;
			}
		}
		public int? ProjectId
		{
			get
			{
				if (cbProjectId.SelectedItem != null)
				{
					return (int)cbProjectId.SelectedItem;
				}

				return null;
			}
		}
		public int JobTimeout { get { return (int)nudJobTimeout.Value; } }
		public bool CreateBeforeSnapshot { get { return cbBeforeSnapshot.Checked; } }
		public string BeforeSnapshotComment 
		{
			get
			{
				// An unchecked snapshot box yields null, so any text left in the disabled comment
				// box is ignored.
				if (!cbBeforeSnapshot.Checked)
					return null;
				return tbBeforeComment.Text;
			}
		}
		public bool CreateAfterSnapshot { get { return cbAfterSnapshot.Checked; } }
		public string AfterSnapshotComment
		{
			get
			{
				if (!cbAfterSnapshot.Checked)
					return null;
				return tbAfterComment.Text;
			}
		}

		private void onSettingsCheckedChanged(object sender, EventArgs e)
		{
			// SettingsChanged is raised before the enabling below and only when initializing is
			// false.
			if (!initializing && SettingsChanged != null)
				SettingsChanged(sender, e);
			// This enabling runs even while initializing, so loading saved settings still leaves
			// each comment box and the match rate spinner enabled to match its checkbox.
			if (sender == cbBeforeSnapshot)
				tbBeforeComment.Enabled = cbBeforeSnapshot.Checked;
			else if (sender == cbAfterSnapshot)
				tbAfterComment.Enabled = cbAfterSnapshot.Checked;
			else if (sender == cbPreTranslated)
				nudMatchRate.Enabled = cbPreTranslated.Checked;
		}
	}
}
