/*
 * Hosts the WinForms dialog that collects pre-translation, confirm/lock, versioning and statistics
 * options and keeps them in a view model supplied by the caller. The constructor builds and
 * localizes the designer controls and adds one of two lookup-settings controls, chosen by whether
 * the view model supports pre-translation with a subset of resources. It then adjusts visibility
 * and layout for local, online or automated-action mode. OnLoad sizes the scope selector, runs the
 * server version check for online projects and copies view-model state into every tab page. Only
 * after that does beforeLoad turn false, so most change handlers ignore events raised while
 * controls are filled. OK writes the GUI state back through the view model's Store methods, and
 * disposing the form also disposes the view model.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using DesignHelper = Bridarix.Utils.DesignHelper;
using Bridarix.Utils.Delegates;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Project.Telemetry;
using RentaZo.Resources;
using RentaZo.Security;
using RentaZo.Utils.Gui.CommonControls;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project.Dialogs;

public class PreTranslateAndStatisticsNewForm : Form
{
	#region Construction and destruction

	/// <summary>
	/// Single source of option state: loaders read from it, change handlers and btnOk_Click write
	/// into it, and Dispose disposes it together with the form.
	/// </summary>
	private readonly PreTranslateAndStatisticsNewFormViewModel viewModel;
	/// <summary>
	/// Assigned only when the subset-of-resources variant is not supported; otherwise it stays
	/// null, and the Online branch reads it only in that case.
	/// </summary>
	private PreTranslateLookupSettingsControlLegacy legacyLookupControl;

	public PreTranslateAndStatisticsNewForm(PreTranslateAndStatisticsNewFormViewModel viewModel)
	{
		this.viewModel = viewModel;

		// InitializeComponent must run before SetAllTexts, because localization works on the
		// controls it creates; the text set just below overrides the localized text.
		InitializeComponent();
		ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(),
											  this);

		if (this.viewModel.SupportsPreTransWithSubsetOfResources)
		{
			cbProjectTMsAndCorpora.Text =
				RentaZoResourceManager.Instance.GetString("Project.PreTranslateAndStatisticsForm.Statistics.SelectedTMsAndLiveDocsCorpora");
		}

		// ScopeSelector is assigned here, before the mode switch, because the Online branch
		// reaches the scope control through viewModel.ScopeSelector in
		// disableSelectedDocumentsIfNecessary.
		viewModel.ConfigureMTPluginClicked += ConfigureMTPluginClicked;
		viewModel.TMDrivenSegmentationStatesChanged += SetTMDrivenSegmentationStates;
		viewModel.ScopeSelector = scopeSelectionControl;

		createLookupSettingsControl();

		// In the designer the mode-specific setup and the final height calculation at the end of
		// the constructor are skipped.
		if (DesignHelper.IsDesigning())
		{
			return;
		}

		switch (viewModel.PreTranslateType)
		{
			case PreTranslateAndStatisticsNewFormViewModel.PreTranslateTypes.Local:
				// When this activation check does not return 1, exact match with context is made
				// unavailable: a checked value falls back to plain exact match before the option
				// is disabled, so no disabled option stays selected.
				if (ActivationHandler.GetAuthCode(109) != 1)
				{
					if (viewModel.LookupSettingControlsDatas.RbExactMatchWithContextIsChecked)
					{
						viewModel.LookupSettingControlsDatas.RbExactMatchIsChecked = true;
					}
					viewModel.LookupSettingControlsDatas.RbExactMatchWithContextIsEnabled = false;
				}
				// With MT plugins disabled for the project, the MT controls are hidden; the subset
				// variant hides one panel, the legacy variant hides its checkbox, selector and MT
				// analysis panel.
				if (ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.CoreInfo.MTPluginsDisabled)
				{
					viewModel.MtDisabled = true;
					if (viewModel.SupportsPreTransWithSubsetOfResources)
					{
						viewModel.LookupSettingControlsDatas.PlMachineTranslationIsVisible = false;
					}
					else
					{
						viewModel.LookupSettingControlsDatas.CbUseMTIsVisible = false;
						viewModel.LookupSettingControlsDatas.MultiLanguageMTSelectorControlIsVisible = false;
						viewModel.LookupSettingControlsDatas.PlMTAnalIsVisible = false;
					}
				}
				if (viewModel.SupportsPreTransWithSubsetOfResources)
				{
					viewModel.LookupSettingControlsDatas.PlSelectTMsAndCorporaIsVisible = false;
					viewModel.OnRefreshLookupSettingByViewMoldel();
				}
				if (!viewModel.SupportsPreTransWithSubsetOfResources)
				{
					viewModel.OnSetSourceLanguageCodeOfMultiLanguageMTSelectorControl(viewModel.ProjectDocument.SourceLangCode);
				}
				// Enabled states are recomputed only after all visibility changes above have been
				// applied.
				viewModel.SetLookupEnabledStates();
				// The versioning tab is managed only for local copy projects; the Contains checks
				// keep Add and Remove from running twice. Other projects keep the designer's tab
				// list.
				if (viewModel.ProjectDocument.IsLocalCopyProject)
				{
					if (viewModel.EnableVersioning && !tabControl.TabPages.Contains(tpVersioning))
					{
						tabControl.TabPages.Add(tpVersioning);
					}
					else if (!viewModel.EnableVersioning && tabControl.TabPages.Contains(tpVersioning))
					{
						tabControl.TabPages.Remove(tpVersioning);
					}
				}
				break;

			case PreTranslateAndStatisticsNewFormViewModel.PreTranslateTypes.Online:
				// Online mode reflows the scope group around the resized scope control: its height
				// becomes the control height plus 20, and the next groups follow with 5 px gaps.
				// E.g. a control 80 high gives gbScope height 100, Bottom 104, and gbMode.Top 109.
				disableSelectedDocumentsIfNecessary();
				scopeSelectionControl.ChangeControlToOnlineMode();
				gbScope.Height = scopeSelectionControl.Height + 20;
				gbMode.Top = gbScope.Bottom + 5;
				gbAutoJoinSplit.Top = gbMode.Bottom + 5;
				if (viewModel.SupportsPreTransWithSubsetOfResources)
				{
					viewModel.LookupSettingControlsDatas.PlSelectTMsAndCorporaIsVisible = false;
					viewModel.OnRefreshLookupSettingByViewMoldel();
				}
				else
				{
					// The legacy MT selector must be handed to the view model before the source
					// language is pushed into it on the next line.
					viewModel.MultiLanguageMTSelector = legacyLookupControl.MultiLangMTSelector;
					viewModel.OnSetSourceLanguageCodeOfMultiLanguageMTSelectorControl(viewModel.ServerProjectDocument.SourceLangCode);
				}
				viewModel.InitGuiFromStatisticsOptions();
				break;

			case PreTranslateAndStatisticsNewFormViewModel.PreTranslateTypes.LocalAutomatedAction:
			// Both automated-action modes share one branch: retitle the dialog, hide the scope
			// group and move the lower groups up.
			case PreTranslateAndStatisticsNewFormViewModel.PreTranslateTypes.OnlineAutomatedAction:
				Text = RentaZoResourceManager.Instance.GetString("PreTrasnslateAndStatisticsForm.AutomatedActions.Title");
				tpScopeLookup.Text = RentaZoResourceManager.Instance.GetString("PreTrasnslateAndStatisticsForm.AutomatedActions.LookupTabTitle");
				viewModel.LookupSettingControlsDatas.CbUseAIQEIsVisible = false;
				viewModel.LookupSettingControlsDatas.LbAIQEUseWarningIsVisible = true;
				// Shifts both groups up by the gap between scope and mode. With the designer
				// positions, distance is 110 - 4 = 106, so gbMode.Top becomes 4 and
				// gbAutoJoinSplit.Top goes from 517 to 411.
				int distance = gbMode.Top - gbScope.Top;
				gbMode.Top -= distance;
				gbAutoJoinSplit.Top -= distance;
				// The view-model flag is set too because loadScopeAndLookupTabPage later sets
				// gbScope.Visible from it, and it would otherwise re-show the group.
				viewModel.GbScopeIsVisible = false;
				gbScope.Visible = false;
				if (viewModel.SupportsPreTransWithSubsetOfResources)
				{
					viewModel.LookupSettingControlsDatas.LlSelectTMsAndCorporaIsVisible =
						viewModel.LookupSettingControlsDatas.LbTMsAndCorporaCountIsVisible = false;
					// gbMode auto-sizes to the subset control here, so gbAutoJoinSplit is placed 6
					// px past gbMode's height rather than its bottom.
					gbMode.AutoSizeMode = AutoSizeMode.GrowAndShrink;
					gbMode.AutoSize = true;
					gbAutoJoinSplit.Top = gbMode.Height + 6;
				}
				viewModel.HidePluginSelectorControls();
				// The view model can toggle the OK button only in automated-action modes, because
				// the handler is subscribed only here.
				viewModel.SetBtnOkEnability += EnableBtnOk;
				viewModel.InitGuiFromAutomatedActionSettings(viewModel.SupportsPreTransWithSubsetOfResources);
				viewModel.LookupSettingControlsDatas.LlConfigMTIsVisible = false;
				if (viewModel.IsOnlineAutomatedAction)
				{
					showTMDrivenSegmentationWarningMessage();
				}
				break;
		}

		// Common final layout: the split/join group copies gbMode's margin and width, the tab page
		// ends 4 px below that group, and the form height becomes the tab page bottom plus 100.
		gbAutoJoinSplit.Margin = gbMode.Margin;
		gbAutoJoinSplit.Width = gbMode.Size.Width;
		tpScopeLookup.Height = gbAutoJoinSplit.Bottom + 4;
		Height = tpScopeLookup.Bottom + 100;
	}

	/// <summary>
	///  Creates the Warning ToolTip
	/// </summary>
	private void showTMDrivenSegmentationWarningMessage()
	{
		// The icon sits at the same top as the split/join checkbox, immediately right of it, in a
		// 20x18 box.
		PictureBox warningIcon = new PictureBox();
		warningIcon.Top = cbAutoSplitJoin.Top;
		warningIcon.Left = cbAutoSplitJoin.Right;
		warningIcon.Size = new Size(20, 18);
		Size iconSized = SystemInformation.SmallIconSize;
		// The system warning icon is redrawn with bicubic scaling into a bitmap of the small-icon
		// size. Only the temporary bitmap is disposed; iconOri stays alive as the PictureBox
		// image.
		Bitmap iconOri = new Bitmap(iconSized.Width, iconSized.Height);

		using (Graphics g = Graphics.FromImage(iconOri))
		using (Bitmap warningBitmap = SystemIcons.Warning.ToBitmap())
		{
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.DrawImage(warningBitmap, new Rectangle(Point.Empty, iconSized));
		}

		warningIcon.Image = iconOri;

		// InitializeComponent never assigns components, so it is created on demand; the ToolTip
		// registered in it is then disposed in Dispose.
		components ??= new Container();
		ToolTip warningToolTip = new ToolTip(components);
		// The tip stays up 5000 ms, reappears after 500 ms, and ShowAlways lets it show while the
		// form is inactive.
		warningToolTip.AutoPopDelay = 5000;
		warningToolTip.ReshowDelay = 500;
		warningToolTip.ShowAlways = true;
		warningToolTip.SetToolTip(warningIcon, RentaZoResourceManager.Instance.GetString("PreTrasnslateAndStatisticsForm.AutomatedActions.AutoSplitJoinWarning"));
		gbAutoJoinSplit.Controls.Add(warningIcon);
	}

	/// <summary>
	/// Both variants fill gbMode and receive the view model; only the legacy one is kept in a field
	/// for later use.
	/// </summary>
	private void createLookupSettingsControl()
	{
		if (viewModel.SupportsPreTransWithSubsetOfResources)
		{
			Control preTranslateLookupSettingsControl = new PreTranslateLookupSettingsControl(viewModel);
			preTranslateLookupSettingsControl.Dock = DockStyle.Fill;
			gbMode.Controls.Add(preTranslateLookupSettingsControl);
		}
		else
		{
			legacyLookupControl = new PreTranslateLookupSettingsControlLegacy(viewModel);
			legacyLookupControl.Dock = DockStyle.Fill;
			gbMode.Controls.Add(legacyLookupControl);
		}
	}

	#endregion

	#region Form events

	/// <summary>
	/// base.OnLoad raises Load, so PreTranslateAndStatisticsForm_Load runs first, while beforeLoad
	/// is still true.
	/// </summary>
	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);

		if (DesignHelper.IsDesigning())
		{
			return;
		}

		// Stretches the scope control over the rest of gbScope's display area, measured from its
		// own offset. E.g. display left 3, width 456, control left 8 gives width 456 - 5 = 451.
		int width = gbScope.DisplayRectangle.Width - (scopeSelectionControl.Left - gbScope.DisplayRectangle.Left);
		int height = gbScope.DisplayRectangle.Height - (scopeSelectionControl.Top - gbScope.DisplayRectangle.Top);
		scopeSelectionControl.Size = new Size(width, height);

		if (viewModel.IsOnline)
		{
			checkServerMinVersionAndDisableElementsIfNeccessary();
		}

		// beforeLoad is cleared only after all tabs are filled; clearing it earlier would let the
		// guarded handlers copy half-loaded values back into the view model.
		loadDatasFromViewModel();

		beforeLoad = false;
	}

	/// <summary>
	/// Against a server below the required minimum version, the fragment-assembly and split/join
	/// options are removed and MT and AIQE are re-enabled.
	/// </summary>
	private void checkServerMinVersionAndDisableElementsIfNeccessary()
	{
		if (!ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.RentaZo95,
			 viewModel.ServerProjectDocument.ServerURLForServerProject))
		{
			viewModel.OnDisableFragmentAssemblySettings();
			gbAutoJoinSplit.Visible = false;
			cbAutoSplitJoin.Checked = false;
			viewModel.LookupSettingControlsDatas.CbUseMTIsEnabled = true;
			viewModel.LookupSettingControlsDatas.CbUseAIQEIsEnabled = true;
			// The lookup group loses the fragment panel height, and the form height becomes
			// gbMode.Bottom plus five OK-button heights plus 5; with the designer's 22 px button
			// that is 115 px.
			gbMode.Height -= viewModel.LookupSettingControlsDatas.PlFragmentAssemblyHeight;
			Height = gbMode.Bottom
				+ (5 * btnOk.Height) + 5;
		}
	}

	/// <summary>
	/// btnOk has DialogResult.OK, so the form closes after this handler. Local and online modes
	/// store pretrans and statistics options; automated actions store automated-action settings.
	/// The last three Store calls run in every mode.
	/// </summary>
	private void btnOk_Click(object sender, EventArgs e)
	{
		if (viewModel.IsLocal
			|| viewModel.IsOnline)
		{
			viewModel.StoreGuiInPretransOptions();
			viewModel.StoreGuiInStatisticsOptions();
		}
		else
		{
			viewModel.StoreGuiInAutomatedActionSettings();
		}
		viewModel.StorePerformStatistics();
		viewModel.StorePerformStatisticsWithMt();
		viewModel.StoreCreateProjectTM();

		// When no telemetry logger is registered, GetService yields null and no event is tracked.
		IRentazoTelemetryLogger telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
		telemetryLogger?.TrackEvent(new PreTranslateEvent());
	}

	private void btnHelp_Click(object sender, EventArgs e)
	{
		HelpHelper.ShowHelp("Pre-translate-and-statistics.html");
	}

	//------------------------------------

	private void cbAutoSplitJoin_CheckedChanged(object sender, EventArgs e)
	{
		// This handler has no beforeLoad guard, so it also runs whenever code sets
		// cbAutoSplitJoin.Checked. In both directions it clears the MT, AIQE and fragment-search
		// checks, and it disables those options while split/join is checked. It then reloads the
		// tab, which sets Checked again; an unchanged value raises no further event.
		viewModel.CbAutoSplitJoinIsChecked = cbAutoSplitJoin.Checked;
		viewModel.LlAutoJoinSplitOptionsIsEnabled = cbAutoSplitJoin.Checked;
		viewModel.LookupSettingControlsDatas.PlMTAnalIsEnabled = !cbAutoSplitJoin.Checked;
		viewModel.LookupSettingControlsDatas.CbUseMTIsEnabled = !cbAutoSplitJoin.Checked;
		viewModel.LookupSettingControlsDatas.CbUseMTIsChecked = false;
		viewModel.LookupSettingControlsDatas.CbUseAIQEIsEnabled = !cbAutoSplitJoin.Checked;
		viewModel.LookupSettingControlsDatas.CbUseAIQEIsChecked = false;
		viewModel.LookupSettingControlsDatas.CbFragmentSearchIsChecked = false;
		viewModel.LookupSettingControlsDatas.CbFragmentSearchIsEnabled = !cbAutoSplitJoin.Checked;
		viewModel.SetLookupEnabledStates();
		loadScopeAndLookupTabPage();
	}
	//------------------------------------

	private void cbMinorVersionBefore_CheckedChanged(object sender, EventArgs e)
	{
		// Like the other guarded handlers, this returns while the loaders are setting control
		// values, so loading does not write back into the view model.
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbMinorVersionBeforeIsChecked = cbMinorVersionBefore.Checked;
		// Chained assignment: the note box is enabled with its checkbox, and the view model
		// mirrors both values.
		viewModel.TxtNoteBeforeIsEnabled = txtNoteBefore.Enabled = cbMinorVersionBefore.Checked;
	}

	private void cbMinorVersionAfter_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbMinorVersionAfterIsChecked = cbMinorVersionAfter.Checked;
		viewModel.TxtNoteAfterIsEnabled = txtNoteAfter.Enabled = cbMinorVersionAfter.Checked;
	}

	private void txtNoteBefore_TextChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.TxtNoteBeforeText = txtNoteBefore.Text;
	}

	private void txtNoteAfter_TextChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.TxtNoteAfterText = txtNoteAfter.Text;
	}

	//------------------------------------

	private void cbPerformStatistics_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbPerformStatisticsIsChecked = cbPerformStatistics.Checked;
		// The analysis, tag and word-count groups are enabled when statistics are requested, or,
		// in automated actions only, when statistics with MT are requested.
		viewModel.GbAnalysisIsEnabled = gbAnalysis.Enabled = gbTagMashup.Enabled
			= gbWordCounts.Enabled = cbPerformStatistics.Checked || (cbPerformStatisticsWithMt.Checked && viewModel.IsAutoAction);
	}

	private void cbPerformStatisticsWithMt_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbPerformStatisticsWithMtIsChecked = cbPerformStatisticsWithMt.Checked;
		// Either statistics checkbox being checked enables the three statistics groups.
		viewModel.GbAnalysisIsEnabled = gbAnalysis.Enabled = gbTagMashup.Enabled
			= gbWordCounts.Enabled = cbPerformStatistics.Checked || cbPerformStatisticsWithMt.Checked;
	}

	private void cbProjectTMsAndCorpora_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		// The project-TMs checkbox decides whether the details-by-source checkbox is enabled, and
		// both values are copied into the view model.
		viewModel.CbProjectTMsAndCorporaIsChecked = viewModel.CbTMCorpusDetailsIsEnabled = cbTMCorpusDetails.Enabled = cbProjectTMsAndCorpora.Checked;
	}

	private void cbTMCorpusDetails_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbTMCorpusDetailsIsChecked = cbTMCorpusDetails.Checked;
	}

	private void cbHomogenity_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbHomogenityIsChecked = cbHomogenity.Checked;
	}

	private void cbCreateProjectTM_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbCreateProjectTMIsChecked = cbCreateProjectTM.Checked;
	}

	private void cbIncludeLockedRows_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbIncludeLockedRowsIsChecked = cbIncludeLockedRows.Checked;
	}

	private void cbIncludeSpaces_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbIncludeSpacesIsChecked = cbIncludeSpaces.Checked;
	}

	private void cbShowWeightedCounts_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbShowWeightedCountsIsChecked = cbShowWeightedCounts.Checked;
	}

	private void cbRepetitionPreferenceOver100_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbRepetitionPreferenceOver100IsChecked = cbRepetitionPreferenceOver100.Checked;
	}

	private void cbCrossFileRepetition_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.CbCrossFileRepetitionIsChecked = cbCrossFileRepetition.Checked;
	}

	private void rbRentaZo_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.RbRentaZoIsChecked = rbRentaZo.Checked;
	}

	private void rbTrados_CheckedChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.RbTradosIsChecked = rbTrados.Checked;
	}

	private void tbTagWordWeight_TextChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.TbTagWordWeightText = tbTagWordWeight.Text;
	}

	private void tbTagCharWeight_TextChanged(object sender, EventArgs e)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.TbTagCharWeightText = tbTagCharWeight.Text;
	}

	/// <summary>
	/// KeyPreview is set on the form, so F1 reaches this handler even when a child control has
	/// focus.
	/// </summary>
	private void PreTranslateForm_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyData == Keys.F1)
		{
			btnHelp_Click(null, null);
		}
	}

	/// <summary>
	/// Runs inside base.OnLoad while beforeLoad is true. It passes the initial scope straight to
	/// the view model because the guarded scopeSelectionControl_ScopeChanged would drop it.
	/// </summary>
	private void PreTranslateAndStatisticsForm_Load(object sender, EventArgs e)
	{
		viewModel.ScopeSelectionControl_ScopeChanged(scopeSelectionControl.Scope);

		// The null check covers the case where no project document is open.
		if (ClientApplication.Instance.CurrentProjectDocument != null)
		{
			if (ClientApplication.Instance.CurrentProjectDocument.IsLocalCopyProject)
			{
				if (!ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin)
				{
					gbAutoJoinSplit.Enabled = false;
				}
			}
		}
	}

	private void llAutoJoinSplitOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		// Outside automated actions the dialog edits a fresh settings object built from
		// PretransOptions, and values are copied back only on OK, so Cancel leaves PretransOptions
		// unchanged.
		if (!viewModel.IsAutomatedActionSettings)
		{
			AutoJoinSplitSettingsForm.SplitJoinSettings splitJoinSettings = new()
			{
				MinSegmentLength = viewModel.PretransOptions.MinSegmentLength,
				MaxNumberOfSegmentsToJoin = viewModel.PretransOptions.MaxNumberOfSegmentsToJoin,
				MinMatchImprovement = viewModel.PretransOptions.MinMatchImprovement
			};
			using (AutoJoinSplitSettingsForm form = new(splitJoinSettings))
			{
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					viewModel.PretransOptions.MinSegmentLength = splitJoinSettings.MinSegmentLength;
					viewModel.PretransOptions.MaxNumberOfSegmentsToJoin = splitJoinSettings.MaxNumberOfSegmentsToJoin;
					viewModel.PretransOptions.MinMatchImprovement = splitJoinSettings.MinMatchImprovement;
				}
			}
		}
		else
		{
			// For automated actions the settings object is created on the first click from
			// AutomatedActionSettings and then reused, so later clicks start from it. The dialog
			// result is not checked here.
			if (viewModel.AutomatedSplitJoinSettings == null)
			{
				viewModel.AutomatedSplitJoinSettings = new()
				{
					MinSegmentLength = viewModel.AutomatedActionSettings.MinSegmentLength,
					MaxNumberOfSegmentsToJoin = viewModel.AutomatedActionSettings.MaxNumberOfSegmentsToJoin,
					MinMatchImprovement = viewModel.AutomatedActionSettings.MinMatchImprovement
				};
			}
			using (AutoJoinSplitSettingsForm form = new(viewModel.AutomatedSplitJoinSettings))
			{
				form.ShowDialog(this);
			}
		}
	}

	//------------------------------------

	void OnStatusSelectionChanged(object sender, EventArgs e)
	{
		// Shared by every radio button and checkbox on the confirm/lock tab. Switching a radio
		// raises CheckedChanged on both the old and the new button, so it may run twice; each run
		// copies the complete state. The target statuses and the lock option are enabled only when
		// a status change is chosen.
		if (beforeLoad)
		{
			return;
		}

		viewModel.RbNoStatusChangeIsChecked = rbNoStatusChange.Checked;
		viewModel.RbChangeIceSpiceContextIsChecked = rbChangeIceSpiceContext.Checked;
		viewModel.RbChangeContextIsChecked = rbChangeContext.Checked;
		viewModel.RbChangeExactIsChecked = rbChangeExact.Checked;
		viewModel.CbChangeOnlyUnambiguousIsChecked = cbChangeOnlyUnambiguous.Checked;
		viewModel.CbChangeOnlyUnambiguousIsEnabled = !rbNoStatusChange.Checked;
		viewModel.RbStatusConfirmedIsEnabled = !rbNoStatusChange.Checked;
		viewModel.RbStatusPretransIsEnabled = !rbNoStatusChange.Checked;
		viewModel.RbStatusProofreadIsEnabled = !rbNoStatusChange.Checked;
		viewModel.RbStatusRev1ConfirmedIsEnabled = !rbNoStatusChange.Checked;
		viewModel.CbStatusLockedIsEnabled = !rbNoStatusChange.Checked;
		viewModel.RbStatusConfirmedIsChecked = rbStatusConfirmed.Checked;
		viewModel.RbStatusPretransIsChecked = rbStatusPretrans.Checked;
		viewModel.RbStatusProofreadIsChecked = rbStatusProofread.Checked;
		viewModel.RbStatusRev1ConfirmedIsChecked = rbStatusRev1Confirmed.Checked;
		viewModel.CbStatusLockedIsChecked = cbStatusLocked.Checked;
		cbChangeOnlyUnambiguous.Enabled = viewModel.CbChangeOnlyUnambiguousIsEnabled;
		rbStatusPretrans.Enabled = viewModel.RbStatusPretransIsEnabled;
		rbStatusConfirmed.Enabled = viewModel.RbStatusConfirmedIsEnabled;
		rbStatusRev1Confirmed.Enabled = viewModel.RbStatusRev1ConfirmedIsEnabled;
		rbStatusProofread.Enabled = viewModel.RbStatusProofreadIsEnabled;
		cbStatusLocked.Enabled = viewModel.CbStatusLockedIsEnabled;
	}

	private void ConfigureMTPluginClicked()
	{
		// Closes with DialogResult.Abort, which differs from the OK and Cancel results set by the
		// two buttons.
		DialogResult = DialogResult.Abort;
		Close();
	}

	private void SetTMDrivenSegmentationStates()
	{
		// Setting Checked here can raise the unguarded cbAutoSplitJoin_CheckedChanged, which
		// rewrites the MT and fragment options and reloads the tab.
		gbAutoJoinSplit.Enabled = viewModel.GbAutoJoinSplitIsEnabled;
		cbAutoSplitJoin.Enabled = viewModel.CbAutoSplitJoinIsEnabled;
		cbAutoSplitJoin.Checked = viewModel.CbAutoSplitJoinIsChecked;
	}

	private void EnableBtnOk(bool isEnable)
	{
		btnOk.Enabled = isEnable;
	}

	private void disableSelectedDocumentsIfNecessary()
	{
		// Relies on ScopeSelector having been set to scopeSelectionControl in the constructor.
		viewModel.ScopeSelector.DisableSelectedDocumentsIfNecesarry(viewModel.SelectedDocOrDivisionGuids);
	}

	private void loadDatasFromViewModel()
	{
		// The scope and lookup tab is loaded first; all four loaders run while beforeLoad is still
		// true.
		loadScopeAndLookupTabPage();
		loadConfirmLockTabPage();
		loadVersioningTabPage();
		loadStatisticsTabPage();
	}

	/// <summary>
	/// Not idempotent: each call shifts the three groups up another 18 px. With designer positions
	/// gbAnalysis moves 50→32, gbWordCounts 278→260 and gbTagMashup 354→336.
	/// </summary>
	private void HidePerformStatisticsWithMtCheckbox()
	{
		cbPerformStatisticsWithMt.Visible = false;
		var cbPerformStatisticsWithMTHeightMargin = 18;
		gbAnalysis.Top -= cbPerformStatisticsWithMTHeightMargin;
		gbWordCounts.Top -= cbPerformStatisticsWithMTHeightMargin;
		gbTagMashup.Top -= cbPerformStatisticsWithMTHeightMargin;
	}

	private void loadStatisticsTabPage()
	{
		cbPerformStatistics.Checked = viewModel.CbPerformStatisticsIsChecked;
		cbPerformStatisticsWithMt.Checked = viewModel.CbPerformStatisticsWithMtIsChecked;
		cbPerformStatisticsWithMt.Enabled = viewModel.SupportsStatisticsWithMt;

		// Outside automated actions the MT-count checkbox is hidden. In a local automated action
		// without ShowAllTemplateProperties it stays visible, in italics, only when checked, and
		// is hidden otherwise. Other automated cases show it normally.
		if (!viewModel.IsAutoAction)
		{
			HidePerformStatisticsWithMtCheckbox();
		}
		else
		{
			if (viewModel.IsLocalAutomatedAction && !viewModel.ShowAllTemplateProperties)
			{
				if (viewModel.CbPerformStatisticsWithMtIsChecked)
				{
					// Builds a copy of the current font with Italic added to its existing style.
					cbPerformStatisticsWithMt.Font = new Font(cbPerformStatisticsWithMt.Font,
															  cbPerformStatisticsWithMt.Font.Style | FontStyle.Italic);
				}
				else
				{
					HidePerformStatisticsWithMtCheckbox();
				}
			}
		}

		// The chained assignment evaluates right to left, so one computed value goes to all three
		// groups and the view model. Outside automated actions only cbPerformStatistics counts.
		gbAnalysis.Enabled = viewModel.GbAnalysisIsEnabled = gbTagMashup.Enabled = gbWordCounts.Enabled 
			= cbPerformStatistics.Checked || (cbPerformStatisticsWithMt.Checked && viewModel.IsAutoAction);

		// These setters may raise the guarded handlers, but beforeLoad is still true, so nothing
		// is written back.
		cbProjectTMsAndCorpora.Checked = viewModel.CbProjectTMsAndCorporaIsChecked;
		cbTMCorpusDetails.Enabled = viewModel.CbTMCorpusDetailsIsEnabled;
		cbTMCorpusDetails.Checked = viewModel.CbTMCorpusDetailsIsChecked;
		cbHomogenity.Enabled = viewModel.CbHomogenityIsEnabled;
		cbHomogenity.Checked = viewModel.CbHomogenityIsChecked;
		cbCreateProjectTM.Checked = viewModel.CbCreateProjectTMIsChecked;
		cbIncludeLockedRows.Enabled = viewModel.CbIncludeLockedRowsIsEnabled;
		cbIncludeLockedRows.Checked = viewModel.CbIncludeLockedRowsIsChecked;
		cbIncludeSpaces.Enabled = viewModel.CbIncludeSpacesIsEnabled;
		cbIncludeSpaces.Checked = viewModel.CbIncludeSpacesIsChecked;
		cbShowWeightedCounts.Checked = viewModel.CbShowWeightedCountsIsChecked;
		cbRepetitionPreferenceOver100.Checked = viewModel.CbRepetitionPreferenceOver100IsChecked;
		cbCrossFileRepetition.Checked = viewModel.CbCrossFileRepetitionIsChecked;
		rbRentaZo.Checked = viewModel.RbRentaZoIsChecked;
		rbTrados.Checked = viewModel.RbTradosIsChecked;
		tbTagWordWeight.Enabled = viewModel.TbTagWordWeightIsEnabled;
		tbTagWordWeight.Text = viewModel.TbTagWordWeightText;
		tbTagCharWeight.Enabled = viewModel.TbTagCharWeightIsEnabled;
		tbTagCharWeight.Text = viewModel.TbTagCharWeightText;
	}

	private void loadVersioningTabPage()
	{
		cbMinorVersionBefore.Checked = viewModel.CbMinorVersionBeforeIsChecked;
		txtNoteBefore.Enabled = viewModel.TxtNoteBeforeIsEnabled;
		txtNoteBefore.Text = viewModel.TxtNoteBeforeText;
		cbMinorVersionAfter.Checked = viewModel.CbMinorVersionAfterIsChecked;
		txtNoteAfter.Enabled = viewModel.TxtNoteAfterIsEnabled;
		txtNoteAfter.Text = viewModel.TxtNoteAfterText;
	}

	private void loadConfirmLockTabPage()
	{
		rbNoStatusChange.Checked = viewModel.RbNoStatusChangeIsChecked;
		rbChangeIceSpiceContext.Checked = viewModel.RbChangeIceSpiceContextIsChecked;
		rbChangeContext.Checked = viewModel.RbChangeContextIsChecked;
		rbChangeExact.Checked = viewModel.RbChangeExactIsChecked;
		
		// The parenthesized assignment stores the view-model flag and uses the same value for the
		// checkbox.
		cbChangeOnlyUnambiguous.Enabled = (viewModel.CbChangeOnlyUnambiguousIsEnabled = !viewModel.RbNoStatusChangeIsChecked);
		cbChangeOnlyUnambiguous.Checked = viewModel.CbChangeOnlyUnambiguousIsChecked;

		// Enabled states are set here explicitly because OnStatusSelectionChanged returns early
		// during loading; they derive from rbNoStatusChange, which was set a few lines above.
		viewModel.CbChangeOnlyUnambiguousIsEnabled = !rbNoStatusChange.Checked;
		viewModel.RbStatusConfirmedIsEnabled = !rbNoStatusChange.Checked;
		viewModel.RbStatusPretransIsEnabled = !rbNoStatusChange.Checked;
		viewModel.RbStatusProofreadIsEnabled = !rbNoStatusChange.Checked;
		viewModel.RbStatusRev1ConfirmedIsEnabled = !rbNoStatusChange.Checked;
		viewModel.CbStatusLockedIsEnabled = !rbNoStatusChange.Checked;
		rbStatusPretrans.Enabled = viewModel.RbStatusPretransIsEnabled;
		rbStatusPretrans.Checked = viewModel.RbStatusPretransIsChecked;
		rbStatusConfirmed.Enabled = viewModel.RbStatusConfirmedIsEnabled;
		rbStatusConfirmed.Checked = viewModel.RbStatusConfirmedIsChecked;
		rbStatusRev1Confirmed.Enabled = viewModel.RbStatusRev1ConfirmedIsEnabled;
		rbStatusRev1Confirmed.Checked = viewModel.RbStatusRev1ConfirmedIsChecked;
		rbStatusProofread.Enabled = viewModel.RbStatusProofreadIsEnabled;
		rbStatusProofread.Checked = viewModel.RbStatusProofreadIsChecked;
		cbStatusLocked.Enabled = viewModel.CbStatusLockedIsEnabled;
		cbStatusLocked.Checked = viewModel.CbStatusLockedIsChecked;
	}

	/// <summary>
	/// Runs at load and after every split/join toggle. gbMode and gbAutoJoinSplit are always made
	/// visible, and gbScope follows the view model. The checkbox is checked only if the view model
	/// says so and the group is enabled.
	/// </summary>
	private void loadScopeAndLookupTabPage()
	{
		gbScope.Visible = viewModel.GbScopeIsVisible;
		gbMode.Visible = true;
		viewModel.OnRefreshLookupSettingByViewMoldel();

		gbAutoJoinSplit.Visible = true;
		gbAutoJoinSplit.Enabled = viewModel.GbAutoJoinSplitIsEnabled;
		cbAutoSplitJoin.Enabled = viewModel.CbAutoSplitJoinIsEnabled;
		cbAutoSplitJoin.Checked = viewModel.CbAutoSplitJoinIsChecked && viewModel.GbAutoJoinSplitIsEnabled;
		llAutoJoinSplitOptions.Enabled = viewModel.IsAutoSplitJoinCheckedAndEnabled();
	}

	//------------------------------------

	private bool beforeLoad = true;

	/// <summary>
	/// The initial scope is delivered by PreTranslateAndStatisticsForm_Load; this handler forwards
	/// only the changes made after loading.
	/// </summary>
	private void scopeSelectionControl_ScopeChanged(Scope scope)
	{
		if (beforeLoad)
		{
			return;
		}

		viewModel.ScopeSelectionControl_ScopeChanged(scope);
	}

	/// <summary>
	/// The view model is disposed with the form, so the caller must not use it after the dialog is
	/// disposed. The null-conditional calls tolerate a missing container or view model.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			components?.Dispose();
			viewModel?.Dispose();
		}

		base.Dispose(disposing);
	}

	#endregion

	#region Windows Form Designer generated code

	/// <summary>
	/// Stays null unless showTMDrivenSegmentationWarningMessage creates it.
	/// </summary>
	private IContainer components;
	private TabControl tabControl;
	private TabPage tpScopeLookup;
	private TabPage tpConfirmLock;
	private TabPage tpVersioning;
	private TabPage tpStatistics;
	private GroupBox gbMode;
	private GroupBox gbScope;
	private GroupBox gbAutoJoinSplit;
	private ScopeSelectionControl scopeSelectionControl;
	private CheckBox cbAutoSplitJoin;
	private LinkLabelEx llAutoJoinSplitOptions;
	private Button btnOk;
	private Button bCancel;
	private Button btnHelp;
	private Label label6;
	private HorizontalLine horizontalLine1;
	private RadioButton rbChangeExact;
	private RadioButton rbChangeContext;
	private RadioButton rbChangeIceSpiceContext;
	private RadioButton rbNoStatusChange;
	private Label label4;
	private CheckBox cbChangeOnlyUnambiguous;
	private Label label5;
	private Panel pnlStatusOptions;
	private RadioButton rbStatusPretrans;
	private RadioButton rbStatusProofread;
	private RadioButton rbStatusRev1Confirmed;
	private RadioButton rbStatusConfirmed;
	private CheckBox cbStatusLocked;
	private CheckBox cbMinorVersionBefore;
	private Label lblNoteSnapshotBefore;
	private TextBox txtNoteBefore;
	private CheckBox cbMinorVersionAfter;
	private Label lblNoteSnapshotAfter;
	private TextBox txtNoteAfter;
	private CheckBox cbPerformStatistics;
	private GroupBox gbAnalysis;
	private CheckBox cbCrossFileRepetition;
	private CheckBox cbRepetitionPreferenceOver100;
	private CheckBox cbShowWeightedCounts;
	private CheckBox cbIncludeSpaces;
	private CheckBox cbIncludeLockedRows;
	private CheckBox cbCreateProjectTM;
	private CheckBox cbHomogenity;
	private CheckBox cbTMCorpusDetails;
	private CheckBox cbProjectTMsAndCorpora;
	private HorizontalLine horizontalLine3;
	private HorizontalLine horizontalLine2;
	private GroupBox gbWordCounts;
	private RadioButton rbRentaZo;
	private RadioButton rbTrados;
	private GroupBox gbTagMashup;
	private Label lblTagWeight;
	private TextBox tbTagWordWeight;
	private Label lblWord;
	private TextBox tbTagCharWeight;
	private Label lblCharacters;
	private CheckBox cbPerformStatisticsWithMt;

	/// <summary>
	/// Each control's default Checked value is set before its CheckedChanged handler is attached,
	/// so these defaults raise no handler calls. The versioning tab is always added here, and the
	/// constructor may remove it later.
	/// </summary>
	private void InitializeComponent()
	{
		this.tabControl = new TabControl();
		this.tpScopeLookup = new TabPage();
		this.gbAutoJoinSplit = new GroupBox();
		this.llAutoJoinSplitOptions = new LinkLabelEx();
		this.cbAutoSplitJoin = new CheckBox();
		this.gbScope = new GroupBox();
		this.scopeSelectionControl = new ScopeSelectionControl();
		this.gbMode = new GroupBox();
		this.tpConfirmLock = new TabPage();
		this.cbStatusLocked = new CheckBox();
		this.pnlStatusOptions = new Panel();
		this.rbStatusProofread = new RadioButton();
		this.rbStatusRev1Confirmed = new RadioButton();
		this.rbStatusConfirmed = new RadioButton();
		this.rbStatusPretrans = new RadioButton();
		this.label5 = new Label();
		this.cbChangeOnlyUnambiguous = new CheckBox();
		this.rbChangeExact = new RadioButton();
		this.rbChangeContext = new RadioButton();
		this.rbChangeIceSpiceContext = new RadioButton();
		this.rbNoStatusChange = new RadioButton();
		this.label4 = new Label();
		this.horizontalLine1 = new HorizontalLine();
		this.label6 = new Label();
		this.tpVersioning = new TabPage();
		this.txtNoteAfter = new TextBox();
		this.lblNoteSnapshotAfter = new Label();
		this.cbMinorVersionAfter = new CheckBox();
		this.txtNoteBefore = new TextBox();
		this.lblNoteSnapshotBefore = new Label();
		this.cbMinorVersionBefore = new CheckBox();
		this.tpStatistics = new TabPage();
		this.cbPerformStatisticsWithMt = new CheckBox();
		this.gbTagMashup = new GroupBox();
		this.lblCharacters = new Label();
		this.tbTagCharWeight = new TextBox();
		this.lblWord = new Label();
		this.tbTagWordWeight = new TextBox();
		this.lblTagWeight = new Label();
		this.gbWordCounts = new GroupBox();
		this.rbTrados = new RadioButton();
		this.rbRentaZo = new RadioButton();
		this.gbAnalysis = new GroupBox();
		this.horizontalLine2 = new HorizontalLine();
		this.horizontalLine3 = new HorizontalLine();
		this.cbCrossFileRepetition = new CheckBox();
		this.cbRepetitionPreferenceOver100 = new CheckBox();
		this.cbShowWeightedCounts = new CheckBox();
		this.cbIncludeSpaces = new CheckBox();
		this.cbIncludeLockedRows = new CheckBox();
		this.cbCreateProjectTM = new CheckBox();
		this.cbHomogenity = new CheckBox();
		this.cbTMCorpusDetails = new CheckBox();
		this.cbProjectTMsAndCorpora = new CheckBox();
		this.cbPerformStatistics = new CheckBox();
		this.btnOk = new Button();
		this.bCancel = new Button();
		this.btnHelp = new Button();
		this.tabControl.SuspendLayout();
		this.tpScopeLookup.SuspendLayout();
		this.gbAutoJoinSplit.SuspendLayout();
		this.gbScope.SuspendLayout();
		this.tpConfirmLock.SuspendLayout();
		this.pnlStatusOptions.SuspendLayout();
		this.tpVersioning.SuspendLayout();
		this.tpStatistics.SuspendLayout();
		this.gbTagMashup.SuspendLayout();
		this.gbWordCounts.SuspendLayout();
		this.gbAnalysis.SuspendLayout();
		this.SuspendLayout();
		// 
		// tabControl
		// 
		this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.tabControl.Controls.Add(this.tpScopeLookup);
		this.tabControl.Controls.Add(this.tpConfirmLock);
		this.tabControl.Controls.Add(this.tpVersioning);
		this.tabControl.Controls.Add(this.tpStatistics);
		this.tabControl.ItemSize = new Size(99, 18);
		this.tabControl.Location = new Point(8, 8);
		this.tabControl.Name = "tabControl";
		this.tabControl.SelectedIndex = 0;
		this.tabControl.Size = new Size(482, 595);
		this.tabControl.TabIndex = 0;
		// 
		// tpScopeLookup
		// 
		this.tpScopeLookup.Controls.Add(this.gbAutoJoinSplit);
		this.tpScopeLookup.Controls.Add(this.gbScope);
		this.tpScopeLookup.Controls.Add(this.gbMode);
		this.tpScopeLookup.Location = new Point(4, 22);
		this.tpScopeLookup.Name = "tpScopeLookup";
		this.tpScopeLookup.Padding = new Padding(3);
		this.tpScopeLookup.Size = new Size(474, 569);
		this.tpScopeLookup.TabIndex = 0;
		this.tpScopeLookup.Text = "Scope and lookup";
		this.tpScopeLookup.UseVisualStyleBackColor = true;
		// 
		// gbAutoJoinSplit
		// 
		this.gbAutoJoinSplit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.gbAutoJoinSplit.Controls.Add(this.llAutoJoinSplitOptions);
		this.gbAutoJoinSplit.Controls.Add(this.cbAutoSplitJoin);
		this.gbAutoJoinSplit.Location = new Point(4, 517);
		this.gbAutoJoinSplit.Name = "gbAutoJoinSplit";
		this.gbAutoJoinSplit.Size = new Size(462, 42);
		this.gbAutoJoinSplit.TabIndex = 2;
		this.gbAutoJoinSplit.TabStop = false;
		this.gbAutoJoinSplit.Text = "TM-driven segmentation";
		// 
		// llAutoJoinSplitOptions
		// 
		this.llAutoJoinSplitOptions.ActiveLinkColor = Color.FromArgb(0, 0, 192);
		this.llAutoJoinSplitOptions.Font = new Font("Verdana", 8.25f);
		this.llAutoJoinSplitOptions.ForeColor = Color.FromArgb(0, 0, 192);
		this.llAutoJoinSplitOptions.LinkArea = new LinkArea(0, 12);
		this.llAutoJoinSplitOptions.LinkBehavior = LinkBehavior.NeverUnderline;
		this.llAutoJoinSplitOptions.LinkColor = Color.FromArgb(0, 0, 192);
		this.llAutoJoinSplitOptions.Location = new Point(311, 19);
		this.llAutoJoinSplitOptions.Name = "llAutoJoinSplitOptions";
		this.llAutoJoinSplitOptions.Size = new Size(132, 20);
		this.llAutoJoinSplitOptions.TabIndex = 1;
		this.llAutoJoinSplitOptions.TabStop = true;
		this.llAutoJoinSplitOptions.Text = "Settings...";
		this.llAutoJoinSplitOptions.TextAlign = ContentAlignment.TopRight;
		this.llAutoJoinSplitOptions.UseCompatibleTextRendering = true;
		this.llAutoJoinSplitOptions.VisitedLinkColor = Color.FromArgb(0, 0, 192);
		this.llAutoJoinSplitOptions.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llAutoJoinSplitOptions_LinkClicked);
		// 
		// cbAutoSplitJoin
		// 
		this.cbAutoSplitJoin.AutoSize = true;
		this.cbAutoSplitJoin.CheckAlign = ContentAlignment.TopLeft;
		this.cbAutoSplitJoin.Location = new Point(8, 18);
		this.cbAutoSplitJoin.Name = "cbAutoSplitJoin";
		this.cbAutoSplitJoin.Size = new Size(267, 17);
		this.cbAutoSplitJoin.TabIndex = 0;
		this.cbAutoSplitJoin.Text = "Automatically join and &split segments for best match";
		this.cbAutoSplitJoin.TextAlign = ContentAlignment.TopLeft;
		this.cbAutoSplitJoin.UseVisualStyleBackColor = false;
		this.cbAutoSplitJoin.CheckedChanged += new EventHandler(this.cbAutoSplitJoin_CheckedChanged);
		// 
		// gbScope
		// 
		this.gbScope.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.gbScope.Controls.Add(this.scopeSelectionControl);
		this.gbScope.Location = new Point(4, 4);
		this.gbScope.Name = "gbScope";
		this.gbScope.Size = new Size(462, 100);
		this.gbScope.TabIndex = 0;
		this.gbScope.TabStop = false;
		this.gbScope.Text = "Scope";
		// 
		// scopeSelectionControl
		// 
		this.scopeSelectionControl.ActiveDocumentIsAvailable = true;
		this.scopeSelectionControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.scopeSelectionControl.FromCursorIsAvailable = true;
		this.scopeSelectionControl.IncludeViewsIsAvailable = true;
		this.scopeSelectionControl.Location = new Point(8, 16);
		this.scopeSelectionControl.Name = "scopeSelectionControl";
		this.scopeSelectionControl.OpennedDocsIsAvailable = true;
		this.scopeSelectionControl.ProjectIsAvailable = true;
		this.scopeSelectionControl.SelectedDocsIsAvailable = true;
		this.scopeSelectionControl.SelectionIsAvailable = true;
		this.scopeSelectionControl.Size = new Size(347, 80);
		this.scopeSelectionControl.TabIndex = 0;
		this.scopeSelectionControl.TwoColumnsMode = true;
		this.scopeSelectionControl.ScopeChanged += new ScopeChangedDelegate(this.scopeSelectionControl_ScopeChanged);
		// 
		// gbMode
		// 
		this.gbMode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.gbMode.Location = new Point(4, 110);
		this.gbMode.Name = "gbMode";
		this.gbMode.Size = new Size(462, 401);
		this.gbMode.TabIndex = 1;
		this.gbMode.TabStop = false;
		this.gbMode.Text = "Lookup";
		// 
		// tpConfirmLock
		// 
		this.tpConfirmLock.Controls.Add(this.cbStatusLocked);
		this.tpConfirmLock.Controls.Add(this.pnlStatusOptions);
		this.tpConfirmLock.Controls.Add(this.label5);
		this.tpConfirmLock.Controls.Add(this.cbChangeOnlyUnambiguous);
		this.tpConfirmLock.Controls.Add(this.rbChangeExact);
		this.tpConfirmLock.Controls.Add(this.rbChangeContext);
		this.tpConfirmLock.Controls.Add(this.rbChangeIceSpiceContext);
		this.tpConfirmLock.Controls.Add(this.rbNoStatusChange);
		this.tpConfirmLock.Controls.Add(this.label4);
		this.tpConfirmLock.Controls.Add(this.horizontalLine1);
		this.tpConfirmLock.Controls.Add(this.label6);
		this.tpConfirmLock.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic);
		this.tpConfirmLock.Location = new Point(4, 22);
		this.tpConfirmLock.Name = "tpConfirmLock";
		this.tpConfirmLock.Padding = new Padding(3);
		this.tpConfirmLock.Size = new Size(474, 569);
		this.tpConfirmLock.TabIndex = 1;
		this.tpConfirmLock.Text = "Confirm/lock";
		this.tpConfirmLock.UseVisualStyleBackColor = true;
		// 
		// cbStatusLocked
		// 
		this.cbStatusLocked.Enabled = false;
		this.cbStatusLocked.Font = new Font("Microsoft Sans Serif", 8.25f);
		this.cbStatusLocked.Location = new Point(16, 304);
		this.cbStatusLocked.Name = "cbStatusLocked";
		this.cbStatusLocked.Size = new Size(340, 20);
		this.cbStatusLocked.TabIndex = 9;
		this.cbStatusLocked.Text = "Make rows &locked";
		this.cbStatusLocked.UseVisualStyleBackColor = false;
		this.cbStatusLocked.CheckedChanged += new EventHandler(this.OnStatusSelectionChanged);
		// 
		// pnlStatusOptions
		// 
		this.pnlStatusOptions.Controls.Add(this.rbStatusProofread);
		this.pnlStatusOptions.Controls.Add(this.rbStatusRev1Confirmed);
		this.pnlStatusOptions.Controls.Add(this.rbStatusConfirmed);
		this.pnlStatusOptions.Controls.Add(this.rbStatusPretrans);
		this.pnlStatusOptions.Location = new Point(0, 222);
		this.pnlStatusOptions.Name = "pnlStatusOptions";
		this.pnlStatusOptions.Size = new Size(346, 96);
		this.pnlStatusOptions.TabIndex = 8;
		// 
		// rbStatusProofread
		// 
		this.rbStatusProofread.Enabled = false;
		this.rbStatusProofread.Font = new Font("Microsoft Sans Serif", 8.25f);
		this.rbStatusProofread.Location = new Point(16, 60);
		this.rbStatusProofread.Name = "rbStatusProofread";
		this.rbStatusProofread.Size = new Size(340, 20);
		this.rbStatusProofread.TabIndex = 3;
		this.rbStatusProofread.Text = "New status: reviewer &2 confirmed";
		this.rbStatusProofread.UseVisualStyleBackColor = false;
		this.rbStatusProofread.CheckedChanged += new EventHandler(this.OnStatusSelectionChanged);
		// 
		// rbStatusRev1Confirmed
		// 
		this.rbStatusRev1Confirmed.Enabled = false;
		this.rbStatusRev1Confirmed.Font = new Font("Microsoft Sans Serif", 8.25f);
		this.rbStatusRev1Confirmed.Location = new Point(16, 40);
		this.rbStatusRev1Confirmed.Name = "rbStatusRev1Confirmed";
		this.rbStatusRev1Confirmed.Size = new Size(340, 20);
		this.rbStatusRev1Confirmed.TabIndex = 2;
		this.rbStatusRev1Confirmed.Text = "New status: reviewer 1 confirmed";
		this.rbStatusRev1Confirmed.UseVisualStyleBackColor = false;
		this.rbStatusRev1Confirmed.CheckedChanged += new EventHandler(this.OnStatusSelectionChanged);
		// 
		// rbStatusConfirmed
		// 
		this.rbStatusConfirmed.Checked = true;
		this.rbStatusConfirmed.Enabled = false;
		this.rbStatusConfirmed.Font = new Font("Microsoft Sans Serif", 8.25f);
		this.rbStatusConfirmed.Location = new Point(16, 20);
		this.rbStatusConfirmed.Name = "rbStatusConfirmed";
		this.rbStatusConfirmed.Size = new Size(340, 20);
		this.rbStatusConfirmed.TabIndex = 1;
		this.rbStatusConfirmed.TabStop = true;
		this.rbStatusConfirmed.Text = "New status: translator co&nfirmed";
		this.rbStatusConfirmed.UseVisualStyleBackColor = false;
		this.rbStatusConfirmed.CheckedChanged += new EventHandler(this.OnStatusSelectionChanged);
		// 
		// rbStatusPretrans
		// 
		this.rbStatusPretrans.Enabled = false;
		this.rbStatusPretrans.Font = new Font("Microsoft Sans Serif", 8.25f);
		this.rbStatusPretrans.Location = new Point(16, 0);
		this.rbStatusPretrans.Name = "rbStatusPretrans";
		this.rbStatusPretrans.Size = new Size(340, 20);
		this.rbStatusPretrans.TabIndex = 0;
		this.rbStatusPretrans.Text = "New status: pre-&translated";
		this.rbStatusPretrans.UseVisualStyleBackColor = false;
		this.rbStatusPretrans.CheckedChanged += new EventHandler(this.OnStatusSelectionChanged);
		// 
		// label5
		// 
		this.label5.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		this.label5.Location = new Point(4, 202);
		this.label5.Name = "label5";
		this.label5.Size = new Size(356, 20);
		this.label5.TabIndex = 7;
		this.label5.Text = "Status change...";
		// 
		// cbChangeOnlyUnambiguous
		// 
		this.cbChangeOnlyUnambiguous.Font = new Font("Microsoft Sans Serif", 8.25f);
		this.cbChangeOnlyUnambiguous.Location = new Point(16, 174);
		this.cbChangeOnlyUnambiguous.Name = "cbChangeOnlyUnambiguous";
		this.cbChangeOnlyUnambiguous.Size = new Size(340, 20);
		this.cbChangeOnlyUnambiguous.TabIndex = 6;
		this.cbChangeOnlyUnambiguous.Text = "Only if match is &unambiguous";
		this.cbChangeOnlyUnambiguous.UseVisualStyleBackColor = false;
		this.cbChangeOnlyUnambiguous.CheckedChanged += new EventHandler(this.OnStatusSelectionChanged);
		// 
		// rbChangeExact
		// 
		this.rbChangeExact.Font = new Font("Microsoft Sans Serif", 8.25f);
		this.rbChangeExact.Location = new Point(16, 154);
		this.rbChangeExact.Name = "rbChangeExact";
		this.rbChangeExact.Size = new Size(340, 20);
		this.rbChangeExact.TabIndex = 5;
		this.rbChangeExact.Text = "&Exact match";
		this.rbChangeExact.UseVisualStyleBackColor = false;
		this.rbChangeExact.CheckedChanged += new EventHandler(this.OnStatusSelectionChanged);
		// 
		// rbChangeContext
		// 
		this.rbChangeContext.Font = new Font("Microsoft Sans Serif", 8.25f);
		this.rbChangeContext.Location = new Point(16, 134);
		this.rbChangeContext.Name = "rbChangeContext";
		this.rbChangeContext.Size = new Size(340, 20);
		this.rbChangeContext.TabIndex = 4;
		this.rbChangeContext.Text = "E&xact match with context";
		this.rbChangeContext.UseVisualStyleBackColor = false;
		this.rbChangeContext.CheckedChanged += new EventHandler(this.OnStatusSelectionChanged);
		// 
		// rbChangeIceSpiceContext
		// 
		this.rbChangeIceSpiceContext.Font = new Font("Microsoft Sans Serif", 8.25f);
		this.rbChangeIceSpiceContext.Location = new Point(16, 114);
		this.rbChangeIceSpiceContext.Name = "rbChangeIceSpiceContext";
		this.rbChangeIceSpiceContext.Size = new Size(340, 20);
		this.rbChangeIceSpiceContext.TabIndex = 3;
		this.rbChangeIceSpiceContext.Text = "Exact match with &double context";
		this.rbChangeIceSpiceContext.UseVisualStyleBackColor = false;
		this.rbChangeIceSpiceContext.CheckedChanged += new EventHandler(this.OnStatusSelectionChanged);
		// 
		// rbNoStatusChange
		// 
		this.rbNoStatusChange.Checked = true;
		this.rbNoStatusChange.Font = new Font("Microsoft Sans Serif", 8.25f);
		this.rbNoStatusChange.Location = new Point(16, 94);
		this.rbNoStatusChange.Name = "rbNoStatusChange";
		this.rbNoStatusChange.Size = new Size(340, 20);
		this.rbNoStatusChange.TabIndex = 2;
		this.rbNoStatusChange.TabStop = true;
		this.rbNoStatusChange.Text = "&Do not confirm or lock segments";
		this.rbNoStatusChange.UseVisualStyleBackColor = false;
		this.rbNoStatusChange.CheckedChanged += new EventHandler(this.OnStatusSelectionChanged);
		// 
		// label4
		// 
		this.label4.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		this.label4.Location = new Point(4, 72);
		this.label4.Name = "label4";
		this.label4.Size = new Size(356, 20);
		this.label4.TabIndex = 1;
		this.label4.Text = "Rows to confirm/lock based on match rate...";
		// 
		// horizontalLine1
		// 
		this.horizontalLine1.Font = new Font("Microsoft Sans Serif", 8.25f);
		this.horizontalLine1.Location = new Point(4, 64);
		this.horizontalLine1.Name = "horizontalLine1";
		this.horizontalLine1.Size = new Size(462, 10);
		this.horizontalLine1.TabIndex = 1;
		// 
		// label6
		// 
		this.label6.Location = new Point(4, 4);
		this.label6.Name = "label6";
		this.label6.Size = new Size(464, 60);
		this.label6.TabIndex = 0;
		this.label6.Text = "The options on this page allow you to change the status of pre-translated rows to confirmed by the Translator, Reviewer 1 or Reviewer 2, and/or to lock pre-translated rows.";
		// 
		// tpVersioning
		// 
		this.tpVersioning.Controls.Add(this.txtNoteAfter);
		this.tpVersioning.Controls.Add(this.lblNoteSnapshotAfter);
		this.tpVersioning.Controls.Add(this.cbMinorVersionAfter);
		this.tpVersioning.Controls.Add(this.txtNoteBefore);
		this.tpVersioning.Controls.Add(this.lblNoteSnapshotBefore);
		this.tpVersioning.Controls.Add(this.cbMinorVersionBefore);
		this.tpVersioning.Location = new Point(4, 22);
		this.tpVersioning.Name = "tpVersioning";
		this.tpVersioning.Padding = new Padding(3);
		this.tpVersioning.Size = new Size(474, 569);
		this.tpVersioning.TabIndex = 3;
		this.tpVersioning.Text = "Versioning";
		this.tpVersioning.UseVisualStyleBackColor = true;
		// 
		// txtNoteAfter
		// 
		this.txtNoteAfter.Enabled = false;
		this.txtNoteAfter.Location = new Point(104, 100);
		this.txtNoteAfter.Name = "txtNoteAfter";
		this.txtNoteAfter.Size = new Size(252, 20);
		this.txtNoteAfter.TabIndex = 5;
		this.txtNoteAfter.TextChanged += new EventHandler(this.txtNoteAfter_TextChanged);
		// 
		// lblNoteSnapshotAfter
		// 
		this.lblNoteSnapshotAfter.Location = new Point(23, 100);
		this.lblNoteSnapshotAfter.Name = "lblNoteSnapshotAfter";
		this.lblNoteSnapshotAfter.Size = new Size(80, 20);
		this.lblNoteSnapshotAfter.TabIndex = 4;
		this.lblNoteSnapshotAfter.Text = "Not&e";
		// 
		// cbMinorVersionAfter
		// 
		this.cbMinorVersionAfter.CheckAlign = ContentAlignment.TopLeft;
		this.cbMinorVersionAfter.Location = new Point(8, 68);
		this.cbMinorVersionAfter.Name = "cbMinorVersionAfter";
		this.cbMinorVersionAfter.Size = new Size(356, 32);
		this.cbMinorVersionAfter.TabIndex = 3;
		this.cbMinorVersionAfter.Text = "Create minor version snapshot &after pre-translation";
		this.cbMinorVersionAfter.TextAlign = ContentAlignment.TopLeft;
		this.cbMinorVersionAfter.UseVisualStyleBackColor = true;
		this.cbMinorVersionAfter.CheckedChanged += new EventHandler(this.cbMinorVersionAfter_CheckedChanged);
		// 
		// txtNoteBefore
		// 
		this.txtNoteBefore.Enabled = false;
		this.txtNoteBefore.Location = new Point(104, 40);
		this.txtNoteBefore.Name = "txtNoteBefore";
		this.txtNoteBefore.Size = new Size(252, 20);
		this.txtNoteBefore.TabIndex = 2;
		this.txtNoteBefore.TextChanged += new EventHandler(this.txtNoteBefore_TextChanged);
		// 
		// lblNoteSnapshotBefore
		// 
		this.lblNoteSnapshotBefore.Location = new Point(24, 40);
		this.lblNoteSnapshotBefore.Name = "lblNoteSnapshotBefore";
		this.lblNoteSnapshotBefore.Size = new Size(80, 20);
		this.lblNoteSnapshotBefore.TabIndex = 1;
		this.lblNoteSnapshotBefore.Text = "&Note";
		// 
		// cbMinorVersionBefore
		// 
		this.cbMinorVersionBefore.CheckAlign = ContentAlignment.TopLeft;
		this.cbMinorVersionBefore.Location = new Point(8, 8);
		this.cbMinorVersionBefore.Name = "cbMinorVersionBefore";
		this.cbMinorVersionBefore.Size = new Size(356, 32);
		this.cbMinorVersionBefore.TabIndex = 0;
		this.cbMinorVersionBefore.Text = "Create minor version snapshot &before pre-translation";
		this.cbMinorVersionBefore.TextAlign = ContentAlignment.TopLeft;
		this.cbMinorVersionBefore.UseVisualStyleBackColor = true;
		this.cbMinorVersionBefore.CheckedChanged += new EventHandler(this.cbMinorVersionBefore_CheckedChanged);
		// 
		// tpStatistics
		// 
		this.tpStatistics.Controls.Add(this.cbPerformStatisticsWithMt);
		this.tpStatistics.Controls.Add(this.gbTagMashup);
		this.tpStatistics.Controls.Add(this.gbWordCounts);
		this.tpStatistics.Controls.Add(this.gbAnalysis);
		this.tpStatistics.Controls.Add(this.cbPerformStatistics);
		this.tpStatistics.Location = new Point(4, 22);
		this.tpStatistics.Name = "tpStatistics";
		this.tpStatistics.Padding = new Padding(3);
		this.tpStatistics.Size = new Size(474, 569);
		this.tpStatistics.TabIndex = 4;
		this.tpStatistics.Text = "Statistics";
		this.tpStatistics.UseVisualStyleBackColor = true;
		// 
		// cbPerformStatisticsWithMt
		// 
		this.cbPerformStatisticsWithMt.Checked = true;
		this.cbPerformStatisticsWithMt.CheckState = CheckState.Checked;
		this.cbPerformStatisticsWithMt.Location = new Point(8, 31);
		this.cbPerformStatisticsWithMt.Name = "cbPerformStatisticsWithMt";
		this.cbPerformStatisticsWithMt.Size = new Size(350, 17);
		this.cbPerformStatisticsWithMt.TabIndex = 1;
		this.cbPerformStatisticsWithMt.Text = "Create analysis report including MT counts";
		this.cbPerformStatisticsWithMt.UseVisualStyleBackColor = true;
		this.cbPerformStatisticsWithMt.CheckedChanged += new EventHandler(this.cbPerformStatisticsWithMt_CheckedChanged);
		// 
		// gbTagMashup
		// 
		this.gbTagMashup.Controls.Add(this.lblCharacters);
		this.gbTagMashup.Controls.Add(this.tbTagCharWeight);
		this.gbTagMashup.Controls.Add(this.lblWord);
		this.gbTagMashup.Controls.Add(this.tbTagWordWeight);
		this.gbTagMashup.Controls.Add(this.lblTagWeight);
		this.gbTagMashup.Location = new Point(3, 354);
		this.gbTagMashup.Name = "gbTagMashup";
		this.gbTagMashup.Size = new Size(464, 44);
		this.gbTagMashup.TabIndex = 4;
		this.gbTagMashup.TabStop = false;
		this.gbTagMashup.Text = "Tags in word and character counts";
		// 
		// lblCharacters
		// 
		this.lblCharacters.Location = new Point(280, 20);
		this.lblCharacters.Name = "lblCharacters";
		this.lblCharacters.Size = new Size(88, 20);
		this.lblCharacters.TabIndex = 4;
		this.lblCharacters.Text = "character(s)";
		// 
		// tbTagCharWeight
		// 
		this.tbTagCharWeight.Location = new Point(240, 18);
		this.tbTagCharWeight.Name = "tbTagCharWeight";
		this.tbTagCharWeight.Size = new Size(36, 20);
		this.tbTagCharWeight.TabIndex = 3;
		this.tbTagCharWeight.Text = "0.00";
		this.tbTagCharWeight.TextChanged += new EventHandler(this.tbTagCharWeight_TextChanged);
		// 
		// lblWord
		// 
		this.lblWord.Location = new Point(176, 18);
		this.lblWord.Name = "lblWord";
		this.lblWord.Size = new Size(60, 20);
		this.lblWord.TabIndex = 2;
		this.lblWord.Text = "word";
		// 
		// tbTagWordWeight
		// 
		this.tbTagWordWeight.Location = new Point(136, 18);
		this.tbTagWordWeight.Name = "tbTagWordWeight";
		this.tbTagWordWeight.Size = new Size(36, 20);
		this.tbTagWordWeight.TabIndex = 1;
		this.tbTagWordWeight.Text = "0.00";
		this.tbTagWordWeight.TextChanged += new EventHandler(this.tbTagWordWeight_TextChanged);
		// 
		// lblTagWeight
		// 
		this.lblTagWeight.Location = new Point(8, 20);
		this.lblTagWeight.Name = "lblTagWeight";
		this.lblTagWeight.Size = new Size(124, 20);
		this.lblTagWeight.TabIndex = 0;
		this.lblTagWeight.Text = "Tag &weight";
		// 
		// gbWordCounts
		// 
		this.gbWordCounts.Controls.Add(this.rbTrados);
		this.gbWordCounts.Controls.Add(this.rbRentaZo);
		this.gbWordCounts.Location = new Point(3, 278);
		this.gbWordCounts.Name = "gbWordCounts";
		this.gbWordCounts.Size = new Size(464, 72);
		this.gbWordCounts.TabIndex = 3;
		this.gbWordCounts.TabStop = false;
		this.gbWordCounts.Text = "Word counts";
		// 
		// rbTrados
		// 
		this.rbTrados.Location = new Point(8, 44);
		this.rbTrados.Name = "rbTrados";
		this.rbTrados.Size = new Size(330, 20);
		this.rbTrados.TabIndex = 1;
		this.rbTrados.Text = "TRADOS 2007-li&ke";
		this.rbTrados.UseVisualStyleBackColor = false;
		this.rbTrados.CheckedChanged += new EventHandler(this.rbTrados_CheckedChanged);
		// 
		// rbRentaZo
		// 
		this.rbRentaZo.Checked = true;
		this.rbRentaZo.Location = new Point(8, 20);
		this.rbRentaZo.Name = "rbRentaZo";
		this.rbRentaZo.Size = new Size(330, 20);
		this.rbRentaZo.TabIndex = 0;
		this.rbRentaZo.TabStop = true;
		this.rbRentaZo.Text = "memo&Q";
		this.rbRentaZo.UseVisualStyleBackColor = false;
		this.rbRentaZo.CheckedChanged += new EventHandler(this.rbRentaZo_CheckedChanged);
		// 
		// gbAnalysis
		// 
		this.gbAnalysis.Controls.Add(this.horizontalLine2);
		this.gbAnalysis.Controls.Add(this.horizontalLine3);
		this.gbAnalysis.Controls.Add(this.cbCrossFileRepetition);
		this.gbAnalysis.Controls.Add(this.cbRepetitionPreferenceOver100);
		this.gbAnalysis.Controls.Add(this.cbShowWeightedCounts);
		this.gbAnalysis.Controls.Add(this.cbIncludeSpaces);
		this.gbAnalysis.Controls.Add(this.cbIncludeLockedRows);
		this.gbAnalysis.Controls.Add(this.cbCreateProjectTM);
		this.gbAnalysis.Controls.Add(this.cbHomogenity);
		this.gbAnalysis.Controls.Add(this.cbTMCorpusDetails);
		this.gbAnalysis.Controls.Add(this.cbProjectTMsAndCorpora);
		this.gbAnalysis.Location = new Point(3, 50);
		this.gbAnalysis.Name = "gbAnalysis";
		this.gbAnalysis.Size = new Size(464, 224);
		this.gbAnalysis.TabIndex = 2;
		this.gbAnalysis.TabStop = false;
		this.gbAnalysis.Text = "Analysis";
		// 
		// horizontalLine2
		// 
		this.horizontalLine2.BackColor = Color.Transparent;
		this.horizontalLine2.Location = new Point(8, 171);
		this.horizontalLine2.Name = "horizontalLine2";
		this.horizontalLine2.Size = new Size(450, 10);
		this.horizontalLine2.TabIndex = 8;
		this.horizontalLine2.TabStop = false;
		// 
		// horizontalLine3
		// 
		this.horizontalLine3.BackColor = Color.Transparent;
		this.horizontalLine3.Location = new Point(8, 104);
		this.horizontalLine3.Name = "horizontalLine3";
		this.horizontalLine3.Size = new Size(450, 10);
		this.horizontalLine3.TabIndex = 4;
		this.horizontalLine3.TabStop = false;
		// 
		// cbCrossFileRepetition
		// 
		this.cbCrossFileRepetition.CheckAlign = ContentAlignment.TopLeft;
		this.cbCrossFileRepetition.Location = new Point(8, 199);
		this.cbCrossFileRepetition.Name = "cbCrossFileRepetition";
		this.cbCrossFileRepetition.Size = new Size(330, 20);
		this.cbCrossFileRepetition.TabIndex = 10;
		this.cbCrossFileRepetition.Text = "Cross-file repetitions";
		this.cbCrossFileRepetition.TextAlign = ContentAlignment.TopLeft;
		this.cbCrossFileRepetition.UseVisualStyleBackColor = true;
		this.cbCrossFileRepetition.CheckedChanged += new EventHandler(this.cbCrossFileRepetition_CheckedChanged);
		// 
		// cbRepetitionPreferenceOver100
		// 
		this.cbRepetitionPreferenceOver100.CheckAlign = ContentAlignment.TopLeft;
		this.cbRepetitionPreferenceOver100.Checked = true;
		this.cbRepetitionPreferenceOver100.CheckState = CheckState.Checked;
		this.cbRepetitionPreferenceOver100.Location = new Point(8, 179);
		this.cbRepetitionPreferenceOver100.Name = "cbRepetitionPreferenceOver100";
		this.cbRepetitionPreferenceOver100.Size = new Size(330, 20);
		this.cbRepetitionPreferenceOver100.TabIndex = 9;
		this.cbRepetitionPreferenceOver100.Text = "Repetitions take precedence over 100%";
		this.cbRepetitionPreferenceOver100.TextAlign = ContentAlignment.TopLeft;
		this.cbRepetitionPreferenceOver100.UseVisualStyleBackColor = true;
		this.cbRepetitionPreferenceOver100.CheckedChanged += new EventHandler(this.cbRepetitionPreferenceOver100_CheckedChanged);
		// 
		// cbShowWeightedCounts
		// 
		this.cbShowWeightedCounts.CheckAlign = ContentAlignment.TopLeft;
		this.cbShowWeightedCounts.Location = new Point(8, 151);
		this.cbShowWeightedCounts.Name = "cbShowWeightedCounts";
		this.cbShowWeightedCounts.Size = new Size(330, 20);
		this.cbShowWeightedCounts.TabIndex = 7;
		this.cbShowWeightedCounts.Text = "Show weighted counts";
		this.cbShowWeightedCounts.TextAlign = ContentAlignment.TopLeft;
		this.cbShowWeightedCounts.UseVisualStyleBackColor = true;
		this.cbShowWeightedCounts.CheckedChanged += new EventHandler(this.cbShowWeightedCounts_CheckedChanged);
		// 
		// cbIncludeSpaces
		// 
		this.cbIncludeSpaces.CheckAlign = ContentAlignment.TopLeft;
		this.cbIncludeSpaces.Location = new Point(8, 131);
		this.cbIncludeSpaces.Name = "cbIncludeSpaces";
		this.cbIncludeSpaces.Size = new Size(330, 20);
		this.cbIncludeSpaces.TabIndex = 6;
		this.cbIncludeSpaces.Text = "Inc&lude spaces in character count";
		this.cbIncludeSpaces.TextAlign = ContentAlignment.TopLeft;
		this.cbIncludeSpaces.UseVisualStyleBackColor = false;
		this.cbIncludeSpaces.CheckedChanged += new EventHandler(this.cbIncludeSpaces_CheckedChanged);
		// 
		// cbIncludeLockedRows
		// 
		this.cbIncludeLockedRows.CheckAlign = ContentAlignment.TopLeft;
		this.cbIncludeLockedRows.Checked = true;
		this.cbIncludeLockedRows.CheckState = CheckState.Checked;
		this.cbIncludeLockedRows.Location = new Point(8, 112);
		this.cbIncludeLockedRows.Name = "cbIncludeLockedRows";
		this.cbIncludeLockedRows.Size = new Size(330, 20);
		this.cbIncludeLockedRows.TabIndex = 5;
		this.cbIncludeLockedRows.Text = "Include locked rows";
		this.cbIncludeLockedRows.TextAlign = ContentAlignment.TopLeft;
		this.cbIncludeLockedRows.UseVisualStyleBackColor = true;
		this.cbIncludeLockedRows.CheckedChanged += new EventHandler(this.cbIncludeLockedRows_CheckedChanged);
		// 
		// cbCreateProjectTM
		// 
		this.cbCreateProjectTM.Location = new Point(8, 80);
		this.cbCreateProjectTM.Name = "cbCreateProjectTM";
		this.cbCreateProjectTM.Size = new Size(330, 20);
		this.cbCreateProjectTM.TabIndex = 3;
		this.cbCreateProjectTM.Text = "Create project T&M";
		this.cbCreateProjectTM.UseVisualStyleBackColor = true;
		this.cbCreateProjectTM.CheckedChanged += new EventHandler(this.cbCreateProjectTM_CheckedChanged);
		// 
		// cbHomogenity
		// 
		this.cbHomogenity.Location = new Point(8, 60);
		this.cbHomogenity.Name = "cbHomogenity";
		this.cbHomogenity.Size = new Size(330, 20);
		this.cbHomogenity.TabIndex = 2;
		this.cbHomogenity.Text = "Homogeneit&y";
		this.cbHomogenity.UseVisualStyleBackColor = false;
		this.cbHomogenity.CheckedChanged += new EventHandler(this.cbHomogenity_CheckedChanged);
		// 
		// cbTMCorpusDetails
		// 
		this.cbTMCorpusDetails.Checked = true;
		this.cbTMCorpusDetails.CheckState = CheckState.Checked;
		this.cbTMCorpusDetails.Location = new Point(8, 40);
		this.cbTMCorpusDetails.Name = "cbTMCorpusDetails";
		this.cbTMCorpusDetails.Size = new Size(330, 20);
		this.cbTMCorpusDetails.TabIndex = 1;
		this.cbTMCorpusDetails.Text = "Details &by source";
		this.cbTMCorpusDetails.UseVisualStyleBackColor = false;
		this.cbTMCorpusDetails.CheckedChanged += new EventHandler(this.cbTMCorpusDetails_CheckedChanged);
		// 
		// cbProjectTMsAndCorpora
		// 
		this.cbProjectTMsAndCorpora.Checked = true;
		this.cbProjectTMsAndCorpora.CheckState = CheckState.Checked;
		this.cbProjectTMsAndCorpora.Location = new Point(8, 20);
		this.cbProjectTMsAndCorpora.Name = "cbProjectTMsAndCorpora";
		this.cbProjectTMsAndCorpora.Size = new Size(330, 20);
		this.cbProjectTMsAndCorpora.TabIndex = 0;
		this.cbProjectTMsAndCorpora.Text = "Project &TMs and corpora";
		this.cbProjectTMsAndCorpora.UseVisualStyleBackColor = false;
		this.cbProjectTMsAndCorpora.CheckedChanged += new EventHandler(this.cbProjectTMsAndCorpora_CheckedChanged);
		// 
		// cbPerformStatistics
		// 
		this.cbPerformStatistics.Checked = true;
		this.cbPerformStatistics.CheckState = CheckState.Checked;
		this.cbPerformStatistics.Location = new Point(8, 8);
		this.cbPerformStatistics.Name = "cbPerformStatistics";
		this.cbPerformStatistics.Size = new Size(350, 17);
		this.cbPerformStatistics.TabIndex = 0;
		this.cbPerformStatistics.Text = "Create analysis report";
		this.cbPerformStatistics.UseVisualStyleBackColor = true;
		this.cbPerformStatistics.CheckedChanged += new EventHandler(this.cbPerformStatistics_CheckedChanged);
		// 
		// btnOk
		// 
		this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.btnOk.DialogResult = DialogResult.OK;
		this.btnOk.Location = new Point(218, 608);
		this.btnOk.Name = "btnOk";
		this.btnOk.Size = new Size(84, 22);
		this.btnOk.TabIndex = 1;
		this.btnOk.Text = "&OK";
		this.btnOk.UseVisualStyleBackColor = true;
		this.btnOk.Click += new EventHandler(this.btnOk_Click);
		// 
		// bCancel
		// 
		this.bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.bCancel.DialogResult = DialogResult.Cancel;
		this.bCancel.Location = new Point(308, 608);
		this.bCancel.Name = "bCancel";
		this.bCancel.Size = new Size(84, 22);
		this.bCancel.TabIndex = 2;
		this.bCancel.Text = "&Cancel";
		this.bCancel.UseVisualStyleBackColor = true;
		// 
		// btnHelp
		// 
		this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.btnHelp.Location = new Point(398, 608);
		this.btnHelp.Name = "btnHelp";
		this.btnHelp.Size = new Size(84, 22);
		this.btnHelp.TabIndex = 3;
		this.btnHelp.Text = "&Help";
		this.btnHelp.UseVisualStyleBackColor = true;
		this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
		// 
		// PreTranslateAndStatisticsNewForm
		// 
		this.AutoScaleDimensions = new SizeF(6f, 13f);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.bCancel;
		this.ClientSize = new Size(495, 637);
		this.Controls.Add(this.btnHelp);
		this.Controls.Add(this.bCancel);
		this.Controls.Add(this.btnOk);
		this.Controls.Add(this.tabControl);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.KeyPreview = true;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "PreTranslateAndStatisticsNewForm";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.Text = "Pre-translate and statistics";
		this.Load += new EventHandler(this.PreTranslateAndStatisticsForm_Load);
		this.KeyDown += new KeyEventHandler(this.PreTranslateForm_KeyDown);
		this.tabControl.ResumeLayout(false);
		this.tpScopeLookup.ResumeLayout(false);
		this.gbAutoJoinSplit.ResumeLayout(false);
		this.gbAutoJoinSplit.PerformLayout();
		this.gbScope.ResumeLayout(false);
		this.tpConfirmLock.ResumeLayout(false);
		this.pnlStatusOptions.ResumeLayout(false);
		this.tpVersioning.ResumeLayout(false);
		this.tpVersioning.PerformLayout();
		this.tpStatistics.ResumeLayout(false);
		this.gbTagMashup.ResumeLayout(false);
		this.gbTagMashup.PerformLayout();
		this.gbWordCounts.ResumeLayout(false);
		this.gbAnalysis.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	#endregion
}
