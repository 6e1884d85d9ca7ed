using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.Controls.FontSubstitution
{
	/// <summary>
	/// Editor of a font substitution resource ("FontSubstitution"), opened by FontSubstitutionResourceControl.
	/// In no part of the first commit; written from its caller and from the helpers beside it: the script
	/// families are listed in two grids (ActiveDataGridView: the alphabetic, East Asian and complex groups in
	/// the main one, the other scripts in the second), each under its group heading
	/// (FontSubstitutionScriptFamilyNames), with the substitution font of each family. The exceptions grid
	/// shows the exceptions of the family selected in the grid that was used last (DisplayFontSubstitutionException:
	/// source fonts and the font that replaces them); those exceptions apply to every language of the family
	/// (FstExceptions.belongsToFamily). Exceptions made for some languages only are kept as they are.
	/// The resource data is edited on a copy: ResourceData builds the new data, HasChanges compares it with
	/// the data the form got.
	/// </summary>
	[DesignerCategory("Form")]
	public class FontSubstitutionEditForm : ResourceEditFormBase
	{
		private IContainer components = null;
		private Label lblScripts;
		private DataGridView dgvMainScripts;
		private DataGridView dgvOtherScripts;
		private Label lblExceptions;
		private DataGridView dgvExceptions;
		private DataGridViewTextBoxColumn colMainScript;
		private DataGridViewComboBoxColumn colMainFont;
		private DataGridViewTextBoxColumn colOtherScript;
		private DataGridViewComboBoxColumn colOtherFont;
		private DataGridViewTextBoxColumn colSourceFonts;
		private DataGridViewComboBoxColumn colTargetFont;

		/// <summary>
		/// The data as the form got it: the baseline of HasChanges and the source of what the form does not edit
		/// (timestamp, known font names, exceptions for some languages only).
		/// </summary>
		private readonly FontSubstitutionData originalData;

		/// <summary>
		/// The exceptions of each script family that apply to the whole family, as the exceptions grid edits them.
		/// </summary>
		private readonly Dictionary<ScriptFamiliesEnum, BindingList<DisplayFontSubstitutionException>> familyExceptions =
			new Dictionary<ScriptFamiliesEnum, BindingList<DisplayFontSubstitutionException>>();

		/// <summary>
		/// Exceptions for some languages of a family only: not shown, saved back unchanged.
		/// </summary>
		private readonly List<FstExceptions> otherExceptions = new List<FstExceptions>();

		/// <summary>
		/// The target languages of the family exceptions read from the data (by reference: DisplayFontSubstitutionException
		/// compares by content); they are saved back with these, new ones with the languages of their family.
		/// </summary>
		private readonly List<KeyValuePair<DisplayFontSubstitutionException, List<string>>> loadedLanguages =
			new List<KeyValuePair<DisplayFontSubstitutionException, List<string>>>();

		private ActiveDataGridView activeDgv = ActiveDataGridView.MainScriptDgv;

		/// <summary>
		/// Creates the editor of a font substitution resource.
		/// </summary>
		/// <param name="info">resource descriptor</param>
		/// <param name="resourceData">resource data to edit (null edits empty settings)</param>
		/// <param name="handleCommit">what to do on save</param>
		public FontSubstitutionEditForm(ResourceInfo info, FontSubstitutionData resourceData, ResourceEditSaveDelegate handleCommit)
			: base(info, handleCommit)
		{
			InitializeComponent();
			originalData = resourceData ?? FontSubstitutionData.CreateEmptyData();
			originalData.InitializeEmptyFields();
			if (DesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			if (info != null)
				this.Text = this.Text + " - " + info.Name;

			List<string> fontNames = collectFontNames(originalData);
			foreach (DataGridViewComboBoxColumn column in new[] { colMainFont, colOtherFont, colTargetFont })
			{
				column.Items.Add(string.Empty);
				column.Items.AddRange(fontNames.ToArray());
			}

			loadExceptions();

			fillScriptGrid(dgvMainScripts, ScriptFamiliesEnum.AlphabeticScriptGroupHeader, FontSubstitutionScriptFamilyNames.GetAlphabeticScriptFamilyDisplayEntries());
			fillScriptGrid(dgvMainScripts, ScriptFamiliesEnum.EastAsianScriptGroupHeader, FontSubstitutionScriptFamilyNames.GetEastAsianScriptFamilyDisplayEntries());
			fillScriptGrid(dgvMainScripts, ScriptFamiliesEnum.ComplexScriptGroupHeader, FontSubstitutionScriptFamilyNames.GetComplexScriptFamilyDisplayEntries());
			fillScriptGrid(dgvOtherScripts, ScriptFamiliesEnum.OtherScripts, FontSubstitutionScriptFamilyNames.GetOtherScriptFamilyDisplayEntries());

			dgvMainScripts.Enter += (s, e) => setActiveGrid(ActiveDataGridView.MainScriptDgv);
			dgvOtherScripts.Enter += (s, e) => setActiveGrid(ActiveDataGridView.OtherScriptDgv);
			dgvMainScripts.SelectionChanged += (s, e) => { if (activeDgv == ActiveDataGridView.MainScriptDgv) showExceptionsOfSelectedFamily(); };
			dgvOtherScripts.SelectionChanged += (s, e) => { if (activeDgv == ActiveDataGridView.OtherScriptDgv) showExceptionsOfSelectedFamily(); };
			foreach (DataGridView dgv in new[] { dgvMainScripts, dgvOtherScripts, dgvExceptions })
			{
				// A combo cell commits its value when the choice is made, not when the cell is left.
				dgv.CurrentCellDirtyStateChanged += (s, e) =>
				{
					DataGridView grid = (DataGridView)s;
					if (grid.IsCurrentCellDirty && grid.CurrentCell is DataGridViewComboBoxCell)
						grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
				};
				dgv.DataError += (s, e) => e.ThrowException = false;
			}
			showExceptionsOfSelectedFamily();
		}

		#region ResourceData

		/// <summary>
		/// The edited settings: the substitution font of every script family, the family exceptions as edited
		/// (rows without source fonts or target font are dropped) and the other exceptions unchanged.
		/// </summary>
		public override IDataWithTimestamp ResourceData
		{
			get
			{
				dgvMainScripts.EndEdit();
				dgvOtherScripts.EndEdit();
				dgvExceptions.EndEdit();

				FontSubstitutionData data = new FontSubstitutionData(true);
				data.Timestamp = originalData.Timestamp;
				data.FontNameList.AddRange(originalData.FontNameList);
				foreach (DataGridView dgv in new[] { dgvMainScripts, dgvOtherScripts })
				{
					foreach (DataGridViewRow row in dgv.Rows)
					{
						if (!(row.Tag is ScriptFamiliesEnum))
							continue;
						string font = row.Cells[1].Value as string;
						data.scriptsToSubstitutionFontNameList.Add(new ScriptToSubstitutionFont
						{
							ScriptFamilyNameEnum = (ScriptFamiliesEnum)row.Tag,
							SubstitutionFontName = string.IsNullOrEmpty(font) ? null : font
						});
					}
				}

				data.exceptionList.AddRange(otherExceptions);
				foreach (KeyValuePair<ScriptFamiliesEnum, BindingList<DisplayFontSubstitutionException>> pair in familyExceptions)
				{
					List<string> languages = languagesOf(pair.Key);
					foreach (DisplayFontSubstitutionException dfse in pair.Value)
					{
						List<string> sourceFonts = dfse.SourceFontNames.Select(f => f.Trim()).Where(f => f.Length > 0).Distinct().ToList();
						if (sourceFonts.Count == 0 || string.IsNullOrEmpty(dfse.TargetFontName))
							continue;
						data.exceptionList.Add(new FstExceptions
						{
							belongsToFamily = true,
							TargetLanguageList = new List<string>(languagesOf(dfse, languages)),
							SourceFontNames = sourceFonts,
							TargetFontName = dfse.TargetFontName
						});
					}
				}
				return data;
			}
		}

		#endregion

		#region HasChanges

		/// <summary>
		/// Tells if the edited settings substitute differently from the ones the form got.
		/// </summary>
		protected override bool HasChanges()
		{
			if (originalData == null)
				return false;
			return describe(originalData) != describe((FontSubstitutionData)ResourceData);
		}

		/// <summary>
		/// A text that is the same for two settings exactly when they substitute the same fonts: families without
		/// a font count as not listed, the order of exceptions and of their fonts and languages does not count.
		/// </summary>
		private static string describe(FontSubstitutionData data)
		{
			StringBuilder sb = new StringBuilder();
			foreach (ScriptToSubstitutionFont stsf in data.scriptsToSubstitutionFontNameList
				.Where(s => !string.IsNullOrEmpty(s.SubstitutionFontName)).OrderBy(s => s.ScriptFamilyNameEnum))
			{
				sb.Append(stsf.ScriptFamilyNameEnum).Append('=').Append(stsf.SubstitutionFontName).Append('\n');
			}
			List<string> exceptions = new List<string>();
			foreach (FstExceptions e in data.exceptionList)
			{
				exceptions.Add(string.Join(",", (e.TargetLanguageList ?? new List<string>()).OrderBy(l => l, StringComparer.Ordinal))
					+ "|" + string.Join(",", (e.SourceFontNames ?? new List<string>()).OrderBy(f => f, StringComparer.Ordinal))
					+ "|" + e.TargetFontName + "|" + e.belongsToFamily);
			}
			exceptions.Sort(StringComparer.Ordinal);
			foreach (string e in exceptions)
				sb.Append(e).Append('\n');
			return sb.ToString();
		}

		#endregion

		#region Filling the grids

		/// <summary>
		/// The fonts the combo boxes offer: the fonts of this computer and every font the settings name.
		/// </summary>
		private static List<string> collectFontNames(FontSubstitutionData data)
		{
			SortedSet<string> names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
			try
			{
				using (InstalledFontCollection installed = new InstalledFontCollection())
				{
					foreach (FontFamily family in installed.Families)
						names.Add(family.Name);
				}
			}
			catch (Exception)
			{
				// No font list on this system: only the fonts of the settings are offered.
			}
			foreach (string name in data.FontNameList)
				if (!string.IsNullOrEmpty(name)) names.Add(name);
			foreach (ScriptToSubstitutionFont stsf in data.scriptsToSubstitutionFontNameList)
				if (!string.IsNullOrEmpty(stsf.SubstitutionFontName)) names.Add(stsf.SubstitutionFontName);
			foreach (FstExceptions e in data.exceptionList)
				if (!string.IsNullOrEmpty(e.TargetFontName)) names.Add(e.TargetFontName);
			return names.ToList();
		}

		private List<string> languagesOf(DisplayFontSubstitutionException dfse, List<string> familyLanguages)
		{
			foreach (KeyValuePair<DisplayFontSubstitutionException, List<string>> pair in loadedLanguages)
				if (ReferenceEquals(pair.Key, dfse))
					return pair.Value;
			return familyLanguages;
		}

		private static List<string> languagesOf(ScriptFamiliesEnum family)
		{
			return FontSubstitutionData.AllLanguagesWithScriptFamilies.Where(l => l.ScriptFamilyNameEnum == family).Select(l => l.LanguageCode).ToList();
		}

		/// <summary>
		/// Sorts the exceptions of the data: those for a whole family go to the family's list, the others are kept aside.
		/// </summary>
		private void loadExceptions()
		{
			Dictionary<string, ScriptFamiliesEnum> familyOfLanguage = new Dictionary<string, ScriptFamiliesEnum>();
			foreach (var language in FontSubstitutionData.AllLanguagesWithScriptFamilies)
				familyOfLanguage[language.LanguageCode] = language.ScriptFamilyNameEnum;

			foreach (FstExceptions e in originalData.exceptionList)
			{
				ScriptFamiliesEnum family;
				if (e.belongsToFamily && e.TargetLanguageList != null && e.TargetLanguageList.Count > 0
					&& familyOfLanguage.TryGetValue(e.TargetLanguageList[0], out family))
				{
					DisplayFontSubstitutionException dfse = new DisplayFontSubstitutionException(e.TargetFontName,
						new List<string>(e.SourceFontNames ?? new List<string>()));
					loadedLanguages.Add(new KeyValuePair<DisplayFontSubstitutionException, List<string>>(dfse, e.TargetLanguageList));
					exceptionsOf(family).Add(dfse);
				}
				else
				{
					otherExceptions.Add(e);
				}
			}
		}

		private BindingList<DisplayFontSubstitutionException> exceptionsOf(ScriptFamiliesEnum family)
		{
			BindingList<DisplayFontSubstitutionException> list;
			if (!familyExceptions.TryGetValue(family, out list))
			{
				list = new BindingList<DisplayFontSubstitutionException>();
				list.AllowNew = true;
				familyExceptions[family] = list;
			}
			return list;
		}

		/// <summary>
		/// Adds a group heading row and a row for each script family of the group, with its substitution font.
		/// </summary>
		private void fillScriptGrid(DataGridView dgv, ScriptFamiliesEnum header, List<DisplayScriptFamily> families)
		{
			DisplayScriptFamily headerEntry = FontSubstitutionScriptFamilyNames.GetGroupHeaderDisplayEntry(header);
			int index = dgv.Rows.Add();
			DataGridViewRow headerRow = dgv.Rows[index];
			headerRow.Cells[0].Value = headerEntry.ScriptFamilyName;
			headerRow.Cells[1] = new DataGridViewTextBoxCell();
			headerRow.ReadOnly = true;
			headerRow.DefaultCellStyle.Font = new Font(dgv.Font, FontStyle.Bold);
			headerRow.DefaultCellStyle.BackColor = SystemColors.Control;

			foreach (DisplayScriptFamily family in families)
			{
				index = dgv.Rows.Add();
				DataGridViewRow row = dgv.Rows[index];
				row.Tag = family.ScriptFamilyEnum;
				row.Cells[0].Value = family.ScriptFamilyName;
				row.Cells[0].ReadOnly = true;
				ScriptToSubstitutionFont stsf = originalData.scriptsToSubstitutionFontNameList.FirstOrDefault(s => s.ScriptFamilyNameEnum == family.ScriptFamilyEnum);
				row.Cells[1].Value = stsf?.SubstitutionFontName ?? string.Empty;
			}
		}

		#endregion

		#region Exceptions of the selected family

		private void setActiveGrid(ActiveDataGridView dgv)
		{
			if (activeDgv == dgv)
				return;
			activeDgv = dgv;
			showExceptionsOfSelectedFamily();
		}

		/// <summary>
		/// Binds the exceptions grid to the exceptions of the family selected in the active grid; a heading row
		/// (or no selection) leaves it empty and read-only.
		/// </summary>
		private void showExceptionsOfSelectedFamily()
		{
			DataGridView scripts = activeDgv == ActiveDataGridView.MainScriptDgv ? dgvMainScripts : dgvOtherScripts;
			DataGridViewRow row = scripts.CurrentRow;
			dgvExceptions.EndEdit();
			if (row != null && row.Tag is ScriptFamiliesEnum)
			{
				ScriptFamiliesEnum family = (ScriptFamiliesEnum)row.Tag;
				dgvExceptions.DataSource = exceptionsOf(family);
				dgvExceptions.ReadOnly = false;
				dgvExceptions.AllowUserToAddRows = true;
				dgvExceptions.AllowUserToDeleteRows = true;
				lblExceptions.Text = RentaZoResourceManager.Instance.GetString("FontSubstitutionEditForm.ExceptionsOf") + " " + row.Cells[0].Value;
			}
			else
			{
				dgvExceptions.DataSource = null;
				dgvExceptions.ReadOnly = true;
				dgvExceptions.AllowUserToAddRows = false;
				dgvExceptions.AllowUserToDeleteRows = false;
				lblExceptions.Text = RentaZoResourceManager.Instance.GetString("FontSubstitutionEditForm.ExceptionsOf");
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lblScripts = new System.Windows.Forms.Label();
			this.dgvMainScripts = new System.Windows.Forms.DataGridView();
			this.colMainScript = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colMainFont = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dgvOtherScripts = new System.Windows.Forms.DataGridView();
			this.colOtherScript = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colOtherFont = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.lblExceptions = new System.Windows.Forms.Label();
			this.dgvExceptions = new System.Windows.Forms.DataGridView();
			this.colSourceFonts = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colTargetFont = new System.Windows.Forms.DataGridViewComboBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dgvMainScripts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvOtherScripts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvExceptions)).BeginInit();
			this.SuspendLayout();
			// 
			// lblScripts
			// 
			this.lblScripts.AutoSize = true;
			this.lblScripts.Location = new System.Drawing.Point(6, 9);
			this.lblScripts.Name = "lblScripts";
			this.lblScripts.Size = new System.Drawing.Size(240, 13);
			this.lblScripts.TabIndex = 0;
			this.lblScripts.Text = "Substitution font of each script family:";
			// 
			// dgvMainScripts
			// 
			this.dgvMainScripts.AllowUserToAddRows = false;
			this.dgvMainScripts.AllowUserToDeleteRows = false;
			this.dgvMainScripts.AllowUserToResizeRows = false;
			this.dgvMainScripts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.dgvMainScripts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvMainScripts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.colMainScript,
			this.colMainFont});
			this.dgvMainScripts.Location = new System.Drawing.Point(6, 28);
			this.dgvMainScripts.MultiSelect = false;
			this.dgvMainScripts.Name = "dgvMainScripts";
			this.dgvMainScripts.RowHeadersVisible = false;
			this.dgvMainScripts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvMainScripts.Size = new System.Drawing.Size(330, 290);
			this.dgvMainScripts.TabIndex = 1;
			// 
			// colMainScript
			// 
			this.colMainScript.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colMainScript.HeaderText = "Script";
			this.colMainScript.Name = "colMainScript";
			this.colMainScript.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// colMainFont
			// 
			this.colMainFont.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colMainFont.HeaderText = "Substitution font";
			this.colMainFont.Name = "colMainFont";
			// 
			// dgvOtherScripts
			// 
			this.dgvOtherScripts.AllowUserToAddRows = false;
			this.dgvOtherScripts.AllowUserToDeleteRows = false;
			this.dgvOtherScripts.AllowUserToResizeRows = false;
			this.dgvOtherScripts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.dgvOtherScripts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvOtherScripts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.colOtherScript,
			this.colOtherFont});
			this.dgvOtherScripts.Location = new System.Drawing.Point(342, 28);
			this.dgvOtherScripts.MultiSelect = false;
			this.dgvOtherScripts.Name = "dgvOtherScripts";
			this.dgvOtherScripts.RowHeadersVisible = false;
			this.dgvOtherScripts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvOtherScripts.Size = new System.Drawing.Size(330, 290);
			this.dgvOtherScripts.TabIndex = 2;
			// 
			// colOtherScript
			// 
			this.colOtherScript.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colOtherScript.HeaderText = "Script";
			this.colOtherScript.Name = "colOtherScript";
			this.colOtherScript.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// colOtherFont
			// 
			this.colOtherFont.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colOtherFont.HeaderText = "Substitution font";
			this.colOtherFont.Name = "colOtherFont";
			// 
			// lblExceptions
			// 
			this.lblExceptions.AutoSize = true;
			this.lblExceptions.Location = new System.Drawing.Point(6, 326);
			this.lblExceptions.Name = "lblExceptions";
			this.lblExceptions.Size = new System.Drawing.Size(240, 13);
			this.lblExceptions.TabIndex = 3;
			this.lblExceptions.Text = "Exceptions of";
			// 
			// dgvExceptions
			// 
			this.dgvExceptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dgvExceptions.AutoGenerateColumns = false;
			this.dgvExceptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvExceptions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.colSourceFonts,
			this.colTargetFont});
			this.dgvExceptions.Location = new System.Drawing.Point(6, 345);
			this.dgvExceptions.Name = "dgvExceptions";
			this.dgvExceptions.Size = new System.Drawing.Size(666, 150);
			this.dgvExceptions.TabIndex = 4;
			// 
			// colSourceFonts
			// 
			this.colSourceFonts.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colSourceFonts.DataPropertyName = "SourceFontNamesAsString";
			this.colSourceFonts.FillWeight = 60F;
			this.colSourceFonts.HeaderText = "Source fonts (separated by \", \")";
			this.colSourceFonts.Name = "colSourceFonts";
			// 
			// colTargetFont
			// 
			this.colTargetFont.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colTargetFont.DataPropertyName = "TargetFontName";
			this.colTargetFont.FillWeight = 40F;
			this.colTargetFont.HeaderText = "Replaced by";
			this.colTargetFont.Name = "colTargetFont";
			// 
			// FontSubstitutionEditForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(678, 536);
			this.Controls.Add(this.dgvExceptions);
			this.Controls.Add(this.lblExceptions);
			this.Controls.Add(this.dgvOtherScripts);
			this.Controls.Add(this.dgvMainScripts);
			this.Controls.Add(this.lblScripts);
			this.MinimumSize = new System.Drawing.Size(694, 500);
			this.Name = "FontSubstitutionEditForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Edit font substitution settings";
			this.Controls.SetChildIndex(this.lblScripts, 0);
			this.Controls.SetChildIndex(this.dgvMainScripts, 0);
			this.Controls.SetChildIndex(this.dgvOtherScripts, 0);
			this.Controls.SetChildIndex(this.lblExceptions, 0);
			this.Controls.SetChildIndex(this.dgvExceptions, 0);
			((System.ComponentModel.ISupportInitialize)(this.dgvMainScripts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvOtherScripts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvExceptions)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
