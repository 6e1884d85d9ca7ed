/*
 * A dialog that builds a free-text search expression from a grid in which each row holds a field,
 * an operator and a value. The constructor shows the controller's current text and fills the field
 * column from the helper's keywords. Picking a field rebuilds that row's operator and value cells.
 * Every cell change or row removal regenerates the whole expression through
 * updateSearchExpression, which also checks each value and disables OK while any row is
 * incomplete. OK writes the text back to the controller, and right-click offers deletion of a row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using System.Globalization;
using RentaZo.Languages;
using RentaZo.Controls;

namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{

    public class EditSearchExpressionForm : Form
    {
        SearchGuiHelper searchGuiHelper;
        ISearchBoxController searchBoxController;
        private int criteriaCount;
        /// <summary>
        /// Set by the right-button MouseDown and read by contextMenu_ItemClicked, so the Delete
        /// item removes the row that was under the cursor when the menu opened.
        /// </summary>
        private int rightClickedRowIndex;

        public EditSearchExpressionForm(SearchGuiHelper searchGuiHelper, ISearchBoxController searchBoxController)
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the controls it sets texts on already exist.
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // The grid starts empty while the text box shows the existing expression; the first
            // grid edit replaces this text, because updateSearchExpression builds the text from
            // grid rows only.
            tbFilterText.Text = searchBoxController.GetText();

            this.searchGuiHelper = searchGuiHelper;
            this.searchBoxController = searchBoxController;

            // Cells in this column show DefaultTranslation; the chosen text is later passed back
            // to GetPropertyKeywords as the filter to find the row's keyword.
            colFieldName.DataSource = searchGuiHelper.GetPropertyKeywords(KeywordContext.EditGrid, null).Alphabetize().ToList();
            colFieldName.DisplayMember = "DefaultTranslation";

            // Attached in code rather than in the designer so the handler can detach and reattach
            // itself around its own cell writes.
            dgvFilterCriteria.CellValueChanged += new DataGridViewCellEventHandler(dgvFilterCriteria_CellValueChanged);
            dgvFilterCriteria.MouseDown += new MouseEventHandler(dgvFilterCriteria_MouseDown);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Dashboard-Filtering.html");
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so F1 reaches the form even while a grid cell
        /// or button has focus.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
                this.btnHelp_Click(null, null);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The text is written back with one trailing space appended.
            searchBoxController.SetText(tbFilterText.Text + " ");
            this.Close();
        }

        private void dgvFilterCriteria_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // This handler assigns new cells and values in the same row, which would raise
            // CellValueChanged again; detaching here and reattaching at the end prevents that
            // re-entry.
            dgvFilterCriteria.CellValueChanged -= new DataGridViewCellEventHandler(dgvFilterCriteria_CellValueChanged);

            int index = e.RowIndex;

            //Fill other columns
            if (e.ColumnIndex == 0)
            {
                if (criteriaCount < dgvFilterCriteria.RowCount - 1)
                    criteriaCount = dgvFilterCriteria.RowCount - 1;

                string fieldName = dgvFilterCriteria[0, e.RowIndex].Value.ToString();
                PropertyKeyword propertyKeyword = searchGuiHelper.GetPropertyKeywords(KeywordContext.EditGrid, fieldName).FirstOrDefault();
                List<OperatorKeyword> opKeywords = searchGuiHelper.GetOperatorKeywordOfProperty(KeywordContext.EditGrid, propertyKeyword).ToList();

                // There are three cases. No operators gives a grey, read-only, empty cell. One
                // operator gives a read-only cell showing it. Several give a combo. Each case also
                // resets the value column to an empty text cell.
                if (opKeywords.Count == 0)
                {
                    DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
                    this.dgvFilterCriteria[1, index] = cell;
                    cell.ReadOnly = true;
                    cell.Style.BackColor = SystemColors.Control;
                    cell.Value = "";

                    dgvFilterCriteria[2, index] = new DataGridViewTextBoxCell();
                    dgvFilterCriteria[2, index].Value = "";
                }
                else if (opKeywords.Count == 1)
                {
                    DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
                    this.dgvFilterCriteria[1, index] = cell;
                    cell.ReadOnly = true;
                    cell.Value = opKeywords[0].DefaultTranslation;

                    dgvFilterCriteria[2, index] = new DataGridViewTextBoxCell();
                    dgvFilterCriteria[2, index].Value = "";
                }
                else
                {
                    DataGridViewComboBoxCell comboBoxCell = new DataGridViewComboBoxCell();
                    comboBoxCell.DataSource = opKeywords.Alphabetize().ToList();
                    comboBoxCell.DisplayMember = "DefaultTranslation";
                    // The preselected operator is the first one in the helper's order, not the
                    // first one of the alphabetized list shown in the combo.
                    comboBoxCell.Value = opKeywords.First().DefaultTranslation;
                    this.dgvFilterCriteria[1, e.RowIndex] = comboBoxCell;
                    comboBoxCell.ReadOnly = false;

                    dgvFilterCriteria[2, index] = new DataGridViewTextBoxCell();
                    dgvFilterCriteria[2, index].Value = "";
                }

                // Replaces the empty value cell for two kinds of field: one with a language combo
                // defaulting to code "eng", or one with a combo of suggestions whose stored value
                // is TransformedText and whose first entry is preselected. Other fields keep the
                // empty text cell.
                if (propertyKeyword.ShowLanguagesInEditGrid)
                {
                    DataGridViewComboBoxCell comboBoxCell = new DataGridViewComboBoxCell();
                    comboBoxCell.DataSource = Language.Languages;
                    comboBoxCell.ValueMember = "LangCode";
                    comboBoxCell.DisplayMember = "DisplayName";
                    comboBoxCell.Value = "eng";
                    dgvFilterCriteria[2, e.RowIndex] = comboBoxCell;
                }
                else if (propertyKeyword.EditGridCellType == EditGridCellTypes.Combo)
                {
                    List<Suggestion> suggestions = searchGuiHelper.GetPossibleDataValuesOfProperty(KeywordContext.EditGrid, propertyKeyword).ToList();
                    DataGridViewComboBoxCell comboBoxCell = new DataGridViewComboBoxCell();
                    comboBoxCell.DataSource = suggestions;
                    comboBoxCell.DisplayMember = "Text";
                    comboBoxCell.ValueMember = "TransformedText";
                    comboBoxCell.Value = suggestions.First().TransformedText;
                    dgvFilterCriteria[2, e.RowIndex] = comboBoxCell;
                }
            }

            // Value errors are flagged only when the value column was edited, or when the operator
            // changed and a value is already present. Choosing a field, which just emptied the
            // value, never colours it red.
            bool validate = e.ColumnIndex == 2 || (e.ColumnIndex == 1 && !String.IsNullOrEmpty(dgvFilterCriteria[2, e.RowIndex].Value as string));
            updateSearchExpression(validate, index);

            dgvFilterCriteria.CellValueChanged += new DataGridViewCellEventHandler(dgvFilterCriteria_CellValueChanged);
        }

        /// <summary>
        /// Rebuilds the whole expression from every row in order and joins the rows with the
        /// localized "And" word. For example, rows (Price, &gt;, 10) and (Status, is, open) give
        /// "Price: &gt; 10 {and} Status: is open". Any row whose value fails its type check
        /// disables OK.
        /// </summary>
        private void updateSearchExpression(bool validate, int changedRow)
        {
            bool correctExpression = true;
            StringBuilder sb = new StringBuilder();
            int i = 0;

            // i counts every row, skipped ones included, so it equals the grid row index that
            // changedRow refers to; rows with an empty field column contribute nothing.
            foreach (DataGridViewRow row in dgvFilterCriteria.Rows)
            {
                string prop = row.Cells[0].Value as string;
                if (!String.IsNullOrWhiteSpace(prop))
                {
                    string fieldName = row.Cells[0].Value.ToString();
                    string opval = row.Cells[1].Value.ToString();
                    PropertyKeyword propertyKeyword = searchGuiHelper.GetPropertyKeywords(KeywordContext.EditGrid, fieldName).FirstOrDefault();
                    OperatorKeyword op = searchGuiHelper.GetOperatorKeywordOfProperty(KeywordContext.EditGrid, propertyKeyword).FirstOrDefault(k => k.DefaultTranslation == opval);

                    // Stays 2 when no operator matches the cell text, so a Date row then expects
                    // exactly one date.
                    int argCount = 2;
                    string val = row.Cells[2].Value as string;
                    bool validateThis = (validate) && (changedRow == i);

                    if (op != null)
                    {
                        // A function operator wraps the value in parentheses, so "a b" becomes "(a
                        // b)" both in the check below and in the output text.
                        if (op.IsFunction)
                            val = String.Format("({0})", val);
                        argCount = op.ArgumentCount;
                    }

                    if (propertyKeyword != null)
                    {
                        bool valueFilled = true;
                        switch (propertyKeyword.EditGridCellType)
                        {
                            case EditGridCellTypes.Date:
                                {
                                    if (val != null)
                                    {
                                        // The value is split on whitespace and needs exactly
                                        // argCount-1 parts, each parsable as a date. For example,
                                        // argCount 3 needs two dates separated by a space. A null
                                        // value counts as not filled.
                                        string[] dates = val.Split();
                                        if (dates.Length != argCount - 1)
                                            valueFilled = false;
                                        else
                                        {
                                            DateTime d;
                                            for (int j = 0; j < argCount - 1; ++j)
                                                valueFilled = valueFilled && DateTime.TryParse(dates[j], out d);
                                        }
                                    }
                                    else
                                        valueFilled = false;
                                    break;
                                }

                            case EditGridCellTypes.Text:
                                {
                                    valueFilled = !String.IsNullOrEmpty(val);
                                    break;
                                }

                            // A null or non-numeric value fails. Cell types not listed in this
                            // switch, such as Combo, leave valueFilled true.
                            case EditGridCellTypes.Number:
                                {
                                    double d;
                                    valueFilled = double.TryParse(val, out d);
                                    break;
                                }
                        }

                        // An invalid row always blocks OK, but it turns red only when it is the
                        // row just edited with validation on. A valid value cell is reset to
                        // white.
                        if (!valueFilled)
                        {
                            correctExpression = false;
                            if (validateThis)
                                row.Cells[2].Style.BackColor = Color.IndianRed;
                        }
                        else
                        {
                            row.Cells[2].Style.BackColor = Color.White;
                        }
                    }

                    // The separator is added only before the second and later contributing rows,
                    // so no "And" leads or trails the text.
                    if (!String.IsNullOrEmpty(sb.ToString()))
                    {
                        CultureInfo ci = new CultureInfo(UserApplicationData.Instance.CurrentUILanguage);
                        string op_and_str = RentaZoResourceManager.Instance.GetTrickyString("FreeTextSearch.And", ci);
                        sb.Append(" " + op_and_str + " ");
                    }
                    // Field and operator are written as their raw cell values, and the value as
                    // the possibly parenthesized val.
                    sb.Append(String.Format("{0}: {1} {2}", row.Cells[0].Value, row.Cells[1].Value, val));
                }
                ++i;
            }
            // The text box is updated even while OK is disabled, so the user sees the incomplete
            // expression.
            btnOK.Enabled = correctExpression;
            tbFilterText.Text = sb.ToString();
        }

        private void dgvFilterCriteria_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Passing -1 matches no row index, so the rebuild updates the text and the OK state
            // without colouring any cell red.
            updateSearchExpression(false, -1);
        }

        private void dgvFilterCriteria_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks report index -1 and are ignored.
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;
            if (dgvFilterCriteria[e.ColumnIndex, e.RowIndex] is DataGridViewComboBoxCell)
            {
                DataGridViewComboBoxCell comboCell = dgvFilterCriteria[e.ColumnIndex, e.RowIndex] as DataGridViewComboBoxCell;
                comboCell.Selected = true;
                // Entering edit mode and then dropping the list down makes a single click open the
                // combo's choices.
                dgvFilterCriteria.BeginEdit(true);
                if (dgvFilterCriteria.EditingControl is ComboBox)
                {
                    ComboBox combobox = (ComboBox)dgvFilterCriteria.EditingControl;
                    combobox.DroppedDown = true;
                }
            }
        }

        private void dgvFilterCriteria_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Committing as soon as the cell is dirty raises CellValueChanged right after a combo
            // pick, rather than only when the cell loses focus.
            dgvFilterCriteria.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgvFilterCriteria_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                rightClickedRowIndex = dgvFilterCriteria.HitTest(e.X, e.Y).RowIndex;

                // The last row is excluded; with the grid's default settings it is the empty
                // new-row placeholder, which cannot be deleted.
                if (rightClickedRowIndex >= 0 && rightClickedRowIndex < dgvFilterCriteria.Rows.Count - 1)
                {
                    // While a text cell is being edited, the right click is left to that editor
                    // and no menu appears.
                    if (dgvFilterCriteria.CurrentCell != null && 
                        dgvFilterCriteria.CurrentCell.GetType() == typeof(System.Windows.Forms.DataGridViewTextBoxCell) && 
                        dgvFilterCriteria.IsCurrentCellInEditMode)
                    {
                        return;
                    }
                    // A new menu is built on each right click. It is disposed through BeginInvoke
                    // so that disposal runs after the Closed event, and any item click, have
                    // finished using it.
                    ContextMenuStrip contextMenu = new ContextMenuStrip();
                    contextMenu.Items.Add(RentaZoResourceManager.Instance.GetString("EditSearchExpressionForm.DataGridContextMenu.Delete")).Name = "Delete";
                    contextMenu.Show(dgvFilterCriteria, new System.Drawing.Point(e.X, e.Y));
                    contextMenu.ItemClicked += new ToolStripItemClickedEventHandler(contextMenu_ItemClicked);
                    contextMenu.Closed += (s, args) => this.BeginInvoke(new Action(contextMenu.Dispose));
                }
            }
        }

        void contextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Removing the row raises RowsRemoved, which rebuilds the expression text.
            if (e.ClickedItem.Name == "Delete")
                this.dgvFilterCriteria.Rows.RemoveAt(rightClickedRowIndex);
        }

        /// <summary>
        /// Disposes the designer container, if one exists, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgvFilterCriteria = new System.Windows.Forms.DataGridView();
            this.lblFilterCriteria = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tbFilterText = new System.Windows.Forms.TextBox();
            this.lblFreeTextFilter = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFieldName = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colRelationship = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFilterCriteria)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvFilterCriteria
            // 
            this.dgvFilterCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvFilterCriteria.BackgroundColor = System.Drawing.Color.White;
            this.dgvFilterCriteria.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFilterCriteria.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFieldName,
            this.colRelationship,
            this.colValue});
            this.dgvFilterCriteria.Location = new System.Drawing.Point(4, 36);
            this.dgvFilterCriteria.Name = "dgvFilterCriteria";
            this.dgvFilterCriteria.Size = new System.Drawing.Size(554, 296);
            this.dgvFilterCriteria.TabIndex = 1;
            this.dgvFilterCriteria.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFilterCriteria_CellClick);
            this.dgvFilterCriteria.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvFilterCriteria_CurrentCellDirtyStateChanged);
            this.dgvFilterCriteria.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dgvFilterCriteria_RowsRemoved);
            // 
            // lblFilterCriteria
            // 
            this.lblFilterCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFilterCriteria.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(216)))), ((int)(((byte)(234)))));
            this.lblFilterCriteria.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFilterCriteria.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lblFilterCriteria.Location = new System.Drawing.Point(4, 4);
            this.lblFilterCriteria.Name = "lblFilterCriteria";
            this.lblFilterCriteria.Padding = new System.Windows.Forms.Padding(3);
            this.lblFilterCriteria.Size = new System.Drawing.Size(554, 28);
            this.lblFilterCriteria.TabIndex = 0;
            this.lblFilterCriteria.Text = "Filter criteria";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(317, 432);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(397, 432);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(477, 432);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // tbFilterText
            // 
            this.tbFilterText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFilterText.Location = new System.Drawing.Point(12, 360);
            this.tbFilterText.Multiline = true;
            this.tbFilterText.Name = "tbFilterText";
            this.tbFilterText.ReadOnly = true;
            this.tbFilterText.Size = new System.Drawing.Size(540, 64);
            this.tbFilterText.TabIndex = 3;
            // 
            // lblFreeTextFilter
            // 
            this.lblFreeTextFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFreeTextFilter.Location = new System.Drawing.Point(12, 340);
            this.lblFreeTextFilter.Name = "lblFreeTextFilter";
            this.lblFreeTextFilter.Size = new System.Drawing.Size(188, 16);
            this.lblFreeTextFilter.TabIndex = 2;
            this.lblFreeTextFilter.Text = "Free text filter";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "Field name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.HeaderText = "Value";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // colFieldName
            // 
            this.colFieldName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFieldName.HeaderText = "Field name";
            this.colFieldName.Name = "colFieldName";
            this.colFieldName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colFieldName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colRelationship
            // 
            this.colRelationship.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colRelationship.HeaderText = "Relationship";
            this.colRelationship.Name = "colRelationship";
            this.colRelationship.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colRelationship.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.HeaderText = "Value";
            this.colValue.Name = "colValue";
            // 
            // EditSearchExpressionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(562, 462);
            this.Controls.Add(this.lblFreeTextFilter);
            this.Controls.Add(this.tbFilterText);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblFilterCriteria);
            this.Controls.Add(this.dgvFilterCriteria);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(578, 500);
            this.Name = "EditSearchExpressionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Edit filter";
            ((System.ComponentModel.ISupportInitialize)(this.dgvFilterCriteria)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The code addresses the grid's columns by index: 0 is the field, 1 is the operator and 2
        /// is the value.
        /// </summary>
        private System.Windows.Forms.DataGridView dgvFilterCriteria;
        private System.Windows.Forms.Label lblFilterCriteria;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.TextBox tbFilterText;
        private System.Windows.Forms.Label lblFreeTextFilter;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewComboBoxColumn colFieldName;
        private System.Windows.Forms.DataGridViewComboBoxColumn colRelationship;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
    }
}
