/*
 * A dialog that lists each script in the options' OtherFonts and lets the user pick an installed
 * font family for it. OnLoad fills one grid row per script and selects the saved family, then its
 * default, then Tahoma. Callers read the picks from ActualFonts and whether anything changed from
 * HasChanges. Any cell edit sets hasChanges, and it is cleared again unless the dialog is closed
 * through OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	public class TranslationAppearanceOtherScriptsForm : System.Windows.Forms.Form
	{
    private Application.UserSettings.EditboxOptions eo;
    private bool hasChanges;
    private bool okClicked;

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.DataGridView otherFonts;
    private System.Windows.Forms.DataGridViewTextBoxColumn Script;
    private System.Windows.Forms.DataGridViewComboBoxColumn Font;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	
    public TranslationAppearanceOtherScriptsForm(Application.UserSettings.EditboxOptions eo)
    {
      this.InitializeComponent();

      #region Localizable pieces (auto-generated for localization)

      // At design time this returns before eo is stored, so the form has no options object there.
      if (Bridarix.Utils.DesignHelper.IsDesigning())
        return;
      ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

      #endregion

      this.eo = eo;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    public bool HasChanges
    {
      get { return hasChanges; }
    }

    /// <summary>
    /// Each call enumerates the installed families anew and adds them all to this one cell. Tahoma
    /// is set even when it is not in the item list.
    /// </summary>
    private void fillCmbWithFontnames(DataGridViewComboBoxCell cmb, string editorFont, string defaultFont)
    {
      System.Drawing.Text.InstalledFontCollection col = new System.Drawing.Text.InstalledFontCollection();

      foreach (FontFamily fam in col.Families) {
        cmb.Items.Add(fam.Name);
      }

      if (cmb.Items.Contains(editorFont))
        cmb.Value = editorFont;
      else if (cmb.Items.Contains(defaultFont))
        cmb.Value = defaultFont;
      else//if general font itself is not installed, try to set Tahoma
        cmb.Value = "Tahoma";
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad (e);

      foreach (KeyValuePair<string,Application.UserSettings.EditorFont> otherFont in eo.OtherFonts)
      {
        int rowIdx = otherFonts.Rows.Add();
        otherFonts.Rows[rowIdx].Cells[0].Value = otherFont.Key;
        fillCmbWithFontnames(otherFonts.Rows[rowIdx].Cells[1] as DataGridViewComboBoxCell, otherFont.Value.FFamily, otherFont.Value.DefaultFFamily);
      }
      // Setting cell values above raises CellValueChanged, so the flag is cleared last to start
      // clean.
      hasChanges = false;
    }

    public Dictionary<string, string> ActualFonts
    {
      get {
        Dictionary<string, string> retval = new Dictionary<string,string>();

        foreach (DataGridViewRow row in otherFonts.Rows)
        {
          // Keys come from the read-only script column. A repeated script name overwrites the
          // earlier row, and a cell value that is not a string is stored as null.
          retval[row.Cells[0].Value as string] = row.Cells[1].Value as string;
        }

        return retval;
      }
    }

    private void otherFonts_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      hasChanges = true;
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      okClicked = true;
      this.Close();
    }

    /// <summary>
    /// Closing by any route other than OK, including the close box or Escape through CancelButton,
    /// discards the change flag.
    /// </summary>
    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      if (!okClicked)
        hasChanges = false;
      base.OnFormClosed(e);
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      hasChanges = false;
    }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

    private void InitializeComponent()
    {
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.otherFonts = new System.Windows.Forms.DataGridView();
      this.Script = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Font = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.otherFonts)).BeginInit();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.otherFonts);
      this.groupBox1.Location = new System.Drawing.Point(8, 8);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(428, 224);
      this.groupBox1.TabIndex = 0;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Font family for other scripts";
      // 
      // otherFonts
      // 
      this.otherFonts.AllowUserToAddRows = false;
      this.otherFonts.AllowUserToDeleteRows = false;
      this.otherFonts.AllowUserToResizeRows = false;
      this.otherFonts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.otherFonts.BackgroundColor = System.Drawing.SystemColors.Window;
      this.otherFonts.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.otherFonts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.otherFonts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Script,
            this.Font});
      this.otherFonts.GridColor = System.Drawing.Color.Lavender;
      this.otherFonts.Location = new System.Drawing.Point(8, 19);
      this.otherFonts.MultiSelect = false;
      this.otherFonts.Name = "otherFonts";
      this.otherFonts.RowHeadersVisible = false;
      this.otherFonts.Size = new System.Drawing.Size(412, 199);
      this.otherFonts.TabIndex = 3;
      this.otherFonts.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.otherFonts_CellValueChanged);
      // 
      // Script
      // 
      this.Script.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.Script.FillWeight = 50F;
      this.Script.HeaderText = "Script";
      this.Script.MinimumWidth = 20;
      this.Script.Name = "Script";
      this.Script.ReadOnly = true;
      // 
      // Font
      // 
      this.Font.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.Font.FillWeight = 50F;
      this.Font.HeaderText = "Font family";
      this.Font.MinimumWidth = 20;
      this.Font.Name = "Font";
      this.Font.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
      // 
      // btnOK
      // 
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.Location = new System.Drawing.Point(256, 240);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(88, 23);
      this.btnOK.TabIndex = 1;
      this.btnOK.Text = "&OK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(348, 240);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(88, 23);
      this.btnCancel.TabIndex = 2;
      this.btnCancel.Text = "&Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // dataGridViewTextBoxColumn1
      // 
      this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.dataGridViewTextBoxColumn1.FillWeight = 50F;
      this.dataGridViewTextBoxColumn1.HeaderText = "Script";
      this.dataGridViewTextBoxColumn1.MinimumWidth = 20;
      this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      this.dataGridViewTextBoxColumn1.ReadOnly = true;
      // 
      // TranslationAppearanceOtherScriptsForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(444, 271);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.groupBox1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TranslationAppearanceOtherScriptsForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.Text = "Font family for other scripts";
      this.groupBox1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.otherFonts)).EndInit();
      this.ResumeLayout(false);

    }
	}
}
