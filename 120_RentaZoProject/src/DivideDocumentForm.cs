/*
 * Shows a dialog that divides a document's rows, given as a RowStatistics array, into consecutive
 * ranges and lets the user adjust them. DivideDocumentHelper calculates the ranges by segments,
 * words or characters, depending on the selected radio button. The shared ranges list is bound to
 * the grid through a BindingSource. Split, shrink/grow and merge change that list and reset the
 * bindings. Each change then calls updateControls, which rebuilds the bar chart and colours the
 * grid to match. When the dialog closes, the Ranges property turns each grid row back into the
 * GUIDs of its first and last document row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Grids;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using DataGridViewEx = RentaZo.Controls.Grids.DataGridViewEx;

namespace RentaZo.Project
{
  public class DivideDocumentForm : Form
  {
    /// <summary>
    /// Set while the grid is rebound or refreshed, so the SelectionChanged events those actions
    /// raise do not re-enter updateControls.
    /// </summary>
    private bool blockEvents;

    private string documentName;
    /// <summary>
    /// Per-row statistics of the document. A range's StartingSegment and EndingSegment are 1-based
    /// positions in this array.
    /// </summary>
    private RowStatistics[] rowByRow;

    /// <summary>
    /// The list the binding source shows. Split, shrink/grow and merge change this same instance
    /// with Clear and AddRange. reInitRanges instead assigns a new list and rebinds it.
    /// </summary>
    private List<DividedDocumentDetailedRangeInfo> ranges = new List<DividedDocumentDetailedRangeInfo>();
    private IContainer components;
    private Button btnCancel;
    private Button btnHelp;
    private Label lblDocumentName;
    private DataGridViewEx dgvDocumentRanges;
    private Label lblDocumentRanges;
    private Button btnDivide;
    private BindingSource dividedDocumentRangeInfoGuiBindingSource;
    private GroupBox groupBox1;
    private RadioButton rbCharacters;
    private RadioButton rbWords;
    private Label label1;
    private RadioButton rbSegments;
    private GroupBox groupBox2;
    private Button btnAutoSplit;
    private TextBox txtParts;
    private GroupBox groupBox3;
    private Label label2;
    private BarChartControl chartRanges;
    private LinkLabelEx lnkSplit;
    private LinkLabelEx lnkMerge;
    private TableLayoutPanel pnlLayout;
    private LinkLabelEx lnkShrinkGrow;
    private DataGridViewTextBoxColumn rangeIndexDataGridViewTextBoxColumn;
    private DataGridViewTextBoxColumn SegmentRangeText;
    private DataGridViewTextBoxColumn Segments;
    private DataGridViewTextBoxColumn CharCount;
    private DataGridViewTextBoxColumn WordCount;
    private DataGridViewTextBoxColumn ContentPercent;

    /// <summary>
    /// Number of parts that reInitRanges asks for. txtParts_TextChanged sets it, and resets it to 1
    /// when the text is rejected.
    /// </summary>
    private int partsCount = 1;

    public DivideDocumentForm(string documentName, RowStatistics[] rowByRow)
    {
      InitializeComponent();
      ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
      this.documentName = documentName;
      this.rowByRow = rowByRow;
      // Runs with partsCount as it stands, because the parts box is read only after this call.
      reInitRanges();

      // Unlike txtParts_TextChanged, this read applies no range checks. A failed parse leaves 0.
      int.TryParse(this.txtParts.Text, out this.partsCount);
    }

    public List<DocumentRangeInfo> Ranges
    {
      get
      {
        List<DocumentRangeInfo> listOfRanges = new List<DocumentRangeInfo>();
        foreach (DataGridViewRow gridRow in this.dgvDocumentRanges.Rows)
        {
          DividedDocumentDetailedRangeInfo rangeInfo = gridRow.DataBoundItem as DividedDocumentDetailedRangeInfo;
          // Converts the 1-based positions to array indexes. For example, a range covering
          // segments 1 to 10 yields the GUIDs of rowByRow[0] and rowByRow[9].
          listOfRanges.Add(new DocumentRangeInfo { FirstRowGuid = this.rowByRow[rangeInfo.StartingSegment - 1].RowGuid, LastRowGuid = this.rowByRow[rangeInfo.EndingSegment - 1].RowGuid });
        }

        return listOfRanges;
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Uses the laid-out size as the floor, so the dialog can grow but not shrink below it.
      MinimumSize = this.Size;
    }


    private void reInitRanges()
    {
      blockEvents = true;

      lblDocumentName.Text = documentName;

      // Only one button in the group can be checked. If none is, ranges keeps its previous
      // content.
      if (rbSegments.Checked)
      {
        ranges = DivideDocumentHelper.DivideDocument(rowByRow, this.partsCount, CalculationBase.Segments);
      }
      if (rbWords.Checked)
      {
        ranges = DivideDocumentHelper.DivideDocument(rowByRow, this.partsCount, CalculationBase.Words);
      }
      if (rbCharacters.Checked)
      {
        ranges = DivideDocumentHelper.DivideDocument(rowByRow, this.partsCount, CalculationBase.Characters);
      }

      // Suspends binding around the data source swap so the grid does not bind mid-change.
      this.dividedDocumentRangeInfoGuiBindingSource.SuspendBinding();
      this.dividedDocumentRangeInfoGuiBindingSource.DataSource = ranges;
      this.dividedDocumentRangeInfoGuiBindingSource.ResumeBinding();
      updateControls();

      blockEvents = false;
    }

    private void updateControls()
    {
      blockEvents = true;

      // Create color palette for chart
      chartRanges.PartValues.Clear();
      chartRanges.SelectedParts.Clear();
      // Adds one chart part per range, in list order, so chart part i matches grid row i. The
      // selection and colouring steps below depend on that match.
      foreach (DividedDocumentDetailedRangeInfo rangeInfo in this.ranges)
      {
        chartRanges.PartValues.Add(rangeInfo.ContentPercent);
      }

      if (dgvDocumentRanges.SelectedRows.Count > 0)
      {
        chartRanges.SelectedParts.Clear();
        for (int i = 0; i < this.dgvDocumentRanges.SelectedRows.Count; i++)
        {
          chartRanges.SelectedParts.Add(this.dgvDocumentRanges.SelectedRows[i].Index);
        }
      }

      // Paint grid's left cells to have same color than in chart
      for (int row = 0; row < dgvDocumentRanges.Rows.Count; row++)
      {
        if (dgvDocumentRanges.Rows[row].Cells.Count > 0)
        {
          // Colours the first column, the part number, with that part's chart colour.
          dgvDocumentRanges.Rows[row].Cells[0].Style.BackColor = this.chartRanges.GetColorForPart(row);
        }
      }

      chartRanges.Refresh();
      dgvDocumentRanges.Refresh();

      blockEvents = false;
    }

    private void dgvDocumentRanges_SelectionChanged(object sender, EventArgs e)
    {
      if (blockEvents) return;
      updateControls();
    }

    private void DividedDocumentForm_Load(object sender, EventArgs e)
    {
      updateControls();
    }

    private void lnkSplit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Splitting needs exactly one selected range.
      if (dgvDocumentRanges.SelectedRows.Count != 1)
      {
        MessageBox.Show(
          this,
          RentaZoResourceManager.Instance.GetString("DivideDocumentsForm.OnlyOneRangeCanBeSplitted"),
          "Information",
          MessageBoxButtons.OK,
          MessageBoxIcon.Information);
        return;
      }

      using (DivideDocumentsSplitForm splitForm = new DivideDocumentsSplitForm(this.ranges, dgvDocumentRanges.SelectedRows[0].Index))
      {
        if (splitForm.ShowDialog() != DialogResult.OK)
          return;

        List<DividedDocumentDetailedRangeInfo> newRanges = new List<DividedDocumentDetailedRangeInfo>();
        foreach (DividedDocumentDetailedRangeInfo tmpRange in ranges)
        {
          // Compares by reference to find the selected range object. That object is replaced by
          // the pieces SplitRange returns, and every other range is copied as it is.
          if (tmpRange == ranges[dgvDocumentRanges.SelectedRows[0].Index])
          {
            if (rbWords.Checked)
              newRanges.AddRange(DivideDocumentHelper.SplitRange(this.rowByRow, tmpRange, splitForm.NumberOfParts, CalculationBase.Words));
            if (rbCharacters.Checked)
              newRanges.AddRange(DivideDocumentHelper.SplitRange(this.rowByRow, tmpRange, splitForm.NumberOfParts, CalculationBase.Characters));
            if (rbSegments.Checked)
              newRanges.AddRange(DivideDocumentHelper.SplitRange(this.rowByRow, tmpRange, splitForm.NumberOfParts, CalculationBase.Segments));
          }
          else
          {
            newRanges.Add(tmpRange);
          }
        }

        // Renumbers the parts 1, 2, 3 and so on. Merge's consecutiveness check and its row
        // reselection rely on RangeIndex matching the row position plus one.
        for (int i = 0; i < newRanges.Count; i++)
        {
          newRanges[i].RangeIndex = i + 1;
        }

        // Refills the same list instance the binding source holds, so ResetBindings(false) only
        // needs to refresh the values.
        ranges.Clear();
        ranges.AddRange(newRanges);

        dividedDocumentRangeInfoGuiBindingSource.ResetBindings(false);
        updateControls();
      }
    }

    private void lnkShrinkGrow_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      if (this.dgvDocumentRanges.SelectedRows.Count == 1)
      {
        // Defaults to Words when no unit button is checked.
        CalculationBase calculateBy = CalculationBase.Words;
        if (this.rbCharacters.Checked)
          calculateBy = CalculationBase.Characters;
        if (this.rbWords.Checked)
          calculateBy = CalculationBase.Words;
        if (this.rbSegments.Checked)
          calculateBy = CalculationBase.Segments;

        using (DivideDocumentsShrinkGrowForm growShrinkPopup = new DivideDocumentsShrinkGrowForm(this.rowByRow, this.ranges, this.dgvDocumentRanges.SelectedRows[0].Index, calculateBy))
        {
          if (growShrinkPopup.ShowDialog() == DialogResult.OK)
          {
            ranges.Clear();
            // The popup returns the complete modified list, not only the range that changed.
            ranges.AddRange(growShrinkPopup.ModifiedRanges);
            dividedDocumentRangeInfoGuiBindingSource.ResetBindings(false);
            updateControls();
          }
        }
      }
    }

    private void btnAutoSplit_Click(object sender, EventArgs e)
    {
      int intNumberOfPar = -1;
      // On failure TryParse writes 0, which replaces the -1.
      int.TryParse(this.txtParts.Text, out intNumberOfPar);
      string caption = RentaZoResourceManager.Instance.GetString("DivideDocumentsForm.DivisionInfo.Caption");

      // This message does not stop the method. Whether ranges are recalculated depends only on
      // txtPartsTextIsValid, which already rejects counts above the number of rows.
      if (intNumberOfPar > this.rowByRow.Length)
      {
        MessageBox.Show(
          this,
          RentaZoResourceManager.Instance.GetString("DivideDocumentsForm.MorepartsThanSegments"),
          caption,
          MessageBoxButtons.OK,
          MessageBoxIcon.Information);
      }

      if (this.txtPartsTextIsValid)
      {
        // Asks for confirmation only when more than one range exists, because recalculating
        // replaces the whole list.
        if (this.dgvDocumentRanges.Rows.Count > 1)
        {
          if (MessageBox.Show(
            this,
            RentaZoResourceManager.Instance.GetString("DivideDocumentsForm.RedivisionLoosesOldRanges"),
            caption,
            MessageBoxButtons.OKCancel,
            MessageBoxIcon.Information) != DialogResult.OK)
            return;
        }

        // Recalculates with the partsCount validated by txtParts_TextChanged.
        reInitRanges();
      }
    }

    /// <summary>
    /// CheckedChanged fires on both the button being cleared and the one being set. The Checked
    /// test makes the recalculation run once.
    /// </summary>
    private void rbSegments_CheckedChanged(object sender, EventArgs e)
    {
      if (this.rbSegments.Checked)
        recalcPortions(CalculationBase.Segments);
    }

    private void rbWords_CheckedChanged(object sender, EventArgs e)
    {
      if (this.rbWords.Checked)
        recalcPortions(CalculationBase.Words);
    }

    private void rbCharacters_CheckedChanged(object sender, EventArgs e)
    {
      if (this.rbCharacters.Checked)
        recalcPortions(CalculationBase.Characters);
    }

    private void lnkMerge_Click(object sender, EventArgs e)
    {
      // Merging needs at least two selected rows.
      if (this.dgvDocumentRanges.SelectedRows.Count > 1)
      {

        List<DividedDocumentDetailedRangeInfo> newRanges = new List<DividedDocumentDetailedRangeInfo>();
        List<DividedDocumentDetailedRangeInfo> selectedRanges = new List<DividedDocumentDetailedRangeInfo>();
        bool rangesAreConsecutive = true;
        CalculationBase calculateBy = CalculationBase.Words;
        if (this.rbWords.Checked)
          calculateBy = CalculationBase.Words;
        else if (this.rbCharacters.Checked)
          calculateBy = CalculationBase.Characters;
        else if (this.rbSegments.Checked)
          calculateBy = CalculationBase.Segments;

        for (int i = 0; i < this.dgvDocumentRanges.SelectedRows.Count; i++)
        {
          // Collects the selected ranges in selection order, which is why they are sorted by
          // RangeIndex next.
          selectedRanges.Add(this.dgvDocumentRanges.SelectedRows[i].DataBoundItem as DividedDocumentDetailedRangeInfo);
        }

        // Sort ranges
        selectedRanges.Sort(DivideDocumentHelper.CompareDividedDocumentRangeInfoGuiByRangeIndex);

        // Check if ranges are consecutive 
        for (int i = 1; i < selectedRanges.Count; i++)
        {
          // For example, indexes 2, 3 and 4 pass, while 2 and 4 leave a gap and the merge is
          // skipped without any message.
          if (selectedRanges[i].RangeIndex - selectedRanges[i - 1].RangeIndex > 1)
            rangesAreConsecutive = false;
        }

        // If ranges are consecutive, merge them  
        if (rangesAreConsecutive)
        {
          DividedDocumentDetailedRangeInfo rangeStart = selectedRanges[0];
          // The last selected range is the end of the merge, because SelectedRows.Count equals
          // selectedRanges.Count.
          DividedDocumentDetailedRangeInfo rangeEnd = selectedRanges[dgvDocumentRanges.SelectedRows.Count - 1];

          newRanges = DivideDocumentHelper.MergeRanges(this.rowByRow, this.ranges, rangeStart, rangeEnd, calculateBy);

          ranges.Clear();
          ranges.AddRange(newRanges);
          dividedDocumentRangeInfoGuiBindingSource.ResetBindings(false);
          updateControls();

          // Unselect rows
          for (int i = 0; i < this.dgvDocumentRanges.SelectedRows.Count; i++)
          {
            this.dgvDocumentRanges.SelectedRows[i].Selected = false;
          }
          // Selects the row at the position of the first range that was merged.
          this.dgvDocumentRanges.Rows[selectedRanges[0].RangeIndex - 1].Selected = true;
        }
      }
    }

    /// <summary>
    /// Recomputes only each range's ContentPercent as its share of the whole-document total in the
    /// chosen unit, leaving the boundaries unchanged. For example, 30 of 120 words gives 25.0.
    /// </summary>
    private void recalcPortions(CalculationBase calculateBy)
    {
      if (calculateBy == CalculationBase.Segments)
      {
        // Counts the unlocked rows across the whole array, from the first index to the last.
        int numOfRows = this.rowByRow.NumOfRowsNoLocked(0, this.rowByRow.Length - 1);
        foreach (DividedDocumentDetailedRangeInfo tmpRange in ranges)
        {
          tmpRange.ContentPercent = (double)tmpRange.SegmentCountUnlocked / (double)numOfRows * 100.0;
        }
      }
      else if (calculateBy == CalculationBase.Words)
      {
        int wordCount = this.rowByRow.NumOfWords(0, this.rowByRow.Length - 1);
        foreach (DividedDocumentDetailedRangeInfo tmpRange in ranges)
        {
          tmpRange.ContentPercent = (double)tmpRange.WordCount / (double)wordCount * 100.0;
        }
      }
      else if (calculateBy == CalculationBase.Characters)
      {
        int charCount = this.rowByRow.NumOfCharacters(0, this.rowByRow.Length - 1);
        foreach (DividedDocumentDetailedRangeInfo tmpRange in ranges)
        {
          tmpRange.ContentPercent = (double)tmpRange.CharCount / (double)charCount * 100.0;
        }
      }

      // Redraws the chart so its bars use the new percentages.
      updateControls();
    }

    /// <summary>
    /// Updated on every text change and checked by btnAutoSplit_Click before it recalculates.
    /// </summary>
    private bool txtPartsTextIsValid = true;
    private void txtParts_TextChanged(object sender, EventArgs e)
    {
      // Accepts whole numbers from 2 to 100 that do not exceed the number of rows. For example,
      // with 50 rows, "60" is rejected, the box turns pink and partsCount goes back to 1.
      if (int.TryParse(this.txtParts.Text, out this.partsCount) && this.partsCount > 1 && this.partsCount < 101
        && this.partsCount <= this.rowByRow.Length)
      {
        this.txtParts.BackColor = Color.White;
        this.txtPartsTextIsValid = true;
      }
      else
      {
        this.txtPartsTextIsValid = false;
        this.txtParts.BackColor = Color.LightPink;
        this.partsCount = 1;
      }
    }

    /// <summary>
    /// KeyPreview is on, so F1 reaches the form even when a child control has focus. Marking the
    /// key as handled stops further processing.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyData == Keys.F1)
      {
        this.ShowHelp();
        e.Handled = true;
      }
      else
      {
        base.OnKeyDown(e);
      }
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {
      this.ShowHelp();
    }

    protected virtual void ShowHelp()
    {
      HelpHelper.ShowHelp("slice-document.html");
    }

    /// <summary>
    /// Disposes the designer's component container, which owns the binding source.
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
      this.components = new System.ComponentModel.Container();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnHelp = new System.Windows.Forms.Button();
      this.lblDocumentName = new System.Windows.Forms.Label();
      this.lblDocumentRanges = new System.Windows.Forms.Label();
      this.btnDivide = new System.Windows.Forms.Button();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.rbCharacters = new System.Windows.Forms.RadioButton();
      this.rbWords = new System.Windows.Forms.RadioButton();
      this.label1 = new System.Windows.Forms.Label();
      this.rbSegments = new System.Windows.Forms.RadioButton();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.btnAutoSplit = new System.Windows.Forms.Button();
      this.txtParts = new System.Windows.Forms.TextBox();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.pnlLayout = new System.Windows.Forms.TableLayoutPanel();
      this.lnkShrinkGrow = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
      this.lnkMerge = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
      this.lnkSplit = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
      this.chartRanges = new RentaZo.Utils.Gui.CommonControls.BarChartControl();
      this.label2 = new System.Windows.Forms.Label();
      this.dgvDocumentRanges = new RentaZo.Controls.Grids.DataGridViewEx();
      this.dividedDocumentRangeInfoGuiBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this.rangeIndexDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.SegmentRangeText = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Segments = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.CharCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.WordCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ContentPercent = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.groupBox1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.pnlLayout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvDocumentRanges)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dividedDocumentRangeInfoGuiBindingSource)).BeginInit();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(508, 428);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(88, 23);
      this.btnCancel.TabIndex = 8;
      this.btnCancel.Text = "&Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnHelp
      // 
      this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnHelp.Location = new System.Drawing.Point(600, 428);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(88, 23);
      this.btnHelp.TabIndex = 9;
      this.btnHelp.Text = "&Help";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // lblDocumentName
      // 
      this.lblDocumentName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lblDocumentName.Location = new System.Drawing.Point(108, 20);
      this.lblDocumentName.Name = "lblDocumentName";
      this.lblDocumentName.Size = new System.Drawing.Size(564, 20);
      this.lblDocumentName.TabIndex = 1;
      this.lblDocumentName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblDocumentRanges
      // 
      this.lblDocumentRanges.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lblDocumentRanges.Location = new System.Drawing.Point(8, 20);
      this.lblDocumentRanges.Name = "lblDocumentRanges";
      this.lblDocumentRanges.Size = new System.Drawing.Size(224, 20);
      this.lblDocumentRanges.TabIndex = 2;
      this.lblDocumentRanges.Text = "Number of equal parts";
      this.lblDocumentRanges.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // btnDivide
      // 
      this.btnDivide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDivide.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnDivide.Location = new System.Drawing.Point(416, 428);
      this.btnDivide.Name = "btnDivide";
      this.btnDivide.Size = new System.Drawing.Size(88, 23);
      this.btnDivide.TabIndex = 7;
      this.btnDivide.Text = "&OK";
      this.btnDivide.UseVisualStyleBackColor = true;
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.rbCharacters);
      this.groupBox1.Controls.Add(this.rbWords);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.rbSegments);
      this.groupBox1.Location = new System.Drawing.Point(8, 8);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(680, 88);
      this.groupBox1.TabIndex = 10;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Unit of measurement";
      // 
      // rbCharacters
      // 
      this.rbCharacters.Location = new System.Drawing.Point(12, 64);
      this.rbCharacters.Name = "rbCharacters";
      this.rbCharacters.Size = new System.Drawing.Size(292, 20);
      this.rbCharacters.TabIndex = 13;
      this.rbCharacters.Text = "Characters";
      this.rbCharacters.UseVisualStyleBackColor = true;
      this.rbCharacters.CheckedChanged += new System.EventHandler(this.rbCharacters_CheckedChanged);
      // 
      // rbWords
      // 
      this.rbWords.Checked = true;
      this.rbWords.Location = new System.Drawing.Point(12, 44);
      this.rbWords.Name = "rbWords";
      this.rbWords.Size = new System.Drawing.Size(292, 20);
      this.rbWords.TabIndex = 12;
      this.rbWords.TabStop = true;
      this.rbWords.Text = "Words";
      this.rbWords.UseVisualStyleBackColor = true;
      this.rbWords.CheckedChanged += new System.EventHandler(this.rbWords_CheckedChanged);
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(8, 20);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(664, 20);
      this.label1.TabIndex = 11;
      this.label1.Text = "Select how you want to measure content in the document\'s parts:";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // rbSegments
      // 
      this.rbSegments.Location = new System.Drawing.Point(308, 44);
      this.rbSegments.Name = "rbSegments";
      this.rbSegments.Size = new System.Drawing.Size(268, 20);
      this.rbSegments.TabIndex = 0;
      this.rbSegments.Text = "Segments";
      this.rbSegments.UseVisualStyleBackColor = true;
      this.rbSegments.CheckedChanged += new System.EventHandler(this.rbSegments_CheckedChanged);
      // 
      // groupBox2
      // 
      this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox2.Controls.Add(this.btnAutoSplit);
      this.groupBox2.Controls.Add(this.txtParts);
      this.groupBox2.Controls.Add(this.lblDocumentRanges);
      this.groupBox2.Location = new System.Drawing.Point(8, 104);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(680, 52);
      this.groupBox2.TabIndex = 11;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Quick split into equal parts";
      // 
      // btnAutoSplit
      // 
      this.btnAutoSplit.Location = new System.Drawing.Point(312, 20);
      this.btnAutoSplit.Name = "btnAutoSplit";
      this.btnAutoSplit.Size = new System.Drawing.Size(180, 23);
      this.btnAutoSplit.TabIndex = 4;
      this.btnAutoSplit.Text = "Calculate ranges";
      this.btnAutoSplit.UseVisualStyleBackColor = true;
      this.btnAutoSplit.Click += new System.EventHandler(this.btnAutoSplit_Click);
      // 
      // txtParts
      // 
      this.txtParts.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.txtParts.Location = new System.Drawing.Point(232, 20);
      this.txtParts.Name = "txtParts";
      this.txtParts.Size = new System.Drawing.Size(76, 22);
      this.txtParts.TabIndex = 3;
      this.txtParts.Text = "2";
      this.txtParts.TextChanged += new System.EventHandler(this.txtParts_TextChanged);
      // 
      // groupBox3
      // 
      this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox3.Controls.Add(this.pnlLayout);
      this.groupBox3.Controls.Add(this.chartRanges);
      this.groupBox3.Controls.Add(this.label2);
      this.groupBox3.Controls.Add(this.dgvDocumentRanges);
      this.groupBox3.Controls.Add(this.lblDocumentName);
      this.groupBox3.Location = new System.Drawing.Point(8, 164);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new System.Drawing.Size(680, 256);
      this.groupBox3.TabIndex = 12;
      this.groupBox3.TabStop = false;
      this.groupBox3.Text = "Document ranges";
      // 
      // pnlLayout
      // 
      this.pnlLayout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlLayout.ColumnCount = 3;
      this.pnlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
      this.pnlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
      this.pnlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
      this.pnlLayout.Controls.Add(this.lnkShrinkGrow, 1, 0);
      this.pnlLayout.Controls.Add(this.lnkMerge, 2, 0);
      this.pnlLayout.Controls.Add(this.lnkSplit, 0, 0);
      this.pnlLayout.Location = new System.Drawing.Point(8, 228);
      this.pnlLayout.Margin = new System.Windows.Forms.Padding(0);
      this.pnlLayout.Name = "pnlLayout";
      this.pnlLayout.RowCount = 1;
      this.pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.pnlLayout.Size = new System.Drawing.Size(664, 20);
      this.pnlLayout.TabIndex = 16;
      // 
      // lnkShrinkGrow
      // 
      this.lnkShrinkGrow.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lnkShrinkGrow.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lnkShrinkGrow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
      this.lnkShrinkGrow.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
      this.lnkShrinkGrow.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
      this.lnkShrinkGrow.Location = new System.Drawing.Point(265, 0);
      this.lnkShrinkGrow.Margin = new System.Windows.Forms.Padding(0);
      this.lnkShrinkGrow.Name = "lnkShrinkGrow";
      this.lnkShrinkGrow.Size = new System.Drawing.Size(232, 20);
      this.lnkShrinkGrow.TabIndex = 18;
      this.lnkShrinkGrow.TabStop = true;
      this.lnkShrinkGrow.Text = "Sh&rink/grow";
      this.lnkShrinkGrow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lnkShrinkGrow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShrinkGrow_LinkClicked);
      // 
      // lnkMerge
      // 
      this.lnkMerge.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lnkMerge.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lnkMerge.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
      this.lnkMerge.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
      this.lnkMerge.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
      this.lnkMerge.Location = new System.Drawing.Point(497, 0);
      this.lnkMerge.Margin = new System.Windows.Forms.Padding(0);
      this.lnkMerge.Name = "lnkMerge";
      this.lnkMerge.Size = new System.Drawing.Size(167, 20);
      this.lnkMerge.TabIndex = 17;
      this.lnkMerge.TabStop = true;
      this.lnkMerge.Text = "&Merge •";
      this.lnkMerge.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lnkMerge.Click += new System.EventHandler(this.lnkMerge_Click);
      // 
      // lnkSplit
      // 
      this.lnkSplit.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lnkSplit.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lnkSplit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
      this.lnkSplit.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
      this.lnkSplit.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
      this.lnkSplit.Location = new System.Drawing.Point(0, 0);
      this.lnkSplit.Margin = new System.Windows.Forms.Padding(0);
      this.lnkSplit.Name = "lnkSplit";
      this.lnkSplit.Size = new System.Drawing.Size(265, 20);
      this.lnkSplit.TabIndex = 16;
      this.lnkSplit.TabStop = true;
      this.lnkSplit.Text = "• &Split into equal parts";
      this.lnkSplit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lnkSplit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSplit_LinkClicked);
      // 
      // chartRanges
      // 
      this.chartRanges.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.chartRanges.Location = new System.Drawing.Point(8, 44);
      this.chartRanges.Name = "chartRanges";
      this.chartRanges.Size = new System.Drawing.Size(664, 32);
      this.chartRanges.TabIndex = 15;
      // 
      // label2
      // 
      this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.label2.Location = new System.Drawing.Point(8, 20);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(96, 20);
      this.label2.TabIndex = 14;
      this.label2.Text = "Document";
      this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // dgvDocumentRanges
      // 
      this.dgvDocumentRanges.AllowUserToAddRows = false;
      this.dgvDocumentRanges.AllowUserToDeleteRows = false;
      this.dgvDocumentRanges.AllowUserToResizeColumns = false;
      this.dgvDocumentRanges.AllowUserToResizeRows = false;
      this.dgvDocumentRanges.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.dgvDocumentRanges.AutoGenerateColumns = false;
      this.dgvDocumentRanges.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dgvDocumentRanges.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.dgvDocumentRanges.ColumnHeadersHeight = 22;
      this.dgvDocumentRanges.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.dgvDocumentRanges.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.rangeIndexDataGridViewTextBoxColumn,
            this.SegmentRangeText,
            this.Segments,
            this.CharCount,
            this.WordCount,
            this.ContentPercent});
      this.dgvDocumentRanges.DataSource = this.dividedDocumentRangeInfoGuiBindingSource;
      this.dgvDocumentRanges.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
      this.dgvDocumentRanges.GridColor = System.Drawing.Color.Lavender;
      this.dgvDocumentRanges.Location = new System.Drawing.Point(8, 80);
      this.dgvDocumentRanges.Name = "dgvDocumentRanges";
      this.dgvDocumentRanges.RowHeadersVisible = false;
      this.dgvDocumentRanges.RowHeadersWidth = 20;
      this.dgvDocumentRanges.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      this.dgvDocumentRanges.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgvDocumentRanges.Size = new System.Drawing.Size(664, 148);
      this.dgvDocumentRanges.StandardTab = true;
      this.dgvDocumentRanges.TabIndex = 4;
      this.dgvDocumentRanges.SelectionChanged += new System.EventHandler(this.dgvDocumentRanges_SelectionChanged);
      // 
      // dividedDocumentRangeInfoGuiBindingSource
      // 
      this.dividedDocumentRangeInfoGuiBindingSource.DataSource = typeof(RentaZo.Project.DividedDocumentDetailedRangeInfo);
      // 
      // rangeIndexDataGridViewTextBoxColumn
      // 
      this.rangeIndexDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.rangeIndexDataGridViewTextBoxColumn.DataPropertyName = "RangeIndex";
      this.rangeIndexDataGridViewTextBoxColumn.HeaderText = "Part";
      this.rangeIndexDataGridViewTextBoxColumn.Name = "rangeIndexDataGridViewTextBoxColumn";
      this.rangeIndexDataGridViewTextBoxColumn.ReadOnly = true;
      this.rangeIndexDataGridViewTextBoxColumn.Width = 51;
      // 
      // SegmentRangeText
      // 
      this.SegmentRangeText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.SegmentRangeText.DataPropertyName = "SegmentRangeText";
      this.SegmentRangeText.HeaderText = "Document range";
      this.SegmentRangeText.Name = "SegmentRangeText";
      this.SegmentRangeText.ReadOnly = true;
      // 
      // Segments
      // 
      this.Segments.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.Segments.DataPropertyName = "SegmentCountUnlocked";
      this.Segments.HeaderText = "Segment #";
      this.Segments.Name = "Segments";
      this.Segments.ReadOnly = true;
      this.Segments.Width = 84;
      // 
      // CharCount
      // 
      this.CharCount.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.CharCount.DataPropertyName = "CharCount";
      this.CharCount.HeaderText = "Character #";
      this.CharCount.Name = "CharCount";
      this.CharCount.ReadOnly = true;
      this.CharCount.Width = 88;
      // 
      // WordCount
      // 
      this.WordCount.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.WordCount.DataPropertyName = "WordCount";
      this.WordCount.HeaderText = "Word #";
      this.WordCount.Name = "WordCount";
      this.WordCount.ReadOnly = true;
      this.WordCount.Width = 68;
      // 
      // ContentPercent
      // 
      this.ContentPercent.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.ContentPercent.DataPropertyName = "ContentPercentAsString";
      this.ContentPercent.HeaderText = "Content %";
      this.ContentPercent.Name = "ContentPercent";
      this.ContentPercent.ReadOnly = true;
      this.ContentPercent.Width = 80;
      // 
      // DivideDocumentForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(696, 464);
      this.Controls.Add(this.groupBox3);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.btnDivide);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.btnCancel);
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DivideDocumentForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.Text = "Slice document";
      this.Load += new System.EventHandler(this.DividedDocumentForm_Load);
      this.groupBox1.ResumeLayout(false);
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.groupBox3.ResumeLayout(false);
      this.pnlLayout.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dgvDocumentRanges)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dividedDocumentRangeInfoGuiBindingSource)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
