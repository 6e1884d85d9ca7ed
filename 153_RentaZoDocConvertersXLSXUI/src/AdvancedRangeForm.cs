/*
 * A dialog that edits a list of RangeRule objects in a grid with three bound columns: range text,
 * relative column and relative row. The grid's validation handlers tint cells light red, and they
 * cancel bad range edits after also trying the range with the first sheet's name in front;
 * CellValidated then stores that prefixed form. OnClosing blocks every close while a row has a
 * range but a non-integer relative value. Ranges can also be picked in Excel through a modal
 * AddRangeThroughExcelForm, whose confirm events add rows here while this form is hidden.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.DocConverters.XLSX.UI
{
    internal class AdvancedRangeForm : System.Windows.Forms.Form
    {
        public AdvancedRangeForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that every control it is handed already exists.
            ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// The grid is bound to the caller's own BindingList instance, so edits, additions and
        /// removals change that list directly; excelSupport and wsi may be null, which disables the
        /// Excel picker and the sheet-name prefixing respectively.
        /// </summary>
        public AdvancedRangeForm(System.ComponentModel.BindingList<RangeRule> rules, XLSXConfiguratorControl excelSupport, WorksheetInformation wsi) : this()
        {
            bsRegionList.DataSource = rules;
            this.excelSupport = excelSupport;
            this.wsi = wsi;
        }

        private void lnkRemoveRange_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            var rules = bsRegionList.DataSource as System.ComponentModel.BindingList<RangeRule>;
            // Walks the list from the end so that RemoveAt does not shift the indexes of rows
            // still to be checked; grid row indexes equal list indexes because the grid is bound
            // to the list, and the new-row placeholder's index is never reached.
            for (int i = rules.Count - 1; i >= 0; i--)
            {
                for (int j = dgvRangeRules.SelectedRows.Count - 1; j >= 0; j--)
                {
                    if (dgvRangeRules.SelectedRows[j].Index == i)
                    {
                        rules.RemoveAt(i);
                    }
                }
            }            
        }

        private void lnkRemoveAllRanges_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            (bsRegionList.DataSource as System.ComponentModel.BindingList<RangeRule>).Clear();
        }

        private void dgvRangeRules_CellValidated(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Column order follows InitializeComponent: 0 is the range, 1 the relative column, 2
            // the relative row.
            if (e.ColumnIndex == 0) // Azaz a tartományt validáltuk.
            {
                string range = (bsRegionList.DataSource as System.ComponentModel.BindingList<RangeRule>)[e.RowIndex].RangeString;
                if (!Range.IsPerfectMach(range))
                {
                    // If the range as typed is rejected, the first sheet's name is tried in front,
                    // e.g. "A1:B5" with first sheet "Data" is checked as "Data!A1:B5" and written
                    // back to the rule only if that form passes.
                    if (wsi != null)
                    {
                        range = wsi.FirstSheetName + "!" + range;
                        if (Range.IsPerfectMach(range))
                        {
                            (bsRegionList.DataSource as System.ComponentModel.BindingList<RangeRule>)[e.RowIndex].RangeString = range;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only range edits can be cancelled here; a non-integer relative value is tinted red but
        /// still committed, and ClosingIsAllowed catches it later.
        /// </summary>
        private void dgvRangeRules_CellValidating_1(object sender, System.Windows.Forms.DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                string oldRange = (bsRegionList.DataSource as System.ComponentModel.BindingList<RangeRule>)[e.RowIndex].RangeString;
                // An empty range is accepted only on a row that had none before, so an existing
                // rule cannot be blanked out.
                if ( (!Range.IsPerfectMach(e.FormattedValue as string) && ( (wsi == null) || ( (wsi != null) && (!Range.IsPerfectMach(wsi.FirstSheetName + "!" + (e.FormattedValue as string))))) && !string.IsNullOrEmpty(e.FormattedValue as string)) //A tartomány nem jó formátumú és nem jó sheet!range formátumú sem, nem üres, nem sheetnév!range formátumú, vagy
                    || (!string.IsNullOrEmpty(oldRange) && string.IsNullOrEmpty(e.FormattedValue as string))) //A tartományt üresre állítottuk, de nem a végterminációvégén állítottuk.
                {
                    dgvRangeRules.Rows[e.RowIndex].Cells[0].Style.BackColor = ControlPaint.Light(System.Drawing.Color.Red);
                    e.Cancel = true;
                }
                else
                {
                    dgvRangeRules.Rows[e.RowIndex].Cells[0].Style.BackColor = System.Drawing.SystemColors.Window;
                    if (!string.IsNullOrEmpty(e.FormattedValue as string))
                    {
                        // Unlocks the relative cells that RowsAdded locked on the empty
                        // placeholder row, now that it has a range.
                        dgvRangeRules.Rows[e.RowIndex].Cells[1].ReadOnly = dgvRangeRules.Rows[e.RowIndex].Cells[2].ReadOnly = false;
                        // Checks the relative cells' committed values, not the range being edited,
                        // so rows added with empty relative values turn red once their range is
                        // accepted.
                        for (int i = 1; i < dgvRangeRules.ColumnCount; i++)
                        {
                            int result = 0;
                            if (!int.TryParse(dgvRangeRules.Rows[e.RowIndex].Cells[i].Value as string, out result))
                            {
                                dgvRangeRules.Rows[e.RowIndex].Cells[i].Style.BackColor = ControlPaint.Light(System.Drawing.Color.Red);
                            }
                            else
                            {
                                dgvRangeRules.Rows[e.RowIndex].Cells[i].Style.BackColor = System.Drawing.SystemColors.Window;
                            }
                        }
                    }
                }
            }
            else
            {
                int result = 0;
                // A bad relative value counts only when the row already has a range; rows without
                // one are left in the normal colour.
                if (!int.TryParse(e.FormattedValue as string, out result) && !string.IsNullOrEmpty(dgvRangeRules.Rows[e.RowIndex].Cells[0].Value as string))
                {
                    dgvRangeRules.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = ControlPaint.Light(System.Drawing.Color.Red);
                }
                else
                {
                    dgvRangeRules.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = System.Drawing.SystemColors.Window;
                }
            }
        }

        private void dgvRangeRules_RowsAdded(object sender, System.Windows.Forms.DataGridViewRowsAddedEventArgs e)
        {
            // The trailing row with no range is the grid's new-row placeholder; locking its
            // relative cells means numbers can only be typed after a range.
            if (e.RowIndex == (dgvRangeRules.RowCount - 1) && string.IsNullOrEmpty(dgvRangeRules.Rows[e.RowIndex].Cells[0].Value as string))
            {
                dgvRangeRules.Rows[e.RowIndex].Cells[1].ReadOnly = dgvRangeRules.Rows[e.RowIndex].Cells[2].ReadOnly = true;
            }

            // Rows that arrive with a range, from the bound list or from Excel, are coloured
            // immediately so missing relative values are visible.
            if(!string.IsNullOrEmpty(dgvRangeRules.Rows[e.RowIndex].Cells[0].Value as string))
            {
                for(int i = 1;i < dgvRangeRules.ColumnCount;i++)
                {
                    int result = 0;
                    if (!int.TryParse(dgvRangeRules.Rows[e.RowIndex].Cells[i].Value as string, out result))
                    {
                        dgvRangeRules.Rows[e.RowIndex].Cells[i].Style.BackColor = ControlPaint.Light(System.Drawing.Color.Red);
                    }
                    else
                    {
                        dgvRangeRules.Rows[e.RowIndex].Cells[i].Style.BackColor = System.Drawing.SystemColors.Window;
                    }
                }
            }
        }

        private void btn_Close_Click(object sender, System.EventArgs e)
        {
            // The button's own DialogResult is Cancel; OK is set here only when all rows pass, and
            // OnClosing repeats the same check for every way of closing.
            if (ClosingIsAllowed())
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        /// <summary>
        /// Returns false at the first row that has a range while any other column fails
        /// int.TryParse; a value that is not a string becomes null through "as" and also fails.
        /// Example: a row "Sheet1!A1:B2", "2", "" fails because the empty relative row does not
        /// parse.
        /// </summary>
        private bool ClosingIsAllowed()
        {
            for (int i = 0; i < dgvRangeRules.RowCount;i++)
            {
                if(!string.IsNullOrEmpty(dgvRangeRules.Rows[i].Cells[0].Value as string)) //Sheet!range, vagy range!-re ekkor kötelező RelativeRow és RelativeCol megadása, vagyis nem lehet üres.
                {
                    for (int j = 1; j < dgvRangeRules.ColumnCount; j++)
                    {
                        int result = 0;
                        if (!int.TryParse(dgvRangeRules.Rows[i].Cells[j].Value as string, out result))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Covers the Close button, the Escape key through CancelButton and the title-bar close
        /// alike; a cancelled close just leaves the dialog open with the red cells as the only
        /// hint.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (ClosingIsAllowed())
            {
                base.OnClosing(e);
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Does nothing without excelSupport or when StartExcel fails.
        /// </summary>
        private void lnkSelectInExcel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (excelSupport == null)
            {
                return;
            }
            if(!excelSupport.StartExcel())
            {
                return;
            }
            // Closes any picker window that is still open before a new one is created.
            if(AddRangeThroughExcelForm.activeInstance != null)
            {
                AddRangeThroughExcelForm.activeInstance.Close();
            }
            excelSupport.ActWB.Application.Visible = true;
            using (AddRangeThroughExcelForm f = new AddRangeThroughExcelForm())
            {
                f.ConfirmSelectedRanges += new SimpleEventHandler(AddSelectedRangesFromExcel);
                f.ConfirmSheetSelected += new SimpleEventHandler(AddCurrentSheetFromExcel);
                // This form stays hidden while the picker is shown modally; its confirm events add
                // rows here, and Excel is closed before this form reappears.
                this.Visible = false;
                f.ShowDialog();
            }
            excelSupport.CloseExcel();
            this.Visible = true;
        }

        /// <summary>
        /// If reading the active sheet or casting the selection to a Range throws, the confirm is
        /// ignored and no row is added.
        /// </summary>
        private void AddSelectedRangesFromExcel()
        {
            Excel9.Interop.Worksheet activeSheet = null;
            Excel9.Interop.Range sel = null;
            try
            {
                activeSheet = (Excel9.Interop.Worksheet)excelSupport.ActWB.ActiveSheet;
                sel = (Excel9.Interop.Range)excelSupport.ActWB.Application.Selection;
            }
            catch
            {
                return;
            }
            AddSelection(sel, activeSheet.Name);
            excelSupport.ActWB.Application.Visible = true;
        }

        /// <summary>
        /// Colours the chosen cells, then adds one rule per area of the selection. Each area's
        /// absolute A1 address has its "$" signs removed and the sheet name put in front, e.g. area
        /// $A$1:$C$4 on sheet "Data" becomes "Data!A1:C4". The rule stores Range.ToString() of that
        /// text and empty relative values.
        /// </summary>
        private void AddSelection(Excel9.Interop.Range sel, string sheetname)
        {
            Excel9.Interop.XlReferenceStyle refstyle = Excel9.Interop.XlReferenceStyle.xlA1;

            object rowAbsolute = true;
            object columnAbsolute = true;

            int FormattedRange = Convert.ToInt32(37);
            if (FormattedRange > 0)
            {
                try
                {
                    sel.Interior.ColorIndex = FormattedRange;
                    sel.Interior.Pattern = Excel9.Interop.Constants.xlSolid;
                    sel.Interior.PatternColorIndex = Excel9.Interop.Constants.xlAutomatic;
                }
                catch
                {
                    // Setting the interior fails on a protected sheet; the warning is shown only
                    // once per excelSupport, which keeps the flag.
                    if (!excelSupport.WorksheetIsProtectedAgainstColoringWarningShown)
                    {
                        string message = RentaZoResourceManager.Instance.GetString("ExcelImport.CellColoringProtection");
                        MessageBox.Show(ParentForm, message,AppDefines.AppName,MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                        excelSupport.WorksheetIsProtectedAgainstColoringWarningShown = true;
                    }
                }
            }

            Excel9.Interop.Areas areas = sel.Areas;

            int count = sel.Areas.Count;
            RentaZo.DocConverters.XLSX.Range rg = null;
            // Excel's Areas collection is indexed from 1.
            for (int i = 1; i <= count; i++)
            {
                rg = new Range(sheetname + "!" + sel.Areas[i].get_Address(rowAbsolute, columnAbsolute, refstyle, Type.Missing, Type.Missing).Replace("$", ""));
                (bsRegionList.DataSource as System.ComponentModel.BindingList<RangeRule>).Add(new RangeRule() { RangeString = rg.ToString(), RelativeColumn = "", RelativeRow = ""});
            }

            // rg holds the last area added, so the top-left cell of that area is selected in Excel
            // afterwards.
            string cellName = rg.LeftColumn + rg.TopRow;

            Excel9.Interop.Range r = (Excel9.Interop.Range)excelSupport.ActWB.Application.get_Range(cellName, cellName);
            r.Select();
        }

        /// <summary>
        /// Same path as AddSelectedRangesFromExcel, but takes the sheet's UsedRange in place of the
        /// user's selection.
        /// </summary>
        private void AddCurrentSheetFromExcel()
        {
            Excel9.Interop.Worksheet activeSheet = null;
            Excel9.Interop.Range sel = null;
            try
            {
                activeSheet = (Excel9.Interop.Worksheet)excelSupport.ActWB.ActiveSheet;
                sel = activeSheet.UsedRange;
            }
            catch
            {
                return;
            }
            AddSelection(sel, activeSheet.Name);
            excelSupport.ActWB.Application.Visible = true;
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            showHelp();
        }

        /// <summary>
        /// Receives F1 even when the grid has focus, because KeyPreview is set to true.
        /// </summary>
        private void AdvancedRangeForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyData == System.Windows.Forms.Keys.F1)
            {
                showHelp();
            }
        }

        private void showHelp()
        {
            RentaZo.Common.Application.HelpHelperService.ShowHelp("XLSX-Edit-rules-for-ranges.html");
        }

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The columns are bound through DataPropertyName to RangeString, RelativeColumn and
        /// RelativeRow in that order, and AutoGenerateColumns is false, so the cell indexes 0 to 2
        /// used by the handlers depend on this order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btn_Close = new System.Windows.Forms.Button();
            this.dgvRangeRules = new System.Windows.Forms.DataGridView();
            this.bsRegionList = new System.Windows.Forms.BindingSource(this.components);
            this.lnkSelectInExcel = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkRemoveAllRanges = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkRemoveRange = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.colRangeString = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRelCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRelRow = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRangeRules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsRegionList)).BeginInit();
            this.SuspendLayout();
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnHelp.Location = new System.Drawing.Point(332, 212);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(96, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btn_Close
            // 
            this.btn_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Close.Location = new System.Drawing.Point(232, 212);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new System.Drawing.Size(96, 23);
            this.btn_Close.TabIndex = 4;
            this.btn_Close.Text = "&Close";
            this.btn_Close.Click += new System.EventHandler(this.btn_Close_Click);
            // 
            // dgvRangeRules
            // 
            this.dgvRangeRules.AllowUserToDeleteRows = false;
            this.dgvRangeRules.AllowUserToResizeRows = false;
            this.dgvRangeRules.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvRangeRules.AutoGenerateColumns = false;
            this.dgvRangeRules.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvRangeRules.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvRangeRules.ColumnHeadersHeight = 20;
            this.dgvRangeRules.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvRangeRules.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colRangeString,
            this.colRelCol,
            this.colRelRow});
            this.dgvRangeRules.DataSource = this.bsRegionList;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.NullValue = "\"\"";
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvRangeRules.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvRangeRules.GridColor = System.Drawing.Color.Lavender;
            this.dgvRangeRules.Location = new System.Drawing.Point(8, 8);
            this.dgvRangeRules.Name = "dgvRangeRules";
            this.dgvRangeRules.RowHeadersVisible = false;
            this.dgvRangeRules.RowTemplate.Height = 20;
            this.dgvRangeRules.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvRangeRules.Size = new System.Drawing.Size(420, 140);
            this.dgvRangeRules.TabIndex = 0;
            this.dgvRangeRules.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvRangeRules_CellValidated);
            this.dgvRangeRules.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvRangeRules_CellValidating_1);
            this.dgvRangeRules.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgvRangeRules_RowsAdded);
            // 
            // lnkSelectInExcel
            // 
            this.lnkSelectInExcel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkSelectInExcel.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkSelectInExcel.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkSelectInExcel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkSelectInExcel.Location = new System.Drawing.Point(8, 152);
            this.lnkSelectInExcel.Name = "lnkSelectInExcel";
            this.lnkSelectInExcel.Size = new System.Drawing.Size(420, 18);
            this.lnkSelectInExcel.TabIndex = 1;
            this.lnkSelectInExcel.TabStop = true;
            this.lnkSelectInExcel.Text = "• &Select ranges in Excel";
            this.lnkSelectInExcel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSelectInExcel_LinkClicked);
            // 
            // lnkRemoveAllRanges
            // 
            this.lnkRemoveAllRanges.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkRemoveAllRanges.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkRemoveAllRanges.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkRemoveAllRanges.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkRemoveAllRanges.Location = new System.Drawing.Point(8, 192);
            this.lnkRemoveAllRanges.Name = "lnkRemoveAllRanges";
            this.lnkRemoveAllRanges.Size = new System.Drawing.Size(420, 18);
            this.lnkRemoveAllRanges.TabIndex = 3;
            this.lnkRemoveAllRanges.TabStop = true;
            this.lnkRemoveAllRanges.Text = "• R&emove all";
            this.lnkRemoveAllRanges.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRemoveAllRanges_LinkClicked);
            // 
            // lnkRemoveRange
            // 
            this.lnkRemoveRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkRemoveRange.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkRemoveRange.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkRemoveRange.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkRemoveRange.Location = new System.Drawing.Point(8, 172);
            this.lnkRemoveRange.Name = "lnkRemoveRange";
            this.lnkRemoveRange.Size = new System.Drawing.Size(420, 18);
            this.lnkRemoveRange.TabIndex = 2;
            this.lnkRemoveRange.TabStop = true;
            this.lnkRemoveRange.Text = "• &Remove";
            this.lnkRemoveRange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRemoveRange_LinkClicked);
            // 
            // colRangeString
            // 
            this.colRangeString.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colRangeString.DataPropertyName = "RangeString";
            this.colRangeString.HeaderText = "Range";
            this.colRangeString.Name = "colRangeString";
            // 
            // colRelCol
            // 
            this.colRelCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colRelCol.DataPropertyName = "RelativeColumn";
            this.colRelCol.HeaderText = "Relative column";
            this.colRelCol.Name = "colRelCol";
            // 
            // colRelRow
            // 
            this.colRelRow.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colRelRow.DataPropertyName = "RelativeRow";
            this.colRelRow.HeaderText = "Relative row";
            this.colRelRow.Name = "colRelRow";
            // 
            // AdvancedRangeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Close;
            this.ClientSize = new System.Drawing.Size(436, 243);
            this.Controls.Add(this.lnkSelectInExcel);
            this.Controls.Add(this.lnkRemoveAllRanges);
            this.Controls.Add(this.lnkRemoveRange);
            this.Controls.Add(this.dgvRangeRules);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btn_Close);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(452, 282);
            this.Name = "AdvancedRangeForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit rules for ranges";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AdvancedRangeForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRangeRules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsRegionList)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Supplies the Excel workbook and the once-only coloring warning flag; null disables the
        /// Excel picker.
        /// </summary>
        XLSXConfiguratorControl excelSupport;
        /// <summary>
        /// Its FirstSheetName is the prefix tried for ranges typed without a sheet; null turns that
        /// fallback off.
        /// </summary>
        WorksheetInformation wsi;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btn_Close;
        private System.Windows.Forms.DataGridView dgvRangeRules;
        private LinkLabelEx lnkSelectInExcel;
        private LinkLabelEx lnkRemoveAllRanges;
        private LinkLabelEx lnkRemoveRange;
        private BindingSource bsRegionList;
        private DataGridViewTextBoxColumn colRangeString;
        private DataGridViewTextBoxColumn colRelCol;
        private DataGridViewTextBoxColumn colRelRow;
    }
}
