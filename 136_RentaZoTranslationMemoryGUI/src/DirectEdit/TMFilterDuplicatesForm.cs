/*
 * A dialog for the duplicate filter in a translation memory: it loads the saved filter settings
 * from LookupSettings into radio buttons, check boxes, a priority list and a user grid, lets the
 * user edit them, and on OK writes them back and saves. The constructor builds the controls,
 * localizes them, wires the case-sensitivity handler for the two target-based modes and then calls
 * initControls. The main-entry priority is kept as four digits in masterPriorityValues, and a
 * string array is rebuilt from it for display. The preferred and unpreferred user lists feed a
 * two-column grid. DuplicateRemovalOptions packs the current choices into a bit mask for callers,
 * and button clicks send telemetry events with a snapshot of the state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents;
using RentaZo.Utils.Gui.CommonControls;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
	public class TMFilterDuplicatesForm : Form
	{
		private List<string> masterPriorityLocalizedNames = new List<string>();
		/// <summary>
		/// Display strings for lstPriority, rebuilt in place by updatePriorityListSource whenever
		/// masterPriorityValues changes order.
		/// </summary>
		private string[] masterPriorityLstSource = new string[TMDuplMasterPriorityValues.Count];
		/// <summary>
		/// Preferred user names, filled from settings in initControls and edited by the Add and
		/// Delete links; linkAdd removes a name from unprefUsers when it adds it here.
		/// </summary>
		private List<string> prefUsers = new List<string>();
		private List<string> unprefUsers = new List<string>();
		/// <summary>
		/// Priority digits 1 to 4 in display order; each digit minus one indexes
		/// masterPriorityLocalizedNames.
		/// </summary>
		private List<int> masterPriorityValues;
		/// <summary>
		/// Set only by the bool constructor, after initControls has run; while true,
		/// rbTargets_CheckedChanged leaves the case-sensitive box alone.
		/// </summary>
		private bool allowReverseLookup;

		private IRentazoTelemetryLogger TelemetryLogger;

		private IContainer components = null;
		private GroupBox grpFilterFor;
		private GroupBox grpSettings;
		private Button btnHelp;
		private Button btnOK;
		private Button btnCancel;
		private GroupBox grpMatching;
		private RadioButton rbTargetEquals;
		private RadioButton rbSEqualsRolesDifferent;
		private RadioButton rbSTEquals;
		private RadioButton rbSourceEquals;
		private CheckBox chkNoRole;
		private ListBox lstPriority;
		private Label lblUsers;
		private HorizontalLine horizontalLine1;
		private LinkLabelEx linkDelete;
		private LinkLabelEx linkAdd;
		private DataGridView dgvUsers;
		private DataGridViewTextBoxColumn colPreferredUsers;
		private DataGridViewTextBoxColumn colUnPreferresUsers;
		private Button btnMoveDown;
		private Button btnMoveUp;
		private Label lblChooseMasterEntry;
		private Panel panel1;
		private RadioButton rbMarkForMerging;
		private RadioButton rbMarkForDeletion;
		private Label lblForNotMasterDuplicates;
		private Panel panel2;
		private RadioButton rbCurrentUserDate;
		private RadioButton rbKeepMasterDate;
		private Label lblLastModifyingUser;
		private Panel panel3;
		private RadioButton rbMetaConcatenate;
		private RadioButton rbKeepMasterMetadata;
		private Label lblTextMetadata;
		private CheckBox chkSameContext;
		private CheckBox chkIgnoreWhitespace;
		private CheckBox chkIgnorePunctuation;
		private CheckBox chkCaseSensitive;
		private RadioButton rbTagPermissive;
		private RadioButton rbTagMedium;
		private RadioButton rbTagStrict;
		private Label label1;
		private RadioButton rbIgnoreTags;

		/// <summary>
		/// Builds the mask from the matching mode, tag strictness and check boxes; if no mode
		/// button is checked, the base stays 0. The punctuation and whitespace bits are set when
		/// those boxes are unchecked. Example: Source equals (128), Strict (|3 = 131), case
		/// sensitive (|4 = 135), punctuation ignored (no bit), whitespace not ignored (|16 = 151),
		/// no same context gives 151.
		/// </summary>
		public uint DuplicateRemovalOptions
		{
			get
			{
				uint num = 0U;
				if (this.rbSourceEquals.Checked)
				{
					num = 128U;
				}
				else if (this.rbTargetEquals.Checked)
				{
					num = 256U;
				}
				else if (this.rbSTEquals.Checked)
				{
					num = 384U;
				}
				else if (this.rbSEqualsRolesDifferent.Checked)
				{
					num = 192U;
				}
				// Tag bits stay zero when tags are ignored; checking rbIgnoreTags also unchecks
				// the strictness buttons, which share grpMatching.
				if (!this.rbIgnoreTags.Checked)
				{
					if (this.rbTagPermissive.Checked)
					{
						num |= 1U;
					}
					else if (this.rbTagMedium.Checked)
					{
						num |= 2U;
					}
					else if (this.rbTagStrict.Checked)
					{
						num |= 3U;
					}
				}
				if (this.chkCaseSensitive.Checked)
				{
					num |= 4U;
				}
				if (!this.chkIgnorePunctuation.Checked)
				{
					num |= 8U;
				}
				if (!this.chkIgnoreWhitespace.Checked)
				{
					num |= 16U;
				}
				if (this.chkSameContext.Checked)
				{
					num |= 32U;
				}
				return num;
			}
		}

		/// <summary>
		/// Telemetry lookup happens before the designer check, so the logger is requested even at
		/// design time; localization, handler wiring and loading of settings run only at run time.
		/// </summary>
		public TMFilterDuplicatesForm()
		{
			this.InitializeComponent();
			TelemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

			if (DesignHelper.IsDesigning())
			{
				return;
			}
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			// Subscribed before initControls so that loading a saved Target or SourceTarget mode
			// already applies the forced case sensitivity.
			rbSTEquals.CheckedChanged += rbTargets_CheckedChanged;
			rbTargetEquals.CheckedChanged += rbTargets_CheckedChanged;
			fillMasterPriorityStrings();
			initControls();
		}
		private bool wasCaseSens = false;
		/// <summary>
		/// Target-based matching forces case sensitivity unless reverse lookup is allowed. The
		/// previous check state is saved on check and restored on uncheck; with reverse lookup
		/// allowed the box is left as the user set it. The handler runs for both target buttons,
		/// on check and on uncheck.
		/// </summary>
		private void rbTargets_CheckedChanged(object sender, EventArgs e)
		{
			if ((sender as RadioButton).Checked && !allowReverseLookup)
			{
				wasCaseSens = chkCaseSensitive.Checked;
				chkCaseSensitive.Checked = true;
				chkCaseSensitive.Enabled = false;
			}
			else if (!allowReverseLookup)
			{
				chkCaseSensitive.Checked = wasCaseSens;
				chkCaseSensitive.Enabled = true;
			}
		}

		public TMFilterDuplicatesForm(bool reverseLookup)
			: this()
		{
			// Runs after this() has already called initControls, so the handlers triggered while
			// saved settings load see allowReverseLookup as false; a box they disabled is freed here.
			allowReverseLookup = reverseLookup;
			if (allowReverseLookup && (rbTargetEquals.Checked || rbSTEquals.Checked))
				chkCaseSensitive.Enabled = true;
		}

		/// <summary>
		/// Order matters: the mode buttons are set before the check boxes and tag buttons, and
		/// rbIgnoreTags is set after the strictness buttons.
		/// </summary>
		private void initControls()
		{
			rbSourceEquals.Checked = LookupSettings.Instance.TMDuplWhatEquals == TMDuplWhatShouldEqual.Source;
			rbSTEquals.Checked = LookupSettings.Instance.TMDuplWhatEquals == TMDuplWhatShouldEqual.SourceTarget;
			rbSEqualsRolesDifferent.Checked = LookupSettings.Instance.TMDuplWhatEquals == TMDuplWhatShouldEqual.SourceDiffRoles;
			// CheckedChanged fires only on a change, so this explicit call applies the lock or
			// unlock state even when the saved value leaves the button as it was.
			updateStateBasedOn_rbSEqualsRolesDifferent();
			rbTargetEquals.Checked = LookupSettings.Instance.TMDuplWhatEquals == TMDuplWhatShouldEqual.Target;
			
			chkCaseSensitive.Checked = LookupSettings.Instance.TMDuplCaseSensitive;
			chkIgnorePunctuation.Checked = LookupSettings.Instance.TMDuplIgnorePunct;
			chkIgnoreWhitespace.Checked = LookupSettings.Instance.TMDuplIgnoreWhitespace;
			chkSameContext.Checked = LookupSettings.Instance.TMDuplSameContext;

			rbTagStrict.Checked = LookupSettings.Instance.TMDuplTagStrictness == TMITagStrictness.Strict;
			rbTagMedium.Checked = LookupSettings.Instance.TMDuplTagStrictness == TMITagStrictness.Medium;
			rbTagPermissive.Checked = LookupSettings.Instance.TMDuplTagStrictness == TMITagStrictness.Permissive;
			// Setting this to true unchecks whichever strictness button was just checked; false
			// leaves them untouched.
			rbIgnoreTags.Checked = LookupSettings.Instance.TMDuplIgnoreTags;

			masterPriorityValues = getMasterPrioritiesList(LookupSettings.Instance.TMDuplMasterPriorities);
			updatePriorityListSource(masterPriorityValues, ref masterPriorityLstSource);
			// Replaces the placeholder items that InitializeComponent added to lstPriority.
			lstPriority.DataSource = masterPriorityLstSource;
			chkNoRole.Checked = LookupSettings.Instance.TMDuplPreferNoRole;
			// Appends to the lists, which start empty for each form instance.
			foreach (String user in LookupSettings.Instance.TMDuplPreferredUsers)
				prefUsers.Add(user);
			foreach (String user in LookupSettings.Instance.TMDuplUnPreferredUsers)
				unprefUsers.Add(user);
			refreshUserDataGrid();

			rbMarkForDeletion.Checked = (LookupSettings.Instance.TMDuplDeleteOrMerge == (int)TMDuplRemovalStrategy.MarkForDeletion);
			rbMarkForMerging.Checked = (LookupSettings.Instance.TMDuplDeleteOrMerge == (int)TMDuplRemovalStrategy.MarkForMerging);

			rbKeepMasterDate.Checked = (LookupSettings.Instance.TMDUplDateMasterOrCurrent == (int)TMDuplModifDateStrategy.KeepMainDate);
			rbCurrentUserDate.Checked = (LookupSettings.Instance.TMDUplDateMasterOrCurrent == (int)TMDuplModifDateStrategy.UseCurrentDate);

			rbKeepMasterMetadata.Checked = (LookupSettings.Instance.TMDuplMetaMasterOrConcatenate == (int)TMDuplMetadataStrategy.KeepMainOnly);
			rbMetaConcatenate.Checked = (LookupSettings.Instance.TMDuplMetaMasterOrConcatenate == (int)TMDuplMetadataStrategy.ConcatenateAll);
		}

		/// <summary>
		/// Text labels for telemetry only; each returns "n.a." when no button in its group is
		/// checked.
		/// </summary>
		private string FilterForStr
		{
			get
			{
				if (rbSourceEquals.Checked)
					return "SourcesEquals";
				if (rbTargetEquals.Checked)
					return "TargetsEquals";
				if (rbSTEquals.Checked)
					return "SourcesAndTargetsEquals";
				if (rbSEqualsRolesDifferent.Checked)
					return "SourcesEqualsRolesDiff";
				return "n.a.";
			}
		}

		private string TagStrictnessStr
		{
			get
			{
				if (rbIgnoreTags.Checked)
					return "IgnoreTags";
				if (rbTagStrict.Checked)
					return "Strict";
				if (rbTagMedium.Checked)
					return "Medium";
				if (rbTagPermissive.Checked)
					return "Permissive";
				return "n.a.";
			}
		}

		/// <summary>
		/// Joins the displayed, localized names with commas, so the result depends on the UI
		/// language.
		/// </summary>
		private string EntryPriorityOrderStr
		{
			get
			{
				List<string> items = new List<string>(lstPriority.Items.Count);
				foreach (var item in lstPriority.Items)
					items.Add(item.ToString());
				return string.Join(",", items);
			}
		}

		private string EliminationStrategyStr
		{
			get
			{
				if (rbMarkForMerging.Checked)
					return "MarkForMerging";
				if (rbMarkForDeletion.Checked)
					return "MarkForDeletion";
				return "n.a.";
			}
		}

		private string ModifDateStrategyStr
		{
			get
			{
				if (rbKeepMasterDate.Checked)
					return "KeepMainDate";
				if (rbCurrentUserDate.Checked)
					return "UseCurrentDate";
				return "n.a.";
			}
		}
		private string MetadataStrategyStr
		{
			get
			{
				if (rbKeepMasterMetadata.Checked)
					return "KeepMainOnly";
				if (rbMetaConcatenate.Checked)
					return "ConcatenateAll";
				return "n.a.";
			}
		}

		/// <summary>
		/// Returns at once when no logger was resolved; otherwise it copies the current UI state
		/// into the shared event fields before sending.
		/// </summary>
		private void TelemetryEventTrack<T>(T tEvent) where T : FilterDuplicatesTelemetryEvent, new()
		{
			if (TelemetryLogger == null)
				return;
			tEvent.FilterFor = FilterForStr;
			tEvent.TagStrictness = TagStrictnessStr;
			tEvent.CaseSensitive = chkCaseSensitive.Checked.ToString();
			tEvent.IgnorePunctuation = chkIgnorePunctuation.Checked.ToString();
			tEvent.IgnoreWhitespace = chkIgnoreWhitespace.Checked.ToString();
			tEvent.SameContext = chkSameContext.Checked.ToString();
			tEvent.EntryPriorityOrder = EntryPriorityOrderStr;
			tEvent.PreferNoRole = chkNoRole.Checked.ToString();
			tEvent.EliminationStrategy = EliminationStrategyStr;
			tEvent.ModifDateStrategy = ModifDateStrategyStr;
			tEvent.MetadataStrategy = MetadataStrategyStr;

			TelemetryLogger?.TrackEvent(tEvent);
		}

		/// <summary>
		/// Writes every control back to LookupSettings.Instance and calls Save last. When
		/// rbIgnoreTags is checked, no strictness button is checked, so TMDuplTagStrictness keeps
		/// its stored value.
		/// </summary>
		private void apply()
		{
			if (rbSourceEquals.Checked)
				LookupSettings.Instance.TMDuplWhatEquals = TMDuplWhatShouldEqual.Source;
			else if (rbSTEquals.Checked)
				LookupSettings.Instance.TMDuplWhatEquals = TMDuplWhatShouldEqual.SourceTarget;
			else if (rbSEqualsRolesDifferent.Checked)
				LookupSettings.Instance.TMDuplWhatEquals = TMDuplWhatShouldEqual.SourceDiffRoles;
			else if (rbTargetEquals.Checked)
				LookupSettings.Instance.TMDuplWhatEquals = TMDuplWhatShouldEqual.Target;

			LookupSettings.Instance.TMDuplCaseSensitive = chkCaseSensitive.Checked;
			LookupSettings.Instance.TMDuplIgnorePunct = chkIgnorePunctuation.Checked;
			LookupSettings.Instance.TMDuplIgnoreWhitespace = chkIgnoreWhitespace.Checked;
			LookupSettings.Instance.TMDuplSameContext = chkSameContext.Checked;

			if (rbTagStrict.Checked)
				LookupSettings.Instance.TMDuplTagStrictness = TMITagStrictness.Strict;
			else if (rbTagMedium.Checked)
				LookupSettings.Instance.TMDuplTagStrictness = TMITagStrictness.Medium;
			else if (rbTagPermissive.Checked)
				LookupSettings.Instance.TMDuplTagStrictness = TMITagStrictness.Permissive;
			if (rbIgnoreTags.Checked)
				LookupSettings.Instance.TMDuplIgnoreTags = true;
			else
				LookupSettings.Instance.TMDuplIgnoreTags = false;
			// Can throw if masterPriorityValues is not four digits in 1..4; the settings already
			// assigned above stay changed in memory, but Save is not reached.
			LookupSettings.Instance.TMDuplMasterPriorities = getMasterPrioritiesValue(masterPriorityValues);
			LookupSettings.Instance.TMDuplPreferNoRole = chkNoRole.Checked;
			LookupSettings.Instance.TMDuplPreferredUsers = prefUsers;
			LookupSettings.Instance.TMDuplUnPreferredUsers = unprefUsers;

			if (rbMarkForDeletion.Checked)
				LookupSettings.Instance.TMDuplDeleteOrMerge = (int)TMDuplRemovalStrategy.MarkForDeletion;
			else if (rbMarkForMerging.Checked)
				LookupSettings.Instance.TMDuplDeleteOrMerge = (int)TMDuplRemovalStrategy.MarkForMerging;
			if (rbKeepMasterDate.Checked)
				LookupSettings.Instance.TMDUplDateMasterOrCurrent = (int)TMDuplModifDateStrategy.KeepMainDate;
			else if (rbCurrentUserDate.Checked)
				LookupSettings.Instance.TMDUplDateMasterOrCurrent = (int)TMDuplModifDateStrategy.UseCurrentDate;
			if (rbKeepMasterMetadata.Checked)
				LookupSettings.Instance.TMDuplMetaMasterOrConcatenate = (int)TMDuplMetadataStrategy.KeepMainOnly;
			else if (rbMetaConcatenate.Checked)
				LookupSettings.Instance.TMDuplMetaMasterOrConcatenate = (int)TMDuplMetadataStrategy.ConcatenateAll;
			LookupSettings.Instance.Save();
		}

		/// <summary>
		/// The add order defines the digit mapping used by updatePriorityListSource: 1 User, 2
		/// Role, 3 Date, 4 Tags.
		/// </summary>
		private void fillMasterPriorityStrings()
		{
			masterPriorityLocalizedNames.Add(RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.MasterPriority.User"));
			masterPriorityLocalizedNames.Add(RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.MasterPriority.Role"));
			masterPriorityLocalizedNames.Add(RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.MasterPriority.Date"));
			masterPriorityLocalizedNames.Add(RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.MasterPriority.Tags"));
		}

		/// <summary>
		/// Telemetry is sent before apply, so it records the dialog state rather than the saved
		/// settings.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.OK;
			
			TelemetryEventTrack(new FilterDuplicatesOkButtonClickedEvent());

			apply();
			Close();
		}

		/// <summary>
		/// DialogResult is Cancel through the button's DialogResult property and CancelButton.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			TelemetryLogger?.TrackEvent(new TMFilterDuplicatesHelpButtonClickedEvent());
			showHelp();
		}

		/// <summary>
		/// KeyPreview is set in InitializeComponent, so F1 reaches the form even while a child
		/// control has focus.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				showHelp();
			}
		}
		private void showHelp()
		{
			HelpHelper.ShowHelp("Filter-for-TM-duplicates.html");
		}

		/// <summary>
		/// Moves the selected entry one place up; index 0 or no selection (-1) does nothing. The
		/// DataSource is reset to null first because the same array instance is bound again, and
		/// the selection follows the moved entry.
		/// </summary>
		private void btnMoveUp_Click(object sender, EventArgs e)
		{
			int i = lstPriority.SelectedIndex;
			if (i > 0)
			{
				int swap = masterPriorityValues[i];
				masterPriorityValues.RemoveAt(i);
				masterPriorityValues.Insert(i - 1, swap);
				updatePriorityListSource(masterPriorityValues, ref masterPriorityLstSource);
				lstPriority.DataSource = null;
				lstPriority.DataSource = masterPriorityLstSource;
				lstPriority.SelectedIndex = i - 1;
			}
		}

		/// <summary>
		/// Mirror of btnMoveUp_Click; the last row and no selection are ignored.
		/// </summary>
		private void btnMoveDown_Click(object sender, EventArgs e)
		{
			int i = lstPriority.SelectedIndex;
			if ((i != -1) && (i < lstPriority.Items.Count - 1))
			{
				int swap = masterPriorityValues[i];
				masterPriorityValues.RemoveAt(i);
				masterPriorityValues.Insert(i + 1, swap);
				updatePriorityListSource(masterPriorityValues, ref masterPriorityLstSource);
				lstPriority.DataSource = null;
				lstPriority.DataSource = masterPriorityLstSource;
				lstPriority.SelectedIndex = i + 1;
			}
		}

		/// <summary>
		/// The asterisk from cbPrefix is appended after the typed name. A name already in the
		/// chosen list is ignored without refreshing; otherwise it is added there and removed from
		/// the other list, so it never appears in both lists through this path.
		/// </summary>
		private void linkAdd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AddPreferredUserForm apf = new AddPreferredUserForm();
			TelemetryLogger?.TrackEvent(new TMFilterDuplicatesAddLinkClickedEvent());

			if (apf.ShowDialog() == DialogResult.OK)
			{
				string prefix = (apf.cbPrefix.Checked) ? "*" : "";
				string username = apf.tbUsername.Text + prefix;
				if (apf.rbPreferred.Checked)
				{
					if (!prefUsers.Contains(username))
					{
						prefUsers.Add(username);
						if (unprefUsers.Contains(username))
							unprefUsers.Remove(username);
						refreshUserDataGrid();
					}
				}
				else if (apf.rbUnpreferred.Checked)
				{
					if (!unprefUsers.Contains(username))
					{
						unprefUsers.Add(username);
						if (prefUsers.Contains(username))
							prefUsers.Remove(username);
						refreshUserDataGrid();
					}
				}
			}
			apf.Dispose();
		}

		/// <summary>
		/// Grid rows line up by index with the two lists, so the current cell's column picks the
		/// list and its row the index. The Count check skips blank cells below a shorter list, and
		/// removal shifts only that column's later names up.
		/// </summary>
		private void linkDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (dgvUsers.CurrentCell != null)
			{
				TelemetryLogger?.TrackEvent(new TMFilterDuplicatesDeleteLinkClickedEvent());

				int column = dgvUsers.CurrentCell.ColumnIndex;
				int row = dgvUsers.CurrentCell.RowIndex;
				if (column == 0)
				{
					if (prefUsers.Count > row)
					{
						prefUsers.RemoveAt(row);
						refreshUserDataGrid();
					}
				}
				else if (column == 1)
				{
					if (unprefUsers.Count > row)
					{
						unprefUsers.RemoveAt(row);
						refreshUserDataGrid();
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds all rows; the row count is the longer list's length, and the shorter column is
		/// padded with empty strings. Example: 3 preferred and 1 unpreferred give 3 rows, with rows
		/// 2 and 3 blank on the right.
		/// </summary>
		private void refreshUserDataGrid()
		{
			dgvUsers.Rows.Clear();
			int maxCount = (prefUsers.Count > unprefUsers.Count) ? (prefUsers.Count) : (unprefUsers.Count);
			for (int i = 0; i < maxCount; i++)
			{
				string pref = "";
				string unpref = "";
				if (prefUsers.Count > i)
					pref = prefUsers[i];
				if (unprefUsers.Count > i)
					unpref = unprefUsers[i];
				dgvUsers.Rows.Add(new object[] { pref, unpref });
			}
		}

		/// <summary>
		/// Splits a decimal number into four digits, most significant first. Example 2134: i=3
		/// takes 4 and leaves 213, i=2 takes 3 and leaves 21, i=1 takes 1 and leaves 2, i=0 takes
		/// 2, giving [2,1,3,4]. Higher digits are dropped, and shorter numbers yield leading zeros.
		/// </summary>
		private List<int> getMasterPrioritiesList(int intPriorities)
		{
			int[] resultArray = new int[4];
			for (int i = 3; i >= 0; i--)
			{
				resultArray[i] = intPriorities % 10;
				intPriorities /= 10;
			}
			return resultArray.ToList<int>();
		}

		/// <summary>
		/// Inverse of getMasterPrioritiesList: [2,1,3,4] accumulates 2, 21, 213, 2134. It throws if
		/// there are not exactly four items or any digit is outside 1..4.
		/// </summary>
		private int getMasterPrioritiesValue(List<int> priorities)
		{
			if (priorities.Count != 4)
				throw new ArgumentException("The priority list needs to have 4 items.");
			int result = 0;
			for (int i = 0; i < priorities.Count; i++)
			{
				if ((priorities[i] < 1) || (priorities[i] > 4))
					throw new ArgumentException("The priority list contains a wrong value.");
				result *= 10;
				result += priorities[i];
			}
			return result;
		}

		/// <summary>
		/// Allocates four slots only when listSource is null, else overwrites in place. Example:
		/// [2,1,3,4] yields the Role, User, Date and Tags names.
		/// </summary>
		private void updatePriorityListSource(List<int> priorities, ref string[] listSource)
		{
			if (listSource == null)
				listSource = new string[4];
			for (int i = 0; i < priorities.Count; i++)
			{
				listSource[i] = masterPriorityLocalizedNames[priorities[i] - 1];
			}
		}

		private void rbSEqualsRolesDifferent_CheckedChanged(object sender, EventArgs e)
		{
			updateStateBasedOn_rbSEqualsRolesDifferent();
		}
		/// <summary>
		/// Roles-different mode forces strict, case-sensitive, same-context matching with
		/// punctuation and whitespace counted, and disables those controls. Leaving the mode only
		/// re-enables them, so the forced values remain until the user changes them.
		/// </summary>
		private void updateStateBasedOn_rbSEqualsRolesDifferent()
		{
			if (rbSEqualsRolesDifferent.Checked)
			{
				grpMatching.Enabled = false;

				chkCaseSensitive.Checked = true;
				chkCaseSensitive.Enabled = false;
				chkSameContext.Checked = true;
				chkSameContext.Enabled = false;
				chkIgnorePunctuation.Checked = false;
				chkIgnorePunctuation.Enabled = false;
				chkIgnoreWhitespace.Checked = false;
				chkIgnoreWhitespace.Enabled = false;

				rbTagStrict.Checked = true;
				rbTagStrict.Enabled = false;
				rbTagMedium.Checked = false;
				rbTagMedium.Enabled = false;
				rbTagPermissive.Checked = false;
				rbTagPermissive.Enabled = false;
				rbIgnoreTags.Checked = false;
				rbIgnoreTags.Enabled = false;
			}
			else
			{
				grpMatching.Enabled = true;

				chkCaseSensitive.Enabled = true;
				chkSameContext.Enabled = true;
				chkIgnorePunctuation.Enabled = true;
				chkIgnoreWhitespace.Enabled = true;

				rbTagStrict.Enabled = true;
				rbTagMedium.Enabled = true;
				rbTagPermissive.Enabled = true;
				rbIgnoreTags.Enabled = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. Its default checks on rbSourceEquals, rbMarkForMerging,
		/// rbKeepMasterDate and rbKeepMasterMetadata, and the fixed lstPriority items, are what
		/// show at design time; at run time initControls overwrites them from the settings.
		/// </summary>
		private void InitializeComponent()
		{
			this.grpFilterFor = new GroupBox();
			this.grpMatching = new GroupBox();
			this.rbIgnoreTags = new RadioButton();
			this.rbTagPermissive = new RadioButton();
			this.rbTagMedium = new RadioButton();
			this.rbTagStrict = new RadioButton();
			this.label1 = new Label();
			this.chkSameContext = new CheckBox();
			this.chkIgnoreWhitespace = new CheckBox();
			this.chkIgnorePunctuation = new CheckBox();
			this.chkCaseSensitive = new CheckBox();
			this.rbTargetEquals = new RadioButton();
			this.rbSEqualsRolesDifferent = new RadioButton();
			this.rbSTEquals = new RadioButton();
			this.rbSourceEquals = new RadioButton();
			this.grpSettings = new GroupBox();
			this.panel1 = new Panel();
			this.rbMarkForMerging = new RadioButton();
			this.rbMarkForDeletion = new RadioButton();
			this.lblForNotMasterDuplicates = new Label();
			this.panel2 = new Panel();
			this.rbCurrentUserDate = new RadioButton();
			this.rbKeepMasterDate = new RadioButton();
			this.lblLastModifyingUser = new Label();
			this.panel3 = new Panel();
			this.rbMetaConcatenate = new RadioButton();
			this.rbKeepMasterMetadata = new RadioButton();
			this.lblTextMetadata = new Label();
			this.chkNoRole = new CheckBox();
			this.lstPriority = new ListBox();
			this.lblUsers = new Label();
			this.horizontalLine1 = new HorizontalLine();
			this.linkDelete = new LinkLabelEx();
			this.linkAdd = new LinkLabelEx();
			this.dgvUsers = new DataGridView();
			this.colPreferredUsers = new DataGridViewTextBoxColumn();
			this.colUnPreferresUsers = new DataGridViewTextBoxColumn();
			this.btnMoveDown = new Button();
			this.btnMoveUp = new Button();
			this.lblChooseMasterEntry = new Label();
			this.btnHelp = new Button();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.grpFilterFor.SuspendLayout();
			this.grpMatching.SuspendLayout();
			this.grpSettings.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			((ISupportInitialize)(this.dgvUsers)).BeginInit();
			this.SuspendLayout();
			// 
			// grpFilterFor
			// 
			this.grpFilterFor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.grpFilterFor.Controls.Add(this.grpMatching);
			this.grpFilterFor.Controls.Add(this.rbTargetEquals);
			this.grpFilterFor.Controls.Add(this.rbSEqualsRolesDifferent);
			this.grpFilterFor.Controls.Add(this.rbSTEquals);
			this.grpFilterFor.Controls.Add(this.rbSourceEquals);
			this.grpFilterFor.Location = new Point(4, 4);
			this.grpFilterFor.Name = "grpFilterFor";
			this.grpFilterFor.Size = new Size(605, 178);
			this.grpFilterFor.TabIndex = 0;
			this.grpFilterFor.TabStop = false;
			this.grpFilterFor.Text = "Filter for";
			// 
			// grpMatching
			// 
			this.grpMatching.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.grpMatching.Controls.Add(this.rbIgnoreTags);
			this.grpMatching.Controls.Add(this.rbTagPermissive);
			this.grpMatching.Controls.Add(this.rbTagMedium);
			this.grpMatching.Controls.Add(this.rbTagStrict);
			this.grpMatching.Controls.Add(this.label1);
			this.grpMatching.Controls.Add(this.chkSameContext);
			this.grpMatching.Controls.Add(this.chkIgnoreWhitespace);
			this.grpMatching.Controls.Add(this.chkIgnorePunctuation);
			this.grpMatching.Controls.Add(this.chkCaseSensitive);
			this.grpMatching.Location = new Point(8, 59);
			this.grpMatching.Name = "grpMatching";
			this.grpMatching.Size = new Size(587, 113);
			this.grpMatching.TabIndex = 4;
			this.grpMatching.TabStop = false;
			this.grpMatching.Text = "Matching options";
			// 
			// rbIgnoreTags
			// 
			this.rbIgnoreTags.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbIgnoreTags.Location = new Point(283, 88);
			this.rbIgnoreTags.Name = "rbIgnoreTags";
			this.rbIgnoreTags.Size = new Size(297, 21);
			this.rbIgnoreTags.TabIndex = 8;
			this.rbIgnoreTags.TabStop = true;
			this.rbIgnoreTags.Text = "Ignore &tags";
			this.rbIgnoreTags.UseVisualStyleBackColor = true;
			// 
			// rbTagPermissive
			// 
			this.rbTagPermissive.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbTagPermissive.Location = new Point(283, 71);
			this.rbTagPermissive.Name = "rbTagPermissive";
			this.rbTagPermissive.Size = new Size(297, 21);
			this.rbTagPermissive.TabIndex = 7;
			this.rbTagPermissive.TabStop = true;
			this.rbTagPermissive.Text = "&Permissive";
			this.rbTagPermissive.UseVisualStyleBackColor = true;
			// 
			// rbTagMedium
			// 
			this.rbTagMedium.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbTagMedium.Location = new Point(283, 53);
			this.rbTagMedium.Name = "rbTagMedium";
			this.rbTagMedium.Size = new Size(297, 21);
			this.rbTagMedium.TabIndex = 6;
			this.rbTagMedium.TabStop = true;
			this.rbTagMedium.Text = "&Medium";
			this.rbTagMedium.UseVisualStyleBackColor = true;
			// 
			// rbTagStrict
			// 
			this.rbTagStrict.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbTagStrict.Location = new Point(283, 36);
			this.rbTagStrict.Name = "rbTagStrict";
			this.rbTagStrict.Size = new Size(297, 21);
			this.rbTagStrict.TabIndex = 5;
			this.rbTagStrict.TabStop = true;
			this.rbTagStrict.Text = "Str&ict";
			this.rbTagStrict.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.label1.Location = new Point(276, 20);
			this.label1.Name = "label1";
			this.label1.Size = new Size(305, 18);
			this.label1.TabIndex = 4;
			this.label1.Text = "Tag strictness";
			// 
			// chkSameContext
			// 
			this.chkSameContext.Location = new Point(12, 72);
			this.chkSameContext.Name = "chkSameContext";
			this.chkSameContext.Size = new Size(224, 18);
			this.chkSameContext.TabIndex = 3;
			this.chkSameContext.Text = "Same conte&xt";
			this.chkSameContext.UseVisualStyleBackColor = true;
			// 
			// chkIgnoreWhitespace
			// 
			this.chkIgnoreWhitespace.Location = new Point(12, 55);
			this.chkIgnoreWhitespace.Name = "chkIgnoreWhitespace";
			this.chkIgnoreWhitespace.Size = new Size(224, 18);
			this.chkIgnoreWhitespace.TabIndex = 2;
			this.chkIgnoreWhitespace.Text = "Ignore &whitespaces";
			this.chkIgnoreWhitespace.UseVisualStyleBackColor = true;
			// 
			// chkIgnorePunctuation
			// 
			this.chkIgnorePunctuation.Location = new Point(12, 37);
			this.chkIgnorePunctuation.Name = "chkIgnorePunctuation";
			this.chkIgnorePunctuation.Size = new Size(224, 18);
			this.chkIgnorePunctuation.TabIndex = 1;
			this.chkIgnorePunctuation.Text = "Ignore &punctuation";
			this.chkIgnorePunctuation.UseVisualStyleBackColor = true;
			// 
			// chkCaseSensitive
			// 
			this.chkCaseSensitive.Location = new Point(12, 20);
			this.chkCaseSensitive.Name = "chkCaseSensitive";
			this.chkCaseSensitive.Size = new Size(224, 18);
			this.chkCaseSensitive.TabIndex = 0;
			this.chkCaseSensitive.Text = "&Case sensitive";
			this.chkCaseSensitive.UseVisualStyleBackColor = true;
			// 
			// rbTargetEquals
			// 
			this.rbTargetEquals.Location = new Point(12, 39);
			this.rbTargetEquals.Name = "rbTargetEquals";
			this.rbTargetEquals.Size = new Size(276, 22);
			this.rbTargetEquals.TabIndex = 2;
			this.rbTargetEquals.Text = "&Target equals";
			this.rbTargetEquals.UseVisualStyleBackColor = true;
			// 
			// rbSEqualsRolesDifferent
			// 
			this.rbSEqualsRolesDifferent.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbSEqualsRolesDifferent.Location = new Point(291, 39);
			this.rbSEqualsRolesDifferent.Name = "rbSEqualsRolesDifferent";
			this.rbSEqualsRolesDifferent.Size = new Size(305, 22);
			this.rbSEqualsRolesDifferent.TabIndex = 3;
			this.rbSEqualsRolesDifferent.Text = "Source equals, &roles different";
			this.rbSEqualsRolesDifferent.UseVisualStyleBackColor = true;
			this.rbSEqualsRolesDifferent.CheckedChanged += new EventHandler(this.rbSEqualsRolesDifferent_CheckedChanged);
			// 
			// rbSTEquals
			// 
			this.rbSTEquals.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbSTEquals.Location = new Point(291, 19);
			this.rbSTEquals.Name = "rbSTEquals";
			this.rbSTEquals.Size = new Size(305, 22);
			this.rbSTEquals.TabIndex = 1;
			this.rbSTEquals.Text = "Source and target &both equal";
			this.rbSTEquals.UseVisualStyleBackColor = true;
			// 
			// rbSourceEquals
			// 
			this.rbSourceEquals.Checked = true;
			this.rbSourceEquals.Location = new Point(12, 19);
			this.rbSourceEquals.Name = "rbSourceEquals";
			this.rbSourceEquals.Size = new Size(276, 22);
			this.rbSourceEquals.TabIndex = 0;
			this.rbSourceEquals.TabStop = true;
			this.rbSourceEquals.Text = "&Source equals";
			this.rbSourceEquals.UseVisualStyleBackColor = true;
			// 
			// grpSettings
			// 
			this.grpSettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.grpSettings.Controls.Add(this.panel1);
			this.grpSettings.Controls.Add(this.panel2);
			this.grpSettings.Controls.Add(this.panel3);
			this.grpSettings.Controls.Add(this.chkNoRole);
			this.grpSettings.Controls.Add(this.lstPriority);
			this.grpSettings.Controls.Add(this.lblUsers);
			this.grpSettings.Controls.Add(this.horizontalLine1);
			this.grpSettings.Controls.Add(this.linkDelete);
			this.grpSettings.Controls.Add(this.linkAdd);
			this.grpSettings.Controls.Add(this.dgvUsers);
			this.grpSettings.Controls.Add(this.btnMoveDown);
			this.grpSettings.Controls.Add(this.btnMoveUp);
			this.grpSettings.Controls.Add(this.lblChooseMasterEntry);
			this.grpSettings.Location = new Point(4, 188);
			this.grpSettings.Name = "grpSettings";
			this.grpSettings.Size = new Size(604, 272);
			this.grpSettings.TabIndex = 1;
			this.grpSettings.TabStop = false;
			this.grpSettings.Text = "Keep/merge/delete settings for duplicates";
			// 
			// panel1
			// 
			this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.panel1.Controls.Add(this.rbMarkForMerging);
			this.panel1.Controls.Add(this.rbMarkForDeletion);
			this.panel1.Controls.Add(this.lblForNotMasterDuplicates);
			this.panel1.Location = new Point(4, 145);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(592, 36);
			this.panel1.TabIndex = 23;
			// 
			// rbMarkForMerging
			// 
			this.rbMarkForMerging.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbMarkForMerging.Checked = true;
			this.rbMarkForMerging.Location = new Point(287, 16);
			this.rbMarkForMerging.Name = "rbMarkForMerging";
			this.rbMarkForMerging.Size = new Size(301, 20);
			this.rbMarkForMerging.TabIndex = 2;
			this.rbMarkForMerging.TabStop = true;
			this.rbMarkForMerging.Text = "M&ark for merging";
			this.rbMarkForMerging.UseVisualStyleBackColor = true;
			// 
			// rbMarkForDeletion
			// 
			this.rbMarkForDeletion.Location = new Point(8, 16);
			this.rbMarkForDeletion.Name = "rbMarkForDeletion";
			this.rbMarkForDeletion.Size = new Size(276, 20);
			this.rbMarkForDeletion.TabIndex = 1;
			this.rbMarkForDeletion.Text = "Mark for &deletion";
			this.rbMarkForDeletion.UseVisualStyleBackColor = true;
			// 
			// lblForNotMasterDuplicates
			// 
			this.lblForNotMasterDuplicates.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblForNotMasterDuplicates.Location = new Point(0, 0);
			this.lblForNotMasterDuplicates.Name = "lblForNotMasterDuplicates";
			this.lblForNotMasterDuplicates.Size = new Size(586, 16);
			this.lblForNotMasterDuplicates.TabIndex = 0;
			this.lblForNotMasterDuplicates.Text = "For duplicates not automatically selected as main";
			// 
			// panel2
			// 
			this.panel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.panel2.Controls.Add(this.rbCurrentUserDate);
			this.panel2.Controls.Add(this.rbKeepMasterDate);
			this.panel2.Controls.Add(this.lblLastModifyingUser);
			this.panel2.Location = new Point(4, 181);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(592, 40);
			this.panel2.TabIndex = 10;
			// 
			// rbCurrentUserDate
			// 
			this.rbCurrentUserDate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbCurrentUserDate.Location = new Point(287, 20);
			this.rbCurrentUserDate.Name = "rbCurrentUserDate";
			this.rbCurrentUserDate.Size = new Size(301, 20);
			this.rbCurrentUserDate.TabIndex = 2;
			this.rbCurrentUserDate.TabStop = true;
			this.rbCurrentUserDate.Text = "Use curre&nt user/date";
			this.rbCurrentUserDate.UseVisualStyleBackColor = true;
			// 
			// rbKeepMasterDate
			// 
			this.rbKeepMasterDate.Checked = true;
			this.rbKeepMasterDate.Location = new Point(8, 20);
			this.rbKeepMasterDate.Name = "rbKeepMasterDate";
			this.rbKeepMasterDate.Size = new Size(276, 20);
			this.rbKeepMasterDate.TabIndex = 1;
			this.rbKeepMasterDate.TabStop = true;
			this.rbKeepMasterDate.Text = "&Keep from main entry";
			this.rbKeepMasterDate.UseVisualStyleBackColor = true;
			// 
			// lblLastModifyingUser
			// 
			this.lblLastModifyingUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblLastModifyingUser.Location = new Point(0, 4);
			this.lblLastModifyingUser.Name = "lblLastModifyingUser";
			this.lblLastModifyingUser.Size = new Size(590, 16);
			this.lblLastModifyingUser.TabIndex = 0;
			this.lblLastModifyingUser.Text = "Last modifying user/date for merged entries";
			// 
			// panel3
			// 
			this.panel3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.panel3.Controls.Add(this.rbMetaConcatenate);
			this.panel3.Controls.Add(this.rbKeepMasterMetadata);
			this.panel3.Controls.Add(this.lblTextMetadata);
			this.panel3.Location = new Point(4, 221);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(592, 40);
			this.panel3.TabIndex = 11;
			// 
			// rbMetaConcatenate
			// 
			this.rbMetaConcatenate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbMetaConcatenate.Location = new Point(287, 20);
			this.rbMetaConcatenate.Name = "rbMetaConcatenate";
			this.rbMetaConcatenate.Size = new Size(301, 20);
			this.rbMetaConcatenate.TabIndex = 2;
			this.rbMetaConcatenate.TabStop = true;
			this.rbMetaConcatenate.Text = "Concatenate &using commas";
			this.rbMetaConcatenate.UseVisualStyleBackColor = true;
			// 
			// rbKeepMasterMetadata
			// 
			this.rbKeepMasterMetadata.Checked = true;
			this.rbKeepMasterMetadata.Location = new Point(8, 20);
			this.rbKeepMasterMetadata.Name = "rbKeepMasterMetadata";
			this.rbKeepMasterMetadata.Size = new Size(276, 20);
			this.rbKeepMasterMetadata.TabIndex = 1;
			this.rbKeepMasterMetadata.TabStop = true;
			this.rbKeepMasterMetadata.Text = "K&eep from main entry";
			this.rbKeepMasterMetadata.UseVisualStyleBackColor = true;
			// 
			// lblTextMetadata
			// 
			this.lblTextMetadata.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblTextMetadata.Location = new Point(0, 4);
			this.lblTextMetadata.Name = "lblTextMetadata";
			this.lblTextMetadata.Size = new Size(590, 16);
			this.lblTextMetadata.TabIndex = 0;
			this.lblTextMetadata.Text = "Text metadata values for merged entries";
			// 
			// chkNoRole
			// 
			this.chkNoRole.Location = new Point(11, 101);
			this.chkNoRole.Name = "chkNoRole";
			this.chkNoRole.Size = new Size(269, 24);
			this.chkNoRole.TabIndex = 4;
			this.chkNoRole.Text = "Prefer entries &with no role";
			this.chkNoRole.UseVisualStyleBackColor = true;
			// 
			// lstPriority
			// 
			this.lstPriority.FormattingEnabled = true;
			this.lstPriority.HorizontalScrollbar = true;
			this.lstPriority.Items.AddRange(new object[] {
			"User",
			"Higher role",
			"More recent",
			"Less tags"});
			this.lstPriority.Location = new Point(9, 36);
			this.lstPriority.Name = "lstPriority";
			this.lstPriority.Size = new Size(141, 56);
			this.lstPriority.TabIndex = 1;
			// 
			// lblUsers
			// 
			this.lblUsers.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblUsers.Location = new Point(291, 16);
			this.lblUsers.Name = "lblUsers";
			this.lblUsers.Size = new Size(304, 16);
			this.lblUsers.TabIndex = 5;
			this.lblUsers.Text = "Users";
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.horizontalLine1.Location = new Point(6, 131);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new Size(594, 8);
			this.horizontalLine1.TabIndex = 9;
			// 
			// linkDelete
			// 
			this.linkDelete.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			this.linkDelete.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.linkDelete.Font = new Font("Verdana", 8.25F);
			this.linkDelete.ForeColor = Color.FromArgb(0, 0, 192);
			this.linkDelete.LinkArea = new LinkArea(0, 7);
			this.linkDelete.LinkBehavior = LinkBehavior.NeverUnderline;
			this.linkDelete.LinkColor = Color.FromArgb(0, 0, 192);
			this.linkDelete.Location = new Point(448, 112);
			this.linkDelete.Name = "linkDelete";
			this.linkDelete.Size = new Size(148, 16);
			this.linkDelete.TabIndex = 8;
			this.linkDelete.TabStop = true;
			this.linkDelete.Text = "Delete";
			this.linkDelete.TextAlign = ContentAlignment.TopRight;
			this.linkDelete.UseCompatibleTextRendering = true;
			this.linkDelete.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			this.linkDelete.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkDelete_LinkClicked);
			// 
			// linkAdd
			// 
			this.linkAdd.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			this.linkAdd.Font = new Font("Verdana", 8.25F);
			this.linkAdd.ForeColor = Color.FromArgb(0, 0, 192);
			this.linkAdd.LinkArea = new LinkArea(0, 4);
			this.linkAdd.LinkBehavior = LinkBehavior.NeverUnderline;
			this.linkAdd.LinkColor = Color.FromArgb(0, 0, 192);
			this.linkAdd.Location = new Point(291, 112);
			this.linkAdd.Name = "linkAdd";
			this.linkAdd.Size = new Size(151, 16);
			this.linkAdd.TabIndex = 7;
			this.linkAdd.TabStop = true;
			this.linkAdd.Text = "Add";
			this.linkAdd.UseCompatibleTextRendering = true;
			this.linkAdd.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			this.linkAdd.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkAdd_LinkClicked);
			// 
			// dgvUsers
			// 
			this.dgvUsers.AllowUserToAddRows = false;
			this.dgvUsers.AllowUserToDeleteRows = false;
			this.dgvUsers.AllowUserToResizeColumns = false;
			this.dgvUsers.AllowUserToResizeRows = false;
			this.dgvUsers.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.dgvUsers.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			this.dgvUsers.BackgroundColor = Color.White;
			this.dgvUsers.BorderStyle = BorderStyle.Fixed3D;
			this.dgvUsers.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvUsers.Columns.AddRange(new DataGridViewColumn[] {
			this.colPreferredUsers,
			this.colUnPreferresUsers});
			this.dgvUsers.Location = new Point(291, 36);
			this.dgvUsers.Name = "dgvUsers";
			this.dgvUsers.RowHeadersVisible = false;
			this.dgvUsers.SelectionMode = DataGridViewSelectionMode.CellSelect;
			this.dgvUsers.Size = new Size(308, 72);
			this.dgvUsers.TabIndex = 6;
			// 
			// colPreferredUsers
			// 
			this.colPreferredUsers.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.colPreferredUsers.FillWeight = 50F;
			this.colPreferredUsers.HeaderText = "Preferred";
			this.colPreferredUsers.Name = "colPreferredUsers";
			this.colPreferredUsers.ReadOnly = true;
			// 
			// colUnPreferresUsers
			// 
			this.colUnPreferresUsers.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.colUnPreferresUsers.FillWeight = 50F;
			this.colUnPreferresUsers.HeaderText = "Unpreferred";
			this.colUnPreferresUsers.Name = "colUnPreferresUsers";
			this.colUnPreferresUsers.ReadOnly = true;
			// 
			// btnMoveDown
			// 
			this.btnMoveDown.Location = new Point(161, 64);
			this.btnMoveDown.Name = "btnMoveDown";
			this.btnMoveDown.Size = new Size(118, 23);
			this.btnMoveDown.TabIndex = 3;
			this.btnMoveDown.Text = "Move &down";
			this.btnMoveDown.UseVisualStyleBackColor = true;
			this.btnMoveDown.Click += new EventHandler(this.btnMoveDown_Click);
			// 
			// btnMoveUp
			// 
			this.btnMoveUp.Location = new Point(161, 36);
			this.btnMoveUp.Name = "btnMoveUp";
			this.btnMoveUp.Size = new Size(118, 23);
			this.btnMoveUp.TabIndex = 2;
			this.btnMoveUp.Text = "Mo&ve up";
			this.btnMoveUp.UseVisualStyleBackColor = true;
			this.btnMoveUp.Click += new EventHandler(this.btnMoveUp_Click);
			// 
			// lblChooseMasterEntry
			// 
			this.lblChooseMasterEntry.Location = new Point(9, 16);
			this.lblChooseMasterEntry.Name = "lblChooseMasterEntry";
			this.lblChooseMasterEntry.Size = new Size(216, 16);
			this.lblChooseMasterEntry.TabIndex = 0;
			this.lblChooseMasterEntry.Text = "Choose main entry based on";
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnHelp.Location = new Point(518, 466);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new Size(92, 22);
			this.btnHelp.TabIndex = 4;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.Location = new Point(326, 466);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(92, 22);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new Point(422, 466);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(92, 22);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// TMFilterDuplicatesForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(611, 497);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.grpSettings);
			this.Controls.Add(this.grpFilterFor);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TMFilterDuplicatesForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Filter for duplicates";
			this.grpFilterFor.ResumeLayout(false);
			this.grpMatching.ResumeLayout(false);
			this.grpSettings.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			((ISupportInitialize)(this.dgvUsers)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
