using RentaZo.Common;
using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// The Windows Forms document import options dialog (the WPF ConfigurationDialogView's
	/// counterpart, which ProjectImportControllerBase opens when configurationDialogType.txt asks
	/// for it, and which the server template and Language Terminal imports open): a row for each
	/// examined import task with its filter configuration, action and target languages, the
	/// settings of the new documents, and the update options of returned bilingual files. OK puts
	/// the choices on the tasks; ImportTasks then holds the tasks left (removed rows are left out).
	/// (In no part of the first commit; written from its callers.)
	/// </summary>
	public class DocImportOptionsForm : Form
	{
		private readonly DataGridView grid = new DataGridView();
		private readonly DataGridViewTextBoxColumn documentColumn = new DataGridViewTextBoxColumn();
		private readonly DataGridViewComboBoxColumn configColumn = new DataGridViewComboBoxColumn();
		private readonly DataGridViewComboBoxColumn actionColumn = new DataGridViewComboBoxColumn();
		private readonly DataGridViewTextBoxColumn languagesColumn = new DataGridViewTextBoxColumn();
		private readonly CheckedListBox languagesList = new CheckedListBox();
		private readonly Button btnRemove = new Button();
		private readonly CheckBox cbRecordVersionHistory = new CheckBox();
		private readonly CheckBox cbCreatePreview = new CheckBox();
		private readonly CheckBox cbImportEmbeddedObjects = new CheckBox();
		private readonly CheckBox cbImportEmbeddedImages = new CheckBox();
		private readonly CheckBox cbSourceMustBeIdenticalBilingRtf = new CheckBox();
		private readonly CheckBox cbSourceMustBeIdenticalTwoColRtf = new CheckBox();
		private readonly CheckBox cbTagFormattingMustMatch = new CheckBox();
		private readonly CheckBox cbUseChangeTrackingTwoColRtf = new CheckBox();
		private readonly CheckBox cbUseReceivedSegmentationIfPossible = new CheckBox();
		private readonly CheckBox cbMakeChangedRowsEdited = new CheckBox();
		private readonly Button btnOK = new Button();
		private readonly Button btnCancel = new Button();

		private List<ImportTask> importTasks = new List<ImportTask>();
		private ConfigWrapper configWrapper;
		private bool fillingLanguages;

		public DocImportOptionsForm()
		{
			initializeComponent();
		}

		public DocImportOptionsForm(string serverUrl)
			: this()
		{
			ServerUrl = serverUrl;
		}

		/// <summary>The server whose filter configurations are offered besides the local ones.</summary>
		public string ServerUrl { get; set; }

		public bool RecordVersionHistory
		{
			get { return cbRecordVersionHistory.Checked; }
			set { cbRecordVersionHistory.Checked = value; }
		}

		public bool CreatePreview
		{
			get { return cbCreatePreview.Checked; }
			set { cbCreatePreview.Checked = value; }
		}

		public bool ImportEmbeddedObjects
		{
			get { return cbImportEmbeddedObjects.Checked; }
			set { cbImportEmbeddedObjects.Checked = value; }
		}

		public bool ImportEmbeddedImages
		{
			get { return cbImportEmbeddedImages.Checked; }
			set { cbImportEmbeddedImages.Checked = value; }
		}

		/// <summary>Whether rows can be taken out of the import.</summary>
		public bool IsDocumentRemovalEnabled
		{
			get { return btnRemove.Visible; }
			set { btnRemove.Visible = value; }
		}

		/// <summary>The tasks shown; after OK, the tasks left with the choices put on them.</summary>
		public IEnumerable<ImportTask> ImportTasks
		{
			get { return importTasks; }
			set
			{
				importTasks = value == null ? new List<ImportTask>() : value.ToList();
				fillGrid();
			}
		}

		/// <summary>
		/// Loads the filter configurations the tasks were imported with from the server (and the
		/// ones used recently there) before the rows are made, so each row can show its own.
		/// </summary>
		public void WaitForRemoteResourcesLoadedAndSetImportTasks(IEnumerable<ImportTask> importTasks)
		{
			var tasks = importTasks.ToList();
			Cursor = Cursors.WaitCursor;
			try
			{
				configWrapper = new ConfigWrapper(serverUrlOrLocal, ConfigWrapperHelper.GetPreDefinedRemoteConfigGuids(serverUrlOrLocal, tasks));
			}
			finally
			{
				Cursor = Cursors.Default;
			}
			ImportTasks = tasks;
		}

		private string serverUrlOrLocal
		{
			get { return string.IsNullOrEmpty(ServerUrl) ? "local client" : ServerUrl; }
		}

		private void initializeComponent()
		{
			Text = RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.Caption");
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			ClientSize = new Size(820, 560);

			documentColumn.HeaderText = RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.Columns.Document");
			documentColumn.ReadOnly = true;
			documentColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			configColumn.HeaderText = RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.Columns.FilterConfig");
			configColumn.Width = 240;
			configColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton;
			actionColumn.HeaderText = RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.Columns.Action");
			actionColumn.Width = 120;
			actionColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton;
			languagesColumn.HeaderText = RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.Columns.Languages");
			languagesColumn.ReadOnly = true;
			languagesColumn.Width = 140;
			grid.Columns.AddRange(documentColumn, configColumn, actionColumn, languagesColumn);
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.RowHeadersVisible = false;
			grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			grid.EditMode = DataGridViewEditMode.EditOnEnter;
			grid.SetBounds(8, 8, 620, 330);
			grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			grid.SelectionChanged += (s, e) => fillLanguagesList();
			grid.CellValueChanged += grid_CellValueChanged;
			grid.CurrentCellDirtyStateChanged += (s, e) => { if (grid.IsCurrentCellDirty) grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
			grid.DataError += (s, e) => e.ThrowException = false;

			// The target languages of the selected rows: a box is checked when each of them has the language.
			languagesList.SetBounds(636, 8, 176, 300);
			languagesList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			languagesList.CheckOnClick = true;
			languagesList.ItemCheck += languagesList_ItemCheck;

			btnRemove.Text = RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.Remove");
			btnRemove.SetBounds(636, 314, 176, 24);
			btnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnRemove.Click += btnRemove_Click;

			var newDocumentGroup = new GroupBox { Text = RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.NewDocuments") };
			newDocumentGroup.SetBounds(8, 346, 300, 168);
			newDocumentGroup.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			addCheckBoxes(newDocumentGroup,
				(cbRecordVersionHistory, "DocImportOptionsForm.RecordVersionHistory"),
				(cbCreatePreview, "DocImportOptionsForm.CreatePreview"),
				(cbImportEmbeddedObjects, "DocImportOptionsForm.ImportEmbeddedObjects"),
				(cbImportEmbeddedImages, "DocImportOptionsForm.ImportEmbeddedImages"));

			// The defaults are those of the options classes.
			var updateGroup = new GroupBox { Text = RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.BilingualUpdate") };
			updateGroup.SetBounds(316, 346, 496, 168);
			updateGroup.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			addCheckBoxes(updateGroup,
				(cbSourceMustBeIdenticalBilingRtf, "DocImportOptionsForm.SourceMustBeIdenticalBilingRtf"),
				(cbSourceMustBeIdenticalTwoColRtf, "DocImportOptionsForm.SourceMustBeIdenticalTwoColRtf"),
				(cbTagFormattingMustMatch, "DocImportOptionsForm.TagFormattingMustMatch"),
				(cbUseChangeTrackingTwoColRtf, "DocImportOptionsForm.UseChangeTrackingTwoColRtf"),
				(cbUseReceivedSegmentationIfPossible, "DocImportOptionsForm.UseReceivedSegmentationIfPossible"),
				(cbMakeChangedRowsEdited, "DocImportOptionsForm.MakeChangedRowsEdited"));
			cbSourceMustBeIdenticalBilingRtf.Checked = DocUpdateOptionsBilingRTF.Default.SourceMustBeIdentical;
			cbSourceMustBeIdenticalTwoColRtf.Checked = DocUpdateOptionsTableRTF.Default.SourceMustBeIdentical;
			cbTagFormattingMustMatch.Checked = DocUpdateOptionsTableRTF.Default.TagFormattingMustMatch;
			cbUseChangeTrackingTwoColRtf.Checked = DocUpdateOptionsTableRTF.Default.ChangeTrackingEnabled;
			cbUseReceivedSegmentationIfPossible.Checked = DocUpdateOptionsMQXLIFF.Default.UseReceivedSegmentationIfPossible;
			cbMakeChangedRowsEdited.Checked = DocUpdateOptionsMQXLIFF.Default.MakeChangedRowsEdited;

			btnOK.Text = RentaZoResourceManager.Instance.GetString("Common.OK");
			btnOK.SetBounds(648, 524, 80, 26);
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.Click += btnOK_Click;
			btnCancel.Text = RentaZoResourceManager.Instance.GetString("Common.Cancel");
			btnCancel.SetBounds(732, 524, 80, 26);
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			AcceptButton = btnOK;
			CancelButton = btnCancel;

			Controls.AddRange(new Control[] { grid, languagesList, btnRemove, newDocumentGroup, updateGroup, btnOK, btnCancel });
		}

		private static void addCheckBoxes(GroupBox group, params (CheckBox box, string textKey)[] boxes)
		{
			int top = 20;
			foreach (var (box, textKey) in boxes)
			{
				box.Text = RentaZoResourceManager.Instance.GetString(textKey);
				box.SetBounds(10, top, group.Width - 20, 22);
				box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				group.Controls.Add(box);
				top += 24;
			}
		}

		#region rows

		/// <summary>One entry of a row's configuration list.</summary>
		private class ConfigItem
		{
			public ImportConfigWithResourceInfo Config;
			public string Text;
			public override string ToString() => Text;
		}

		/// <summary>One entry of a row's action list.</summary>
		private class ActionItem
		{
			public TranslationDocImportOptions.ImportActions Action;
			public override string ToString() => RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.Action." + Action.ToString());
		}

		private void fillGrid()
		{
			grid.Rows.Clear();
			if (configWrapper == null && importTasks.Count > 0)
				configWrapper = new ConfigWrapper(serverUrlOrLocal, ConfigWrapperHelper.GetPreDefinedRemoteConfigGuids(serverUrlOrLocal, importTasks));
			foreach (var task in importTasks)
			{
				int index = grid.Rows.Add();
				var row = grid.Rows[index];
				row.Tag = task;
				row.Cells[documentColumn.Index].Value = task.ImportOptions.DocumentName;
				fillConfigCell(row, task);
				fillActionCell(row, task);
				row.Cells[languagesColumn.Index].Value = string.Join(", ", task.ImportOptions.TargetLangCodes ?? new List<string>());
			}
			fillLanguagesList();
		}

		/// <summary>
		/// The task's own configuration first (as the examination or an earlier import set it),
		/// then the stored configurations of its converter.
		/// </summary>
		private void fillConfigCell(DataGridViewRow row, ImportTask task)
		{
			var cell = (DataGridViewComboBoxCell)row.Cells[configColumn.Index];
			var current = task.ImportOptions.ImportConfig;
			if (current == null)
			{
				cell.ReadOnly = true;
				return;
			}
			var own = new ConfigItem { Config = null, Text = task.ImportOptions.FilterConfigName ?? current.ToString() };
			cell.Items.Add(own);
			foreach (var config in configWrapper.GetSortedConfigListForFilter(current.ConverterName))
				cell.Items.Add(new ConfigItem { Config = config, Text = config.ToString() });
			cell.Value = own;
		}

		/// <summary>The actions the examination found possible for the task.</summary>
		private void fillActionCell(DataGridViewRow row, ImportTask task)
		{
			var cell = (DataGridViewComboBoxCell)row.Cells[actionColumn.Index];
			var aspect = task.ImportOptions.GetAspect<TranslationDocImportOptions>();
			if (aspect == null)
			{
				cell.ReadOnly = true;
				return;
			}
			if (aspect.MatchForUpdate == null)
				cell.Items.Add(new ActionItem { Action = TranslationDocImportOptions.ImportActions.ImportAsNew });
			if (aspect.MatchesForReimport != null && aspect.MatchesForReimport.Count > 0 && aspect.MatchesForReimport.First() != null && !aspect.MatchesForReimport.Any(m => m != null && m.ReimportNotPossible))
				cell.Items.Add(new ActionItem { Action = TranslationDocImportOptions.ImportActions.Reimport });
			if (aspect.MatchForUpdate != null)
				cell.Items.Add(new ActionItem { Action = TranslationDocImportOptions.ImportActions.Update });
			cell.Value = cell.Items.Cast<ActionItem>().FirstOrDefault(a => a.Action == aspect.ImportAction) ?? cell.Items.Cast<ActionItem>().FirstOrDefault();
		}

		private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex != actionColumn.Index)
				return;
			var task = (ImportTask)grid.Rows[e.RowIndex].Tag;
			var aspect = task.ImportOptions.GetAspect<TranslationDocImportOptions>();
			if (aspect != null && grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value is ActionItem item)
				aspect.ImportAction = item.Action;
		}

		private IEnumerable<DataGridViewRow> selectedRows
		{
			get { return grid.SelectedRows.Cast<DataGridViewRow>().Where(r => r.Tag is ImportTask); }
		}

		private void fillLanguagesList()
		{
			fillingLanguages = true;
			try
			{
				languagesList.Items.Clear();
				var tasks = selectedRows.Select(r => (ImportTask)r.Tag).ToList();
				if (tasks.Count == 0)
					return;
				// Only the languages every selected task can be imported into.
				var possible = tasks.Select(t => (IEnumerable<string>)t.ImportOptions.PossibleTargetLangs ?? t.ImportOptions.TargetLangCodes ?? Enumerable.Empty<string>()).Aggregate((a, b) => a.Intersect(b).ToList());
				foreach (string lang in possible)
				{
					bool all = tasks.All(t => t.ImportOptions.TargetLangCodes != null && t.ImportOptions.TargetLangCodes.Contains(lang));
					languagesList.Items.Add(lang, all);
				}
			}
			finally
			{
				fillingLanguages = false;
			}
		}

		private void languagesList_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (fillingLanguages)
				return;
			string lang = (string)languagesList.Items[e.Index];
			foreach (var row in selectedRows)
			{
				var task = (ImportTask)row.Tag;
				var langs = new List<string>(task.ImportOptions.TargetLangCodes ?? new List<string>());
				if (e.NewValue == CheckState.Checked && !langs.Contains(lang))
					langs.Add(lang);
				else if (e.NewValue != CheckState.Checked)
					langs.Remove(lang);
				task.ImportOptions.TargetLangCodes = langs;
				row.Cells[languagesColumn.Index].Value = string.Join(", ", langs);
			}
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			foreach (var row in selectedRows.ToList())
			{
				importTasks.Remove((ImportTask)row.Tag);
				grid.Rows.Remove(row);
			}
			fillLanguagesList();
		}

		#endregion

		/// <summary>
		/// Puts the choices on the tasks: a configuration picked from the list, and the update
		/// options of the returned bilingual files that are updated. A task left with no target
		/// language keeps the dialog open.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			grid.EndEdit();
			foreach (DataGridViewRow row in grid.Rows)
			{
				var task = (ImportTask)row.Tag;
				var aspect = task.ImportOptions.GetAspect<TranslationDocImportOptions>();
				if (aspect != null && (task.ImportOptions.TargetLangCodes == null || task.ImportOptions.TargetLangCodes.Count == 0))
				{
					MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.MessageBox.NoTargetLanguage"), RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.MessageBox.Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					grid.ClearSelection();
					row.Selected = true;
					return;
				}
			}
			using (new ConfigUsageSaveScope())
			{
				foreach (DataGridViewRow row in grid.Rows)
				{
					var task = (ImportTask)row.Tag;
					if (row.Cells[configColumn.Index].Value is ConfigItem item && item.Config != null && item.Config.Config != null)
					{
						var configAndMeta = item.Config.GetConfigAndMetaData();
						task.ImportOptions.SetImportConfigAndMetaData(configAndMeta.Key, configAndMeta.Value, true);
						if (item.Config.IsRemote && item.Config.GetResourceInfo() != null)
							RentaZo.Controls.Application.UserSettings.ConfigUsageSettings.Instance.IncreaseConfigUsage(item.Config.GetResourceInfo().Guid, item.Config.GetResourceInfo().Url, item.Config.ConverterName);
					}
					var aspect = task.ImportOptions.GetAspect<TranslationDocImportOptions>();
					if (aspect != null && aspect.ImportAction == TranslationDocImportOptions.ImportActions.Update)
						aspect.DocUpdateOptions = bilingDocUpdateOptions(task.ImportOptions.BilingualFormat);
				}
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private DocUpdateOptionsBase bilingDocUpdateOptions(ImportOptions.BilingualFormats format)
		{
			switch (format)
			{
				case ImportOptions.BilingualFormats.BilingRTF:
					return new DocUpdateOptionsBilingRTF { SourceMustBeIdentical = cbSourceMustBeIdenticalBilingRtf.Checked };
				case ImportOptions.BilingualFormats.TableRTF:
					return new DocUpdateOptionsTableRTF
					{
						SourceMustBeIdentical = cbSourceMustBeIdenticalTwoColRtf.Checked,
						TagFormattingMustMatch = cbTagFormattingMustMatch.Checked,
						ChangeTrackingEnabled = cbUseChangeTrackingTwoColRtf.Checked
					};
				case ImportOptions.BilingualFormats.XLIFF:
					return new DocUpdateOptionsMQXLIFF
					{
						UseReceivedSegmentationIfPossible = cbUseReceivedSegmentationIfPossible.Checked,
						MakeChangedRowsEdited = cbMakeChangedRowsEdited.Checked
					};
				default:
					// Non-bilingual files carry no update options.
					return null;
			}
		}
	}
}
