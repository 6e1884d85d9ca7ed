/*
 * Shows files whose export paths have problems in a read-only grid that is bound through a
 * BindingSource. LoadFiles passes the given files, ProblemsToCheck and DisplayAllFiles to
 * ImportedFileForExportPathCheck.CheckFiles and binds the list it returns. Both settings must
 * therefore be set before LoadFiles to take effect. Until a list is loaded, the three problem
 * queries report the worst case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Project;

[DesignerCategory("UserControl")]
public class ExportPathProblemControl : UserControl
{
	private ExportPathProblems problemsToCheck;

	private BindingList<ImportedFileForExportPathCheck> importedFiles;

	private bool dispalayAllFiles;

	private IContainer components;

	private DataGridView dgvProblematicFiles;

	private Label label1;

	private DataGridViewTextBoxColumn chPath;

	private DataGridViewTextBoxColumn chProblem;

	private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

	private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

	private BindingSource dsImportedFiles;

	public ExportPathProblems ProblemsToCheck
	{
		get
		{
			return problemsToCheck;
		}
		set
		{
			problemsToCheck = value;
		}
	}

	public bool DisplayAllFiles
	{
		get
		{
			return dispalayAllFiles;
		}
		set
		{
			dispalayAllFiles = value;
		}
	}

	public BindingList<ImportedFileForExportPathCheck> FilesInList => importedFiles;

	public ExportPathProblemControl()
	{
		InitializeComponent();
		// Runs after InitializeComponent, so the child controls it is given already exist.
		ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		importedFiles = null;
	}

	protected override void OnSizeChanged(EventArgs e)
	{
		base.OnSizeChanged(e);
		// Keeps the grid at full width and fills the height below its top offset: a 660x220
		// control with the grid at top 20 gives a 660x200 grid.
		dgvProblematicFiles.Size = new Size(Width, Height - dgvProblematicFiles.Top);
	}

	public void LoadFiles(BindingList<ImportedFileForExportPathCheck> allFiles)
	{
		// The settings are read only here, so changing them later needs another LoadFiles call.
		importedFiles = ImportedFileForExportPathCheck.CheckFiles(allFiles, problemsToCheck, dispalayAllFiles);
		dsImportedFiles.DataSource = importedFiles;
	}

	public bool HasFileWithInvalidPath()
	{
		// When nothing is loaded yet, this is treated as having an invalid path.
		if (importedFiles == null)
		{
			return true;
		}
		foreach (ImportedFileForExportPathCheck importedFile in importedFiles)
		{
			// This is a bit test, so it matches even when a file carries other flags alongside
			// InvalidPath.
			if ((importedFile.Problem & ExportPathProblems.InvalidPath) == ExportPathProblems.InvalidPath)
			{
				return true;
			}
		}
		return false;
	}

	public bool HasFileWithProblem()
	{
		if (importedFiles == null)
		{
			return true;
		}
		foreach (ImportedFileForExportPathCheck importedFile in importedFiles)
		{
			// Any nonzero flag counts, not just InvalidPath.
			if (importedFile.Problem != 0)
			{
				return true;
			}
		}
		return false;
	}

	public ExportPathProblems GetProblems()
	{
		// When nothing is loaded the result is all four flags. Otherwise it starts at None and ORs
		// each file's flags, so a Clash file plus an Exists file give Clash | Exists.
		ExportPathProblems exportPathProblems = ((importedFiles == null) ? (ExportPathProblems.InvalidPath | ExportPathProblems.RelativePath | ExportPathProblems.Clash | ExportPathProblems.Exists) : ExportPathProblems.None);
		if (importedFiles == null)
		{
			return exportPathProblems;
		}
		foreach (ImportedFileForExportPathCheck importedFile in importedFiles)
		{
			exportPathProblems |= importedFile.Problem;
		}
		return exportPathProblems;
	}

	public bool WasUsed()
	{
		// Returns true once LoadFiles has stored a list, even an empty one.
		return importedFiles != null;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.dgvProblematicFiles = new System.Windows.Forms.DataGridView();
		this.chPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.chProblem = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.dsImportedFiles = new System.Windows.Forms.BindingSource(this.components);
		this.label1 = new System.Windows.Forms.Label();
		this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
		((System.ComponentModel.ISupportInitialize)(this.dgvProblematicFiles)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.dsImportedFiles)).BeginInit();
		base.SuspendLayout();
		this.dgvProblematicFiles.AutoGenerateColumns = false;
		this.dgvProblematicFiles.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
		this.dgvProblematicFiles.BackgroundColor = System.Drawing.SystemColors.Window;
		this.dgvProblematicFiles.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.dgvProblematicFiles.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
		this.dgvProblematicFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		this.dgvProblematicFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[2] { this.chPath, this.chProblem });
		this.dgvProblematicFiles.DataSource = this.dsImportedFiles;
		this.dgvProblematicFiles.Location = new System.Drawing.Point(0, 20);
		this.dgvProblematicFiles.MultiSelect = false;
		this.dgvProblematicFiles.Name = "dgvProblematicFiles";
		this.dgvProblematicFiles.ReadOnly = true;
		this.dgvProblematicFiles.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
		this.dgvProblematicFiles.RowHeadersVisible = false;
		this.dgvProblematicFiles.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.White;
		this.dgvProblematicFiles.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
		this.dgvProblematicFiles.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
		this.dgvProblematicFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
		this.dgvProblematicFiles.Size = new System.Drawing.Size(660, 200);
		this.dgvProblematicFiles.TabIndex = 0;
		this.chPath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
		this.chPath.DataPropertyName = "ExportPathForDisplay";
		this.chPath.FillWeight = 2f;
		this.chPath.HeaderText = "Export path";
		this.chPath.Name = "chPath";
		this.chPath.ReadOnly = true;
		this.chPath.Width = 408;
		this.chProblem.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.chProblem.DataPropertyName = "ProblemAsText";
		this.chProblem.FillWeight = 1f;
		this.chProblem.HeaderText = "Problem";
		this.chProblem.Name = "chProblem";
		this.chProblem.ReadOnly = true;
		this.label1.AutoSize = true;
		this.label1.Location = new System.Drawing.Point(4, 3);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(106, 13);
		this.label1.TabIndex = 1;
		this.label1.Text = "Export path problems";
		this.dataGridViewTextBoxColumn1.HeaderText = "Path";
		this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
		this.dataGridViewTextBoxColumn1.Width = 250;
		this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.dataGridViewTextBoxColumn2.HeaderText = "Problem";
		this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.Controls.Add(this.dgvProblematicFiles);
		base.Controls.Add(this.label1);
		base.Name = "ExportPathProblemControl";
		base.Size = new System.Drawing.Size(660, 220);
		((System.ComponentModel.ISupportInitialize)(this.dgvProblematicFiles)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.dsImportedFiles)).EndInit();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
