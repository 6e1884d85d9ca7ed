/*
 * Edits an ordered list of custom-code execution settings for a project template. A grid shows one
 * wrapper row per settings entry, and the filter box, name box or tool dropdown, and file selector
 * edit a working copy held in currentItem. Initialize stores the shared list, template data and
 * server, works out admin rights and picks the free-text or registered-tool mode; Actualize then
 * fills the grid once. Selecting a row clones its settings into currentItem, so edits reach the
 * list only when Update copies them back or Add appends a copy. Remove and the move buttons change
 * the shared list directly and rebuild the grid from it.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx.Light;
using RentaZo.Project.ProjectTemplate.ResourceEditor.Models;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using System.Reflection;
using RentaZo.Common.Data;
using RentaZo.Controls.Grids;

namespace RentaZo.Project
{
	public partial class ProjectTemplateCustomCodeExecutionSettingsControl : UserControl
	{
		private bool initialized;
		/// <summary>
		/// Set while controls are being filled, so the text box handlers do not write the filled
		/// values back into currentItem.
		/// </summary>
		private bool initializing;
		private CustomCodeExecutionSettings currentItem;
		/// <summary>
		/// The caller's list, edited in place; grid row i always mirrors entry i after updateItems.
		/// </summary>
		private List<CustomCodeExecutionSettings> executionSettings;
		private ProjectTemplateData templateData;
		private bool userIsAdmin;
		private string serverUrl;
		private TableLayoutPanel tlpCustomCodeExecutionSettingsControl;
		private GradientPanel gpScriptAndFileTypes;
		private Label lblScriptAndFileTypes;
		private Button btnAddAsNewItem;
		private TextBox tbScriptName;
		private Label lblScriptName;
		private Label lblWildcardExpression;
		private GradientPanel gpSettingsForSelectedScript;
		private Label lblSettingsForSelectedScript;
		private Label lblScriptAndInputFiles;
		private TextBox tbFileNameFilter;
		private Button btnUpdate;
		private RentaZo.Controls.Grids.DataGridViewEx dgvScripts;
		private ProjectTemplateCustomCodeFileSelectorControl fileSelectorControl;
		private BindingSource customScriptInfoGuiBindingSource;
		/// <summary>
		/// Data behind the grid's binding source, rebuilt from executionSettings by updateItems.
		/// </summary>
		private SortableBindingList<CustomScriptInfoGui> items = new SortableBindingList<CustomScriptInfoGui>();
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private TableLayoutPanel tlpGridButtons;
		private Button btnMoveDown;
		private Button btnMoveUp;
		private Button btnRemove;
		private DataGridViewTextBoxColumn scriptNameDataGridViewTextBoxColumn;
		private DataGridViewTextBoxColumn fileNameFilterDataGridViewTextBoxColumn;
		private CustomCodeSelectorControl cbScriptSelector;

		public ProjectTemplateCustomCodeExecutionSettingsControl()
		{
			InitializeComponent();

			// In the designer, localization, binding and placeholder setup are skipped.
			if (DesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// Replaces the design-time type binding, so grid rows follow the items list.
			customScriptInfoGuiBindingSource.DataSource = items;

			fileSelectorControl.AvailablePlaceholders = ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(new List<ProjectTemplatePlaceholderType>
			{
				ProjectTemplatePlaceholderType.DataInput,
				ProjectTemplatePlaceholderType.DataOutput,
				ProjectTemplatePlaceholderType.SrcLangIso3,
				ProjectTemplatePlaceholderType.TrgLangIso3,
				ProjectTemplatePlaceholderType.TBName,
				ProjectTemplatePlaceholderType.TMName,
				ProjectTemplatePlaceholderType.DocumentFolder
			}, new PlaceholderResolver(true)).ToList();
		}

		/// <summary>
		/// Must run before Actualize, because setMode, updateButtonStates and the grid buttons read
		/// serverUrl and userIsAdmin; a local-machine URL counts as admin without a role check.
		/// </summary>
		public void Initialize(List<CustomCodeExecutionSettings> executionSettings,
			ProjectTemplateData templateData,
			string serverUrl)
		{
			this.executionSettings = executionSettings;
			this.templateData = templateData;
			this.serverUrl = serverUrl;

			userIsAdmin = Defines.IsMyComputerUrl(serverUrl)
				|| ClientSessionManager.Instance.ValidateRoleUI(serverUrl, false, Role.Admin);

			setMode();
		}

		/// <summary>
		/// With registered tools, the name text box is removed and its row collapsed to zero
		/// height, and the label asks for a script to be picked from the dropdown. Otherwise the
		/// dropdown is hidden, its row collapsed and the dropdown removed.
		/// </summary>
		private void setMode()
		{
			if (CustomCodesOnServer.TryGetRegisteredTools(this.serverUrl, out var tools))
			{
				this.tbScriptName.Visible = false;
				this.tlpCustomCodeExecutionSettingsControl.Controls.Remove(this.tbScriptName);
				this.lblScriptName.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateCustomCodeFileSelectorControl.AllowedTool.SelectScript");
				this.tlpCustomCodeExecutionSettingsControl.RowStyles[4].Height = 0;

				this.cbScriptSelector.SetItems(tools);
				this.fileSelectorControl.SwitchModeRegisteredTools();
			}
			else
			{
				this.cbScriptSelector.Visible = false;
				// The row is looked up while the dropdown is still in the panel.
				this.tlpCustomCodeExecutionSettingsControl.RowStyles[this.tlpCustomCodeExecutionSettingsControl.GetRow(this.cbScriptSelector)].Height = 0;
				this.tlpCustomCodeExecutionSettingsControl.Controls.Remove(this.cbScriptSelector);
			}
		}

		/// <summary>
		/// Fills the grid only on the first call. When row 0 is selected, the selection handler
		/// loads currentItem; an empty grid gets a blank settings object instead.
		/// </summary>
		public void Actualize()
		{
			if (!this.initialized)
			{
				this.initializing = true;

				this.updateItems();

				if (this.dgvScripts.RowCount > 0)
				{
					this.dgvScripts.Rows[0].Selected = true;
				}
				else
				{
					this.currentItem = new CustomCodeExecutionSettings();
				}

				this.updateControls();

				this.initialized = true;
				this.initializing = false;
			}
		}

		/// <summary>
		/// True when there is no selection and the working copy differs from a blank object, or one
		/// row is selected and the copy differs from that row's stored settings, or the file
		/// selector has its own unsaved edits.
		/// </summary>
		public bool HasPendingChanges()
		{
			return this.currentItem != null && this.dgvScripts.SelectedRows.Count == 0 && this.currentItem.HasChanges(new CustomCodeExecutionSettings())
				|| this.dgvScripts.SelectedRows.Count == 1 && this.currentItem.HasChanges(((CustomScriptInfoGui)this.dgvScripts.SelectedRows[0].DataBoundItem).ExecutionSettings)
				|| this.fileSelectorControl.HasPendingChanges();
		}

		/// <summary>
		/// Wrappers are added in list order, which Remove and the move buttons rely on when they
		/// use a grid index as a list index.
		/// </summary>
		private void updateItems()
		{
			this.items.Clear();

			foreach (var settings in this.executionSettings)
			{
				this.items.Add(new CustomScriptInfoGui(settings));
			}

			this.updateGridButtonStates();
		}

		private void updateControls()
		{
			this.tbFileNameFilter.Text = this.currentItem.FileNameFilter;
			this.tbScriptName.Text = this.currentItem.ScriptName;

			// The file selector gets the same currentItem object, so its edits land directly on
			// the working copy.
			this.fileSelectorControl.Initialize(this.currentItem, this.templateData, this.serverUrl, () => true, () => true);
			this.fileSelectorControl.Enabled = true;
			// Only synced when visible; setMode hides it when the server has no registered tools.
			if (this.cbScriptSelector.Visible)
			{
				this.cbScriptSelector.SelectItem(this.currentItem.CommandOrToolId);
			}

			this.updateButtonStates();
		}

		private void updateButtonStates()
		{
			// Update needs a selected row, while Add needs administrator rights. Both need
			// filter, name and command or tool set.
			this.btnUpdate.Enabled = this.dgvScripts.SelectedRows.Count > 0
				&& !string.IsNullOrEmpty(this.currentItem.FileNameFilter)
				&& !string.IsNullOrEmpty(this.currentItem.ScriptName)
				&& !string.IsNullOrEmpty(this.currentItem.CommandOrToolId);

			this.btnAddAsNewItem.Enabled = this.userIsAdmin
				&& !string.IsNullOrEmpty(this.currentItem.FileNameFilter)
				&& !string.IsNullOrEmpty(this.currentItem.ScriptName)
				&& !string.IsNullOrEmpty(this.currentItem.CommandOrToolId);
		}

		/// <summary>
		/// For example, with 3 entries and row 2 selected, Remove and Move up are enabled but Move
		/// down is not.
		/// </summary>
		private void updateGridButtonStates()
		{
			this.btnRemove.Enabled = this.userIsAdmin && this.dgvScripts.SelectedRows.Count != 0;
			this.btnMoveUp.Enabled = this.userIsAdmin && this.dgvScripts.SelectedRows.Count != 0
				&& this.dgvScripts.SelectedRows[0].Index > 0;
			this.btnMoveDown.Enabled = this.userIsAdmin && this.dgvScripts.SelectedRows.Count != 0
				&& this.dgvScripts.SelectedRows[0].Index < this.executionSettings.Count - 1;
		}

		/// <summary>
		/// Looks for the DataInput placeholder case-insensitively; if it is missing, the user is
		/// asked, and false is returned only when they decline.
		/// </summary>
		private bool checkInputFileNameArgument()
		{
			if (this.currentItem.CommandLineArguments.IndexOf(ProjectTemplatePlaceholderType.DataInput.GetPlaceholderString(), StringComparison.InvariantCultureIgnoreCase) == -1)
			{
				string caption = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingInputFileArgument.Caption");
				string message = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingInputFileArgument.Message");

				if (MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Same check and prompt for the DataOutput placeholder.
		/// </summary>
		private bool checkOutputFileNameArgument()
		{
			if (this.currentItem.CommandLineArguments.IndexOf(ProjectTemplatePlaceholderType.DataOutput.GetPlaceholderString(), StringComparison.InvariantCultureIgnoreCase) == -1)
			{
				string caption = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingOutputFileArgument.Caption");
				string message = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingOutputFileArgument.Message");

				if (MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				{
					return false;
				}
			}

			return true;
		}

		#region UIEventHandlers

		private void dgvScripts_SelectionChanged(object sender, EventArgs e)
		{
			// The clone keeps stored settings untouched until Update; the flag stops the
			// TextChanged handlers from rewriting fields while the boxes are filled.
			this.initializing = true;

			if (this.dgvScripts.SelectedRows.Count == 0)
			{
				this.currentItem = new CustomCodeExecutionSettings();
			}
			else
			{
				this.currentItem = (this.dgvScripts.SelectedRows[0].DataBoundItem as CustomScriptInfoGui).ExecutionSettings.Clone();
			}

			this.updateControls();
			this.updateGridButtonStates();

			this.initializing = false;
		}

		private void btnUpdate_Click(object sender, EventArgs e)
		{
			// Saved first so the placeholder checks see the file selector's current command-line
			// arguments.
			this.fileSelectorControl.SaveFiles();
			if (!checkInputFileNameArgument()) return;
			if (!checkOutputFileNameArgument()) return;

			// The stored entry is found by Guid; Single throws unless exactly one wrapper matches.
			var selected = this.items
				.Single(s => s.ExecutionSettings.Guid == this.currentItem.Guid);

			selected.Update(this.currentItem);

			// Repaints the row, since the wrapper was changed in place.
			this.dgvScripts.InvalidateRow(this.dgvScripts.SelectedRows[0].Index);
		}

		private void btnAddAsNewItem_Click(object sender, EventArgs e)
		{
			this.fileSelectorControl.SaveFiles();
			if (!checkInputFileNameArgument()) return;
			if (!checkOutputFileNameArgument()) return;

			// The copy gets a new Guid, so a later Update cannot match both the source entry and
			// the new one.
			this.executionSettings.Add(this.currentItem.CloneWithNewGuid());
			this.items.Add(new CustomScriptInfoGui(this.executionSettings.Last()));

			// Clearing a selection runs the selection handler, which resets currentItem; with
			// nothing selected, the reset is done here.
			if (this.dgvScripts.SelectedRows.Count > 0)
			{
				this.dgvScripts.ClearSelection();
			}
			else
			{
				this.currentItem = new CustomCodeExecutionSettings();
				this.updateControls();
			}
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			// The grid index is used as the list index because updateItems keeps both in the same
			// order.
			this.executionSettings.RemoveAt(this.dgvScripts.SelectedRows[0].Index);
			this.updateItems();
		}

		private void btnMoveUp_Click(object sender, EventArgs e)
		{
			// For example, the entry at index 2 is reinserted at 1, and row 1 is reselected so the
			// selection follows it.
			int index = this.dgvScripts.SelectedRows[0].Index;
			var moved = this.executionSettings[index];
			this.executionSettings.RemoveAt(index);
			this.executionSettings.Insert(index - 1, moved);
			this.updateItems();
			this.dgvScripts.Rows[index - 1].Selected = true;
		}

		private void btnMoveDown_Click(object sender, EventArgs e)
		{
			// The mirror of Move up; the button is disabled on the last row, so index + 1 stays in
			// range.
			int index = this.dgvScripts.SelectedRows[0].Index;
			var moved = this.executionSettings[index];
			this.executionSettings.RemoveAt(index);
			this.executionSettings.Insert(index + 1, moved);
			this.updateItems();
			this.dgvScripts.Rows[index + 1].Selected = true;
		}

		private void tbFileNameFilter_TextChanged(object sender, EventArgs e)
		{
			// Button states are refreshed even while initializing, so they match the loaded item.
			if (!this.initializing)
			{
				this.currentItem.FileNameFilter = this.tbFileNameFilter.Text;
			}

			this.updateButtonStates();
		}

		private void tbScriptName_TextChanged(object sender, EventArgs e)
		{
			if (!this.initializing)
			{
				this.currentItem.ScriptName = this.tbScriptName.Text;
			}

			this.updateButtonStates();
		}

		private void fileSelectorControl_CommandNameChanged(object sender, EventArgs e)
		{
			// Fills the name from the command or tool id only when it is empty; setting Text runs
			// tbScriptName_TextChanged, which stores it in ScriptName.
			if (string.IsNullOrEmpty(this.tbScriptName.Text))
			{
				this.tbScriptName.Text = this.currentItem.CommandOrToolId;
			}

			this.updateButtonStates();
		}

		private void cbScriptSelector_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A null or non-tool selection leaves the working copy unchanged.
			if (this.cbScriptSelector.SelectedItemOrNull is CustomCodeToolInfo tool)
			{
				this.currentItem.ScriptName = tool.Name;
				this.fileSelectorControl.SetSelectedTool(tool);
				this.updateButtonStates();
			}
		}
		#endregion
	}
}
