/*
 * Provides a dialog for building a filter expression from grid rows, where each row holds a
 * property keyword, an operator and a value. Changing a row's field cell rebuilds that row's
 * operator and value cells from the parser's property definitions. Any cell change or row removal
 * regenerates the read-only text box by joining the rows with " AND ". The text box starts with
 * the search box's current text, but the first grid edit replaces that text with the text built
 * from the grid. OK writes the text back to the search box control, and Cancel closes the dialog
 * without writing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Controls.WPF.Common.Legacy
{
    public class EditSearchExpressionForm : Form
    {
        private SearchBoxControl searchBoxControl;
        private SearchParser parser;

        private IContainer components;
        private DataGridView dgvFilterCriteria;
        private Label lblFilterCriteria;
        private Button btnOK;
        private Button btnCancel;
        private Button btnHelp;
        private TextBox tbFilterText;
        private Label lblFreeTextFilter;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewComboBoxColumn colFieldName;
        private DataGridViewComboBoxColumn colRelationship;
        private DataGridViewTextBoxColumn colValue;

        public EditSearchExpressionForm(SearchBoxControl searchBoxControl)
        {
            InitializeComponent();
            // Runs after InitializeComponent because the controls whose texts it sets must already
            // exist.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            tbFilterText.Text = searchBoxControl.GetText();
            this.searchBoxControl = searchBoxControl;
            parser = searchBoxControl.Parser;
            // The field column lists the sorted property keywords and shows each keyword's
            // DefaultTranslation.
            colFieldName.DataSource = parser.Keywords.GetAllPropertyKeywords().SortKeywords();
            colFieldName.DisplayMember = "DefaultTranslation";

            dgvFilterCriteria.CellValueChanged += dgvFilterCriteria_CellValueChanged;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The text box is read-only, so the text saved here comes either from the constructor
            // or from updateSearchExpression.
            searchBoxControl.SetText(tbFilterText.Text);
            this.Close();
        }

        private void dgvFilterCriteria_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only a change in the field column rebuilds the row's operator and value cells.
            // Changes in any column still regenerate the expression below.
            if (e.ColumnIndex == 0)
            {
                var rowIndex = e.RowIndex;
                var propertyDefiniton = dgvFilterCriteria[0, e.RowIndex].Value.ToString();
                var property = parser.ReferenceCollection.GetProperties(propertyDefiniton).FirstOrDefault();
                var relationship = property.ElementDefinitions.GetOperatorReferences(ReferenceContext.EditGrid).Select(k => k.Keyword).ToList();
                // A new combo cell is created for each row because the available operators depend
                // on the property chosen in that row. The first operator is preselected.
                var opCell = new DataGridViewComboBoxCell();
                opCell.DataSource = relationship;
                opCell.DisplayMember = "DefaultTranslation";
                opCell.Value = relationship.First().DefaultTranslation;
                dgvFilterCriteria[1, e.RowIndex] = opCell;

                // The property's EditGridCellType picks the value cell. Text and Date get a plain
                // text cell. Combo gets the property's expression keywords, with the first one
                // preselected. Any other value throws.
                switch (property.ElementDefinitions.EditGridCellType)
                {
                    case EditGridCellTypeEnum.Text:
                        var valueCelltext = new DataGridViewTextBoxCell();
                        dgvFilterCriteria[2, rowIndex] = valueCelltext;
                        break;
                    case EditGridCellTypeEnum.Combo:
                        var valueCellCombo = new DataGridViewComboBoxCell();
                        var values = property.ElementDefinitions.GetExpressionReferences(ReferenceContext.EditGrid).Select(s => s.Keyword).ToList();
                        valueCellCombo.DataSource = values;
                        valueCellCombo.DisplayMember = "DefaultTranslation";
                        valueCellCombo.Value = values.First().DefaultTranslation;
                        dgvFilterCriteria[2, rowIndex] = valueCellCombo;
                        break;
                    case EditGridCellTypeEnum.Date:
                        var valueCellDate = new DataGridViewTextBoxCell();
                        dgvFilterCriteria[2, rowIndex] = valueCellDate;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            updateSearchExpression();
        }

        /// <summary>
        /// Builds the whole expression again on every call. Rows with a blank field cell are
        /// skipped, including the grid's empty new row.
        /// </summary>
        private void updateSearchExpression()
        {
            var sb = new StringBuilder();
            foreach (DataGridViewRow row in dgvFilterCriteria.Rows)
            {
                var propertyDefiniton = row.Cells[0].Value as string;
                if (!string.IsNullOrWhiteSpace(propertyDefiniton))
                {
                    var property = parser.ReferenceCollection.GetProperties(propertyDefiniton).FirstOrDefault();
                    var relationship = property.ElementDefinitions.GetOperatorReferences(ReferenceContext.EditGrid);
                    // Finds the operator whose keyword translation equals the text in the
                    // relationship cell. If none matches, the raw value is used.
                    var op = relationship.FirstOrDefault(k => k.Keyword.DefaultTranslation.Equals(row.Cells[1].Value));
                    var value = row.Cells[2].Value as string;
                    if (op != null)
                    {
                        // With an operator format of "'{0}'", for example, a value of abc becomes
                        // 'abc'.
                        value = string.Format(op.Operator.FormatEditGridValue, row.Cells[2].Value);
                    }
                    // The separator is added only once the builder holds a clause, so the first
                    // clause has no leading AND. Two rows give "A = x AND B = y".
                    if (!string.IsNullOrEmpty(sb.ToString())) sb.Append(" AND ");
                    sb.Append(string.Format("{0} {1} {2}", row.Cells[0].Value, row.Cells[1].Value, value));
                }
            }

            tbFilterText.Text = sb.ToString();
        }

        private void dgvFilterCriteria_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Deleted rows must disappear from the generated text, so the expression is rebuilt
            // here too.
            updateSearchExpression();
        }

        private void dgvFilterCriteria_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Negative indexes come from header clicks, and those are ignored.
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;
            if (dgvFilterCriteria[e.ColumnIndex, e.RowIndex] is DataGridViewComboBoxCell)
            {
                var cell = dgvFilterCriteria[e.ColumnIndex, e.RowIndex] as DataGridViewComboBoxCell;
                cell.Selected = true;
                // Enters edit mode and opens the dropdown on the first click. After BeginEdit,
                // EditingControl is the combo box editor for this cell.
                dgvFilterCriteria.BeginEdit(true);
                var comboBox = (ComboBox)dgvFilterCriteria.EditingControl;
                comboBox.DroppedDown = true;
            }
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
            this.dgvFilterCriteria = new DataGridView();
            this.lblFilterCriteria = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.btnHelp = new Button();
            this.tbFilterText = new TextBox();
            this.lblFreeTextFilter = new Label();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.colFieldName = new DataGridViewComboBoxColumn();
            this.colRelationship = new DataGridViewComboBoxColumn();
            this.colValue = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)this.dgvFilterCriteria).BeginInit();
            this.SuspendLayout();
            // 
            // dgvFilterCriteria
            // 
            this.dgvFilterCriteria.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dgvFilterCriteria.BackgroundColor = Color.White;
            this.dgvFilterCriteria.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFilterCriteria.Columns.AddRange(new DataGridViewColumn[] {
            this.colFieldName,
            this.colRelationship,
            this.colValue});
            this.dgvFilterCriteria.Location = new Point(4, 36);
            this.dgvFilterCriteria.Name = "dgvFilterCriteria";
            this.dgvFilterCriteria.Size = new Size(552, 296);
            this.dgvFilterCriteria.TabIndex = 4;
            this.dgvFilterCriteria.CellClick += new DataGridViewCellEventHandler(this.dgvFilterCriteria_CellClick);
            this.dgvFilterCriteria.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.dgvFilterCriteria_RowsRemoved);
            // 
            // lblFilterCriteria
            // 
            this.lblFilterCriteria.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblFilterCriteria.BackColor = Color.FromArgb(185, 216, 234);
            this.lblFilterCriteria.BorderStyle = BorderStyle.FixedSingle;
            this.lblFilterCriteria.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblFilterCriteria.Location = new Point(4, 4);
            this.lblFilterCriteria.Name = "lblFilterCriteria";
            this.lblFilterCriteria.Padding = new Padding(3);
            this.lblFilterCriteria.Size = new Size(552, 28);
            this.lblFilterCriteria.TabIndex = 5;
            this.lblFilterCriteria.Text = "Filter criteria";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(317, 432);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.Location = new Point(397, 432);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnHelp.Location = new Point(477, 432);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(75, 23);
            this.btnHelp.TabIndex = 8;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // tbFilterText
            // 
            this.tbFilterText.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbFilterText.Location = new Point(12, 360);
            this.tbFilterText.Multiline = true;
            this.tbFilterText.Name = "tbFilterText";
            this.tbFilterText.ReadOnly = true;
            this.tbFilterText.Size = new Size(548, 64);
            this.tbFilterText.TabIndex = 9;
            // 
            // lblFreeTextFilter
            // 
            this.lblFreeTextFilter.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblFreeTextFilter.Location = new Point(12, 340);
            this.lblFreeTextFilter.Name = "lblFreeTextFilter";
            this.lblFreeTextFilter.Size = new Size(188, 16);
            this.lblFreeTextFilter.TabIndex = 10;
            this.lblFreeTextFilter.Text = "Free text filter";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "Field name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.HeaderText = "Value";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // colFieldName
            // 
            this.colFieldName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colFieldName.HeaderText = "Field name";
            this.colFieldName.Name = "colFieldName";
            this.colFieldName.Resizable = DataGridViewTriState.True;
            this.colFieldName.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // colRelationship
            // 
            this.colRelationship.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colRelationship.HeaderText = "Relationship";
            this.colRelationship.Name = "colRelationship";
            this.colRelationship.Resizable = DataGridViewTriState.True;
            this.colRelationship.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.HeaderText = "Value";
            this.colValue.Name = "colValue";
            // 
            // EditSearchExpressionForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(562, 462);
            this.Controls.Add(this.lblFreeTextFilter);
            this.Controls.Add(this.tbFilterText);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblFilterCriteria);
            this.Controls.Add(this.dgvFilterCriteria);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(578, 500);
            this.Name = "EditSearchExpressionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Edit filter";
            ((ISupportInitialize)this.dgvFilterCriteria).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
