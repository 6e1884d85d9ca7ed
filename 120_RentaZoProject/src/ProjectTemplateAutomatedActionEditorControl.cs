/*
 * A user control for editing the automated actions of a project template. A list box of triggers
 * sits on the left, and a grid on the right shows the actions of the selected trigger. Two more
 * tabs host custom code settings controls. Initialize stores the server URL and template data and
 * decides whether those tabs are used, and it must run before Actualize, which binds the triggers
 * once. UpdateViewMode only records the mode until that binding exists. Selecting a trigger
 * rebuilds the grid through updateActionList, which then refreshes the button states. Every button
 * handler edits the template's action list for the current trigger in place and rebuilds the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.ProjectTemplate.ResourceEditor.Models;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
	public class ProjectTemplateAutomatedActionEditorControl : UserControl
	{
		/// <summary>
		/// Used by lbTriggers_DrawItem for triggers that have no actions.
		/// </summary>
		private static System.Drawing.Font normalListBoxFont = new System.Drawing.Font("Microsoft Sans Serif", 8F, FontStyle.Regular);

		/// <summary>
		/// Used by lbTriggers_DrawItem for triggers that already have at least one action, so they
		/// stand out in the list.
		/// </summary>
		private static System.Drawing.Font boldListBoxFont = new System.Drawing.Font("Microsoft Sans Serif", 8F, FontStyle.Bold);

		/// <summary>
		/// Static, so it is shared by every instance. It is created on first use from the grid's
		/// default cell font and then reused.
		/// </summary>
		private static Font italicFont = null;

		/// <summary>
		/// When null or empty, Initialize skips the server version check. The URL is also passed to
		/// trigger lookup, dialogs and role checks.
		/// </summary>
		private string serverUrl;

		/// <summary>
		/// The action lists inside AutomatedActions are changed directly by the move, add and
		/// remove handlers.
		/// </summary>
		private ProjectTemplateData templateData;

		/// <summary>
		/// Created in the constructor rather than in InitializeComponent. Its data source stays
		/// unset until Actualize runs.
		/// </summary>
		private BindingSource bsTriggers;

		/// <summary>
		/// Online selects the online trigger set and decides which unsupported-action warning the
		/// grid shows.
		/// </summary>
		private ProjectTemplateViewModes viewMode;

		/// <summary>
		/// Set once by Actualize. Until then, UpdateViewMode only stores the mode, and later
		/// Actualize calls do nothing.
		/// </summary>
		private bool initialized;

		private string templateName;

		/// <summary>
		/// Decided in Initialize. When false, the custom code controls are never actualized or
		/// asked for pending changes.
		/// </summary>
		private bool customCodeExecutionIsSupported;

		private System.ComponentModel.IContainer components;

		private ListBox lbTriggers;

		private Label lblTriggers;

		private Label lblActions;

		private Button btnSettings;

		private Button btnMoveDown;

		private Button btnMoveUp;

		private Button btnRemove;

		private Button btnAdd;

		private ToolTip toolTip;

		private TableLayoutPanel tlpProjectAutomation;

		private Panel pnlCommands;

		private DataGridView dgvActions;

		private BindingSource bsActions;

		private DataGridViewTextBoxColumn actionNameDataGridViewTextBoxColumn;

		private DataGridViewComboBoxColumn scopeDataGridViewTextBoxColumn;

		private TabControl tabControl;

		private TabPage tpProjectAutomation;

		private TabPage tpScriptBeforeImport;

		private TabPage tpScriptAfterExport;

		private ProjectTemplateCustomCodeExecutionSettingsControl afterExportCustomCodeSettingsControl;

		private ProjectTemplateCustomCodeExecutionSettingsControl beforeImportCustomCodeSettingsControl;

		private Form containerForm;

		public ProjectTemplateAutomatedActionEditorControl()
		{
			this.InitializeComponent();
			// Created after InitializeComponent, before the designer check, so the field is never
			// null in designer or runtime.
			this.bsTriggers = new BindingSource();
			// In the designer, tooltip texts and localization are skipped because they need
			// runtime resources.
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			this.toolTip.SetToolTip(this.btnSettings, RentaZoResourceManager.Instance.GetString("ProjectTemplateAutomatedActionEditorControl.SettingsButton.Tooltip"));
			this.toolTip.SetToolTip(this.btnMoveUp, RentaZoResourceManager.Instance.GetString("ProjectTemplateAutomatedActionEditorControl.MoveUpButton.Tooltip"));
			this.toolTip.SetToolTip(this.btnMoveDown, RentaZoResourceManager.Instance.GetString("ProjectTemplateAutomatedActionEditorControl.MoveDownButton.Tooltip"));
			this.toolTip.SetToolTip(this.btnRemove, RentaZoResourceManager.Instance.GetString("ProjectTemplateAutomatedActionEditorControl.RemoveButton.Tooltip"));
			this.toolTip.SetToolTip(this.btnAdd, RentaZoResourceManager.Instance.GetString("ProjectTemplateAutomatedActionEditorControl.AddButton.Tooltip"));
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		public void SetContainerForm(Form containerForm)
		{
			this.containerForm = containerForm;
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Selecting the first trigger on show lets the list box's selection event rebuild the
			// action grid.
			if (this.Visible && this.lbTriggers.Items.Count > 0)
			{
				this.lbTriggers.SelectedItem = this.lbTriggers.Items[0];
			}
		}

		public void Initialize(string serverUrl, ProjectTemplateData templateData, string templateName)
		{
			this.serverUrl = serverUrl;
			this.templateData = templateData;
			this.templateName = templateName;
			// Without a server URL, no version check is made. Index 0 of the custom code settings
			// goes to the before-import control and index 1 to the after-export control, so the
			// list needs at least two entries.
			if (string.IsNullOrEmpty(serverUrl))
			{
				this.beforeImportCustomCodeSettingsControl.Initialize(templateData.AutomatedActions.CustomCodeExecutionSettings[0], templateData, serverUrl);
				this.afterExportCustomCodeSettingsControl.Initialize(templateData.AutomatedActions.CustomCodeExecutionSettings[1], templateData, serverUrl);
				this.customCodeExecutionIsSupported = true;
			}
			else if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(7, 8, 0), serverUrl))
			{
				// On servers below the minimum version, the automation table is moved onto this
				// control directly and the tab control is hidden. The script tabs then cannot be
				// reached.
				this.tpProjectAutomation.Controls.Remove(this.tlpProjectAutomation);
				this.Controls.Add(this.tlpProjectAutomation);
				this.tabControl.Visible = false;
				this.customCodeExecutionIsSupported = false;
			}
			else
			{
				this.beforeImportCustomCodeSettingsControl.Initialize(templateData.AutomatedActions.CustomCodeExecutionSettings[0], templateData, serverUrl);
				this.afterExportCustomCodeSettingsControl.Initialize(templateData.AutomatedActions.CustomCodeExecutionSettings[1], templateData, serverUrl);
				this.customCodeExecutionIsSupported = true;
			}
		}

		public void Actualize()
		{
			// The first call binds the data. Later calls return at once, so a view mode change
			// goes through UpdateViewMode instead.
			if (!this.initialized)
			{
				// Triggers are fetched for the current mode, sorted by their display index and
				// wrapped for display in the list box.
				this.bsTriggers.DataSource = (
					from a in AutomatedActionConfigurationFactory.GetTriggers(this.viewMode == ProjectTemplateViewModes.Online, this.serverUrl)
					orderby a.GetGUIDisplayIndex()
					select a).Select((AutomatedActionTriggers a) => new AutomatedActionTriggerGui(a)).ToList<AutomatedActionTriggerGui>();
				this.lbTriggers.DataSource = this.bsTriggers;
				// The designer leaves the list box with SelectionMode None, so no trigger can be
				// selected before this binding.
				this.lbTriggers.SelectionMode = SelectionMode.One;
				// The scope combo column offers exactly two choices, Documents and Project.
				List<AutomatedActionScopeGui> list = new List<AutomatedActionScopeGui>();
				list.Add(new AutomatedActionScopeGui(AutomatedActionScopes.Documents));
				list.Add(new AutomatedActionScopeGui(AutomatedActionScopes.Project));
				this.scopeDataGridViewTextBoxColumn.DataSource = list;
				if (this.customCodeExecutionIsSupported)
				{
					this.beforeImportCustomCodeSettingsControl.Actualize();
					this.afterExportCustomCodeSettingsControl.Actualize();
				}
				this.initialized = true;
			}
		}

		public void UpdateViewMode(ProjectTemplateViewModes viewMode)
		{
			// Before Actualize, only the mode is stored so that the first binding uses it.
			if (!this.initialized)
			{
				this.viewMode = viewMode;
				return;
			}
			if (this.viewMode != viewMode)
			{
				this.viewMode = viewMode;
				// Drawing is suspended while the trigger list is swapped, to avoid flicker. It is
				// resumed at the end.
				ControlHelper.SuspendDrawing(this.lbTriggers);
				this.bsTriggers.DataSource = (
					from a in AutomatedActionConfigurationFactory.GetTriggers(viewMode == ProjectTemplateViewModes.Online, this.serverUrl)
					orderby a.GetGUIDisplayIndex()
					select a).Select((AutomatedActionTriggers a) => new AutomatedActionTriggerGui(a)).ToList<AutomatedActionTriggerGui>();
				this.lbTriggers.DataSource = this.bsTriggers;
				// If the position is already 0, setting it again would not change the selection,
				// so the grid is rebuilt directly. Otherwise, moving to 0 lets the selection
				// change do it.
				if (this.bsTriggers.CurrencyManager.Position == 0)
				{
					this.updateActionList();
				}
				else
				{
					this.bsTriggers.CurrencyManager.Position = 0;
				}
				ControlHelper.ResumeDrawing(this.lbTriggers, true);
			}
		}

		public bool HasPendingChanges()
		{
			// Only the two custom code controls are checked. Action edits are written straight
			// into the template data, so they are not tracked here.
			return this.customCodeExecutionIsSupported && (this.beforeImportCustomCodeSettingsControl.HasPendingChanges() || this.afterExportCustomCodeSettingsControl.HasPendingChanges());
		}

		public void ShowHelp()
		{
			// The help topic depends on which tab is showing.
			if (this.tabControl.SelectedTab == this.tpProjectAutomation)
			{
				HelpHelper.ShowHelp("Edit-template-Automated-actions.html");
			}
			else
			{
				HelpHelper.ShowHelp("Edit-template-import-export-scripting.html");
			}
		}

		private void lbTriggers_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.updateActionList();
		}

		private void dgvActions_SelectionChanged(object sender, EventArgs e)
		{
			this.updateButtonStates();
		}

		private void dgvActions_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
		{
			// For the scope combo column, the selected scope object itself is committed as the
			// cell value, not text parsed from the display string.
			if (this.dgvActions.CurrentCell.OwningColumn is DataGridViewComboBoxColumn)
			{
				DataGridViewComboBoxEditingControl dataGridViewComboBoxEditingControl = (DataGridViewComboBoxEditingControl)this.dgvActions.EditingControl;
				e.Value = dataGridViewComboBoxEditingControl.SelectedItem;
				e.ParsingApplied = true;
			}
		}

		private void updateActionList()
		{
			// Binding is suspended while the data source is replaced or cleared.
			this.bsActions.SuspendBinding();
			if (this.bsTriggers.Current != null)
			{
				AutomatedActionTriggerGui automatedActionTriggerGui = this.bsTriggers.Current as AutomatedActionTriggerGui;
				if (this.templateData.AutomatedActions.HasActionsForTrigger(automatedActionTriggerGui.Trigger))
				{
					// The grid gets a new list of wrappers each time. Changes to the order must go
					// through the template data and then a rebuild.
					this.bsActions.DataSource = (
						from ai in this.templateData.AutomatedActions.GetActionsOfTrigger(automatedActionTriggerGui.Trigger)
						select new AutomatedActionInfoGui(ai)).ToList<AutomatedActionInfoGui>();
				}
				else
				{
					this.bsActions.Clear();
				}
			}
			else
			{
				this.bsActions.Clear();
			}
			this.bsActions.ResumeBinding();
			// The data source is assigned again so the grid picks up the replaced list.
			this.dgvActions.DataSource = this.bsActions;
			if (this.bsTriggers.Current != null)
			{
				AutomatedActionTriggerGui automatedActionTriggerGui2 = this.bsTriggers.Current as AutomatedActionTriggerGui;
				// For triggers whose scope is Project, each scope combo cell is replaced by
				// a read-only text cell showing the same value, so the scope cannot be changed.
				// Column 1 is the scope column.
				if (automatedActionTriggerGui2.Trigger.GetScope() == AutomatedActionScopes.Project)
				{
					foreach (DataGridViewRow dataGridViewRow in this.dgvActions.Rows)
					{
						dataGridViewRow.Cells[1] = new DataGridViewTextBoxCell
						{
							Value = dataGridViewRow.Cells[1].Value
						};
						dataGridViewRow.Cells[1].ReadOnly = true;
					}
				}
				// In Online mode, actions not supported locally are shown in italics with a
				// warning tooltip. In Local mode, the same marking applies to actions not
				// supported on the server.
				if (this.viewMode == ProjectTemplateViewModes.Online)
				{
					string @string = RentaZoResourceManager.Instance.GetString("ProjectTemplateAutomatedActionEditorControl.OnlineActionWarning");
					foreach (DataGridViewRow dataGridViewRow2 in this.dgvActions.Rows)
					{
						AutomatedActionInfoGui automatedActionInfoGui = dataGridViewRow2.DataBoundItem as AutomatedActionInfoGui;
						if (!automatedActionInfoGui.ActionInfo.Type.SupportedLocally())
						{
							if (ProjectTemplateAutomatedActionEditorControl.italicFont == null)
							{
								ProjectTemplateAutomatedActionEditorControl.italicFont = new System.Drawing.Font(this.dgvActions.DefaultCellStyle.Font, FontStyle.Italic);
							}
							dataGridViewRow2.Cells[0].Style.Font = ProjectTemplateAutomatedActionEditorControl.italicFont;
							dataGridViewRow2.Cells[0].ToolTipText = @string;
						}
					}
				}
				else if (this.viewMode == ProjectTemplateViewModes.Local)
				{
					string string2 = RentaZoResourceManager.Instance.GetString("ProjectTemplateAutomatedActionEditorControl.LocalActionWarning");
					foreach (DataGridViewRow dataGridViewRow3 in this.dgvActions.Rows)
					{
						AutomatedActionInfoGui automatedActionInfoGui2 = dataGridViewRow3.DataBoundItem as AutomatedActionInfoGui;
						if (!automatedActionInfoGui2.ActionInfo.Type.SupportedOnServer())
						{
							if (ProjectTemplateAutomatedActionEditorControl.italicFont == null)
							{
								ProjectTemplateAutomatedActionEditorControl.italicFont = new System.Drawing.Font(this.dgvActions.DefaultCellStyle.Font, FontStyle.Italic);
							}
							dataGridViewRow3.Cells[0].Style.Font = ProjectTemplateAutomatedActionEditorControl.italicFont;
							dataGridViewRow3.Cells[0].ToolTipText = string2;
						}
					}
				}
			}
			// Rows were replaced, so the button states are worked out again from the new
			// selection.
			this.updateButtonStates();
		}

		private void updateButtonStates()
		{
			// num is the index of the selected row, or -1 when no row is selected. The grid allows
			// at most one selected row.
			int num = (this.dgvActions.SelectedRows.Count == 0) ? -1 : this.dgvActions.SelectedRows[0].Index;
			// Settings is enabled only when a row is selected and its action has non-empty
			// settings. This also decides whether btnAdd_Click opens the dialog.
			this.btnSettings.Enabled = (num != -1 && !(this.bsActions.Current as AutomatedActionInfoGui).ActionInfo.Settings.IsEmpty);
			// A NextActionCondition action cannot move up. For example, with [A, B, C(condition)],
			// selecting C disables Move up.
			this.btnMoveUp.Enabled = (num > 0 && (this.bsActions.Current as AutomatedActionInfoGui).ActionInfo.Type != AutomatedActionTypes.NextActionCondition);
			// Move down needs a row below, and that row must not be a NextActionCondition. With
			// [A, B, C(condition)], selecting B disables it.
			this.btnMoveDown.Enabled = (num > -1 && num < this.dgvActions.Rows.Count - 1 && (this.dgvActions.Rows[this.dgvActions.SelectedRows[0].Index + 1].DataBoundItem as AutomatedActionInfoGui).ActionInfo.Type != AutomatedActionTypes.NextActionCondition);
			// RunTemplateActionsHere actions can be removed only when the server URL refers to the
			// local computer or the user holds the EditProjectsInTemplateRepository role. Any
			// other action can always be removed.
			this.btnRemove.Enabled = (num != -1 && ((this.bsActions.Current as AutomatedActionInfoGui).ActionInfo.Type != AutomatedActionTypes.RunTemplateActionsHere || Defines.IsMyComputerUrl(this.serverUrl) || ClientSessionManager.Instance.ValidateRoleUI(this.serverUrl, false, new Role[]
			{
				Role.EditProjectsInTemplateRepository
			})));
			// Adding needs only a selected trigger, even when the grid is empty.
			this.btnAdd.Enabled = (this.lbTriggers.SelectedIndex != -1);
		}

		private void btnSettings_Click(object sender, EventArgs e)
		{
			this.openSettingsDialog(false);
		}

		private void openSettingsDialog(bool newlyAddedAction)
		{
			// Works on the single selected row, so a row must be selected when this is called.
			AutomatedActionInfoGui automatedActionInfoGui = this.dgvActions.SelectedRows[0].DataBoundItem as AutomatedActionInfoGui;
			// RunTemplateActionForTrigger actions have no configuration dialog.
			if (automatedActionInfoGui.ActionInfo.Type == AutomatedActionTypes.RunTemplateActionForTrigger)
			{
				return;
			}
			using (ShowDialogHelper.IShowableDialog showableDialog = AutomatedActionConfigurationFactory.CreateConfigurationDialog(this.serverUrl, this.viewMode, automatedActionInfoGui.ActionInfo, this.templateData, this.templateName))
			{
				bool flag = showableDialog.ShowDialog(this.ParentForm);
				// When a freshly added action's dialog is cancelled, the action is removed again.
				// This relies on btnAdd_Click having made it the current row.
				if (!flag & newlyAddedAction)
				{
					this.btnRemove.PerformClick();
				}
			}
		}

		private void btnMoveUp_Click(object sender, EventArgs e)
		{
			AutomatedActionTriggerGui automatedActionTriggerGui = this.bsTriggers.Current as AutomatedActionTriggerGui;
			AutomatedActionInfoGui automatedActionInfoGui = this.bsActions.Current as AutomatedActionInfoGui;
			// The action is removed and then reinserted one place higher. The grid still shows the
			// old order, so the selected index is read before the rebuild. For example, index 2 is
			// reinserted at 1 and the selection moves to 1.
			this.templateData.AutomatedActions.GetActionsOfTrigger(automatedActionTriggerGui.Trigger).Remove(automatedActionInfoGui.ActionInfo);
			this.templateData.AutomatedActions.GetActionsOfTrigger(automatedActionTriggerGui.Trigger).Insert(this.dgvActions.SelectedRows[0].Index - 1, automatedActionInfoGui.ActionInfo);
			int index = this.dgvActions.SelectedRows[0].Index;
			this.updateActionList();
			this.bsActions.CurrencyManager.Position = index - 1;
		}

		private void btnMoveDown_Click(object sender, EventArgs e)
		{
			AutomatedActionTriggerGui automatedActionTriggerGui = this.bsTriggers.Current as AutomatedActionTriggerGui;
			AutomatedActionInfoGui automatedActionInfoGui = this.bsActions.Current as AutomatedActionInfoGui;
			// Removing first shifts the later items up, so inserting at index + 1 puts the action
			// after its former neighbour. For example, moving A in [A, B, C] gives [B, C] and then
			// [B, A, C].
			this.templateData.AutomatedActions.GetActionsOfTrigger(automatedActionTriggerGui.Trigger).Remove(automatedActionInfoGui.ActionInfo);
			this.templateData.AutomatedActions.GetActionsOfTrigger(automatedActionTriggerGui.Trigger).Insert(this.dgvActions.SelectedRows[0].Index + 1, automatedActionInfoGui.ActionInfo);
			int index = this.dgvActions.SelectedRows[0].Index;
			this.updateActionList();
			this.bsActions.CurrencyManager.Position = index + 1;
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			AutomatedActionTriggerGui automatedActionTriggerGui = this.bsTriggers.Current as AutomatedActionTriggerGui;
			AutomatedActionInfoGui automatedActionInfoGui = this.bsActions.Current as AutomatedActionInfoGui;
			this.templateData.AutomatedActions.GetActionsOfTrigger(automatedActionTriggerGui.Trigger).Remove(automatedActionInfoGui.ActionInfo);
			this.updateActionList();
			// The list box is redrawn so the trigger loses its bold font if its last action was
			// removed.
			this.lbTriggers.Refresh();
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			AutomatedActionTriggerGui automatedActionTriggerGui = this.bsTriggers.Current as AutomatedActionTriggerGui;
			using (AddAutomatedActionForm addAutomatedActionForm = new AddAutomatedActionForm(automatedActionTriggerGui.Trigger, this.viewMode, this.serverUrl))
			{
				if (addAutomatedActionForm.ShowDialog(this.ParentForm) == DialogResult.OK)
				{
					AutomatedActionInfo automatedActionInfo = AutomatedActionConfigurationFactory.CreateDefaultActionInfo(addAutomatedActionForm.SelectedActionType, automatedActionTriggerGui.Trigger, this.templateData);
					// The new action goes before any trailing NextActionCondition actions. For [A,
					// X(condition), Y(condition)], num steps from 2 to 0, the insert happens at 1,
					// and the result is [A, new, X, Y].
					int num = -1;
					// A trigger with no action list gets a new one-item list. num stays -1, so the
					// position becomes 0.
					if (this.templateData.AutomatedActions.HasActionsForTrigger(automatedActionTriggerGui.Trigger))
					{
						num = this.templateData.AutomatedActions.GetActionsOfTrigger(automatedActionTriggerGui.Trigger).Count - 1;
						while (num > -1 && this.templateData.AutomatedActions.GetActionsOfTrigger(automatedActionTriggerGui.Trigger)[num].Type == AutomatedActionTypes.NextActionCondition)
						{
							num--;
						}
						this.templateData.AutomatedActions.GetActionsOfTrigger(automatedActionTriggerGui.Trigger).Insert(num + 1, automatedActionInfo);
					}
					else
					{
						this.templateData.AutomatedActions.SetActionsOfTrigger(automatedActionTriggerGui.Trigger, new List<AutomatedActionInfo>
						{
							automatedActionInfo
						});
					}
					this.updateActionList();
					this.lbTriggers.Refresh();
					// The position selects the new row. btnSettings.Enabled then reflects that
					// row, and the dialog opens only if the action has settings.
					this.bsActions.CurrencyManager.Position = num + 1;
					if (this.btnSettings.Enabled)
					{
						this.openSettingsDialog(true);
					}
				}
			}
		}

		private void lbTriggers_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			// Triggers with actions are drawn in bold and the rest in the normal font. Both use
			// the item's foreground colour.
			if (this.templateData.AutomatedActions.HasActionsForTrigger((this.bsTriggers[e.Index] as AutomatedActionTriggerGui).Trigger))
			{
				this.drawItemName(this.lbTriggers.Items[e.Index].ToString(), e.Graphics, e.Bounds, ProjectTemplateAutomatedActionEditorControl.boldListBoxFont, e.ForeColor);
			}
			else
			{
				this.drawItemName(this.lbTriggers.Items[e.Index].ToString(), e.Graphics, e.Bounds, ProjectTemplateAutomatedActionEditorControl.normalListBoxFont, e.ForeColor);
			}
			e.DrawFocusRectangle();
		}

		private void lbTriggers_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			// Each item's height is its measured text height plus two pixels, because the list box
			// is owner-drawn with variable heights.
			e.ItemHeight = (int)e.Graphics.MeasureString(this.lbTriggers.Items[e.Index].ToString(), this.lbTriggers.Font, 0).Height + 2;
		}

		private void lbTriggers_MouseMove(object sender, MouseEventArgs e)
		{
			Point point = new Point(e.X, e.Y);
			int num = this.lbTriggers.IndexFromPoint(point);
			// The tooltip shows the hovered trigger's full text, which may be cut off in the list.
			// It is set only when the text changes, to avoid resetting it on every mouse move.
			if (num >= 0 && num < this.lbTriggers.Items.Count && this.toolTip.GetToolTip(this.lbTriggers) != this.lbTriggers.Items[num].ToString())
			{
				this.toolTip.SetToolTip(this.lbTriggers, this.lbTriggers.Items[num].ToString());
			}
		}

		/// <summary>
		/// Text that fits is drawn as is. Otherwise, one character at a time is dropped from the
		/// end and trailing spaces are trimmed, until the text plus an ellipsis fits the bounds.
		/// </summary>
		private void drawItemName(string itemName, Graphics graphics, Rectangle bounds, Font font, Color fontColor)
		{
			SizeF sizeF = graphics.MeasureString(itemName, font);
			if (sizeF.Width <= (float)bounds.Width)
			{
				using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(fontColor))
				{
					graphics.DrawString(itemName, font, brush, bounds);
				}
				return;
			}
			string text = string.Format("{0}...", itemName);
			while (graphics.MeasureString(text, font).Width > (float)bounds.Width)
			{
				itemName = itemName.Substring(0, itemName.Length - 1).Trim();
				text = string.Format("{0}...", itemName);
			}
			using (System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(fontColor))
			{
				graphics.DrawString(text, font, textBrush, bounds);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The components container owns the tooltip and the actions binding source.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. A tab control holds the automation tab and the two script tabs. The
		/// automation tab has a five-column table with the trigger list, the action grid (a
		/// read-only name column and a scope combo column) and the button panel.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ProjectTemplateAutomatedActionEditorControl));
			this.lbTriggers = new ListBox();
			this.lblTriggers = new Label();
			this.lblActions = new Label();
			this.btnSettings = new Button();
			this.btnMoveDown = new Button();
			this.btnMoveUp = new Button();
			this.btnRemove = new Button();
			this.btnAdd = new Button();
			this.toolTip = new ToolTip(this.components);
			this.tlpProjectAutomation = new TableLayoutPanel();
			this.dgvActions = new DataGridView();
			this.actionNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			this.scopeDataGridViewTextBoxColumn = new DataGridViewComboBoxColumn();
			this.bsActions = new BindingSource(this.components);
			this.pnlCommands = new Panel();
			this.tabControl = new TabControl();
			this.tpProjectAutomation = new TabPage();
			this.tpScriptBeforeImport = new TabPage();
			this.beforeImportCustomCodeSettingsControl = new ProjectTemplateCustomCodeExecutionSettingsControl();
			this.tpScriptAfterExport = new TabPage();
			this.afterExportCustomCodeSettingsControl = new ProjectTemplateCustomCodeExecutionSettingsControl();
			this.tlpProjectAutomation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.dgvActions).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.bsActions).BeginInit();
			this.pnlCommands.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tpProjectAutomation.SuspendLayout();
			this.tpScriptBeforeImport.SuspendLayout();
			this.tpScriptAfterExport.SuspendLayout();
			base.SuspendLayout();
			this.lbTriggers.Dock = DockStyle.Fill;
			this.lbTriggers.DrawMode = DrawMode.OwnerDrawVariable;
			this.lbTriggers.FormattingEnabled = true;
			this.lbTriggers.IntegralHeight = false;
			this.lbTriggers.Location = new System.Drawing.Point(3, 23);
			this.lbTriggers.Name = "lbTriggers";
			this.lbTriggers.SelectionMode = SelectionMode.None;
			this.lbTriggers.Size = new System.Drawing.Size(218, 487);
			this.lbTriggers.TabIndex = 1;
			this.lbTriggers.DrawItem += new DrawItemEventHandler(this.lbTriggers_DrawItem);
			this.lbTriggers.MeasureItem += new MeasureItemEventHandler(this.lbTriggers_MeasureItem);
			this.lbTriggers.SelectedIndexChanged += new EventHandler(this.lbTriggers_SelectedIndexChanged);
			this.lbTriggers.MouseMove += new MouseEventHandler(this.lbTriggers_MouseMove);
			this.lblTriggers.Dock = DockStyle.Fill;
			this.lblTriggers.Location = new System.Drawing.Point(0, 0);
			this.lblTriggers.Margin = new Padding(0);
			this.lblTriggers.Name = "lblTriggers";
			this.lblTriggers.Size = new System.Drawing.Size(224, 20);
			this.lblTriggers.TabIndex = 0;
			this.lblTriggers.Text = "Available triggers";
			this.lblActions.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.lblActions.Location = new System.Drawing.Point(254, 0);
			this.lblActions.Margin = new Padding(0);
			this.lblActions.Name = "lblActions";
			this.lblActions.Size = new System.Drawing.Size(336, 20);
			this.lblActions.TabIndex = 2;
			this.lblActions.Text = "Actions added to the selected trigger";
			this.btnSettings.Image = (System.Drawing.Image)componentResourceManager.GetObject("btnSettings.Image");
			this.btnSettings.Location = new System.Drawing.Point(0, 40);
			this.btnSettings.Name = "btnSettings";
			this.btnSettings.Size = new System.Drawing.Size(24, 24);
			this.btnSettings.TabIndex = 1;
			this.btnSettings.UseVisualStyleBackColor = true;
			this.btnSettings.Click += new EventHandler(this.btnSettings_Click);
			this.btnMoveDown.Image = (System.Drawing.Image)componentResourceManager.GetObject("btnMoveDown.Image");
			this.btnMoveDown.Location = new System.Drawing.Point(0, 96);
			this.btnMoveDown.Name = "btnMoveDown";
			this.btnMoveDown.Size = new System.Drawing.Size(24, 24);
			this.btnMoveDown.TabIndex = 3;
			this.btnMoveDown.UseVisualStyleBackColor = true;
			this.btnMoveDown.Click += new EventHandler(this.btnMoveDown_Click);
			this.btnMoveUp.Image = (System.Drawing.Image)componentResourceManager.GetObject("btnMoveUp.Image");
			this.btnMoveUp.Location = new System.Drawing.Point(0, 68);
			this.btnMoveUp.Name = "btnMoveUp";
			this.btnMoveUp.Size = new System.Drawing.Size(24, 24);
			this.btnMoveUp.TabIndex = 2;
			this.btnMoveUp.UseVisualStyleBackColor = true;
			this.btnMoveUp.Click += new EventHandler(this.btnMoveUp_Click);
			this.btnRemove.Image = (System.Drawing.Image)componentResourceManager.GetObject("btnRemove.Image");
			this.btnRemove.Location = new System.Drawing.Point(0, 124);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(24, 24);
			this.btnRemove.TabIndex = 4;
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
			this.btnAdd.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btnAdd.Image = (System.Drawing.Image)componentResourceManager.GetObject("btnAdd.Image");
			this.btnAdd.Location = new System.Drawing.Point(0, 0);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(24, 24);
			this.btnAdd.TabIndex = 0;
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
			this.tlpProjectAutomation.BackColor = System.Drawing.Color.Transparent;
			this.tlpProjectAutomation.ColumnCount = 5;
			this.tlpProjectAutomation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40f));
			this.tlpProjectAutomation.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30f));
			this.tlpProjectAutomation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60f));
			this.tlpProjectAutomation.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5f));
			this.tlpProjectAutomation.ColumnStyles.Add(new ColumnStyle());
			this.tlpProjectAutomation.Controls.Add(this.dgvActions, 2, 1);
			this.tlpProjectAutomation.Controls.Add(this.pnlCommands, 4, 1);
			this.tlpProjectAutomation.Controls.Add(this.lblTriggers, 0, 0);
			this.tlpProjectAutomation.Controls.Add(this.lbTriggers, 0, 1);
			this.tlpProjectAutomation.Controls.Add(this.lblActions, 2, 0);
			this.tlpProjectAutomation.Dock = DockStyle.Fill;
			this.tlpProjectAutomation.Location = new System.Drawing.Point(3, 3);
			this.tlpProjectAutomation.Name = "tlpProjectAutomation";
			this.tlpProjectAutomation.RowCount = 2;
			this.tlpProjectAutomation.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.tlpProjectAutomation.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tlpProjectAutomation.Size = new System.Drawing.Size(626, 513);
			this.tlpProjectAutomation.TabIndex = 0;
			this.dgvActions.AllowUserToAddRows = false;
			this.dgvActions.AllowUserToDeleteRows = false;
			this.dgvActions.AllowUserToOrderColumns = true;
			this.dgvActions.AllowUserToResizeColumns = false;
			this.dgvActions.AllowUserToResizeRows = false;
			this.dgvActions.AutoGenerateColumns = false;
			this.dgvActions.BackgroundColor = System.Drawing.Color.White;
			this.dgvActions.BorderStyle = BorderStyle.Fixed3D;
			this.dgvActions.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvActions.Columns.AddRange(new DataGridViewColumn[]
			{
				this.actionNameDataGridViewTextBoxColumn,
				this.scopeDataGridViewTextBoxColumn
			});
			this.dgvActions.DataSource = this.bsActions;
			this.dgvActions.Dock = DockStyle.Fill;
			this.dgvActions.EditMode = DataGridViewEditMode.EditOnEnter;
			this.dgvActions.GridColor = System.Drawing.Color.Lavender;
			this.dgvActions.Location = new System.Drawing.Point(257, 23);
			this.dgvActions.MultiSelect = false;
			this.dgvActions.Name = "dgvActions";
			this.dgvActions.RowHeadersVisible = false;
			this.dgvActions.RowHeadersWidth = 4;
			this.dgvActions.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dgvActions.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dgvActions.Size = new System.Drawing.Size(330, 487);
			this.dgvActions.TabIndex = 59;
			this.dgvActions.CellParsing += new DataGridViewCellParsingEventHandler(this.dgvActions_CellParsing);
			this.dgvActions.SelectionChanged += new EventHandler(this.dgvActions_SelectionChanged);
			this.actionNameDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.actionNameDataGridViewTextBoxColumn.DataPropertyName = "ActionName";
			this.actionNameDataGridViewTextBoxColumn.HeaderText = "Action";
			this.actionNameDataGridViewTextBoxColumn.Name = "actionNameDataGridViewTextBoxColumn";
			this.actionNameDataGridViewTextBoxColumn.ReadOnly = true;
			this.scopeDataGridViewTextBoxColumn.DataPropertyName = "Scope";
			this.scopeDataGridViewTextBoxColumn.HeaderText = "Scope";
			this.scopeDataGridViewTextBoxColumn.Name = "scopeDataGridViewTextBoxColumn";
			this.scopeDataGridViewTextBoxColumn.Resizable = DataGridViewTriState.True;
			this.scopeDataGridViewTextBoxColumn.SortMode = DataGridViewColumnSortMode.Automatic;
			this.scopeDataGridViewTextBoxColumn.Width = 120;
			this.bsActions.DataSource = typeof(AutomatedActionInfoGui);
			this.pnlCommands.Controls.Add(this.btnAdd);
			this.pnlCommands.Controls.Add(this.btnSettings);
			this.pnlCommands.Controls.Add(this.btnRemove);
			this.pnlCommands.Controls.Add(this.btnMoveDown);
			this.pnlCommands.Controls.Add(this.btnMoveUp);
			this.pnlCommands.Location = new System.Drawing.Point(598, 23);
			this.pnlCommands.Name = "pnlCommands";
			this.pnlCommands.Size = new System.Drawing.Size(24, 148);
			this.pnlCommands.TabIndex = 10;
			this.tabControl.Controls.Add(this.tpProjectAutomation);
			this.tabControl.Controls.Add(this.tpScriptBeforeImport);
			this.tabControl.Controls.Add(this.tpScriptAfterExport);
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(640, 545);
			this.tabControl.TabIndex = 60;
			this.tpProjectAutomation.Controls.Add(this.tlpProjectAutomation);
			this.tpProjectAutomation.Location = new System.Drawing.Point(4, 22);
			this.tpProjectAutomation.Name = "tpProjectAutomation";
			this.tpProjectAutomation.Padding = new Padding(3);
			this.tpProjectAutomation.Size = new System.Drawing.Size(632, 519);
			this.tpProjectAutomation.TabIndex = 0;
			this.tpProjectAutomation.Text = "Project automation";
			this.tpProjectAutomation.UseVisualStyleBackColor = true;
			this.tpScriptBeforeImport.Controls.Add(this.beforeImportCustomCodeSettingsControl);
			this.tpScriptBeforeImport.Location = new System.Drawing.Point(4, 22);
			this.tpScriptBeforeImport.Name = "tpScriptBeforeImport";
			this.tpScriptBeforeImport.Padding = new Padding(3);
			this.tpScriptBeforeImport.Size = new System.Drawing.Size(632, 519);
			this.tpScriptBeforeImport.TabIndex = 1;
			this.tpScriptBeforeImport.Text = "Script before import";
			this.tpScriptBeforeImport.UseVisualStyleBackColor = true;
			this.beforeImportCustomCodeSettingsControl.Dock = DockStyle.Fill;
			this.beforeImportCustomCodeSettingsControl.Location = new System.Drawing.Point(3, 3);
			this.beforeImportCustomCodeSettingsControl.Name = "beforeImportCustomCodeSettingsControl";
			this.beforeImportCustomCodeSettingsControl.Size = new System.Drawing.Size(626, 513);
			this.beforeImportCustomCodeSettingsControl.TabIndex = 1;
			this.tpScriptAfterExport.Controls.Add(this.afterExportCustomCodeSettingsControl);
			this.tpScriptAfterExport.Location = new System.Drawing.Point(4, 22);
			this.tpScriptAfterExport.Name = "tpScriptAfterExport";
			this.tpScriptAfterExport.Padding = new Padding(3);
			this.tpScriptAfterExport.Size = new System.Drawing.Size(632, 519);
			this.tpScriptAfterExport.TabIndex = 2;
			this.tpScriptAfterExport.Text = "Script after export";
			this.tpScriptAfterExport.UseVisualStyleBackColor = true;
			this.afterExportCustomCodeSettingsControl.Dock = DockStyle.Fill;
			this.afterExportCustomCodeSettingsControl.Location = new System.Drawing.Point(3, 3);
			this.afterExportCustomCodeSettingsControl.Name = "afterExportCustomCodeSettingsControl";
			this.afterExportCustomCodeSettingsControl.Size = new System.Drawing.Size(626, 513);
			this.afterExportCustomCodeSettingsControl.TabIndex = 0;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.tabControl);
			base.MinimumSize = new System.Drawing.Size(640, 545);
			base.Name = "ProjectTemplateAutomatedActionEditorControl";
			base.Size = new System.Drawing.Size(640, 545);
			this.tlpProjectAutomation.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.dgvActions).EndInit();
			((System.ComponentModel.ISupportInitialize)this.bsActions).EndInit();
			this.pnlCommands.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tpProjectAutomation.ResumeLayout(false);
			this.tpScriptBeforeImport.ResumeLayout(false);
			this.tpScriptAfterExport.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
