namespace RentaZo.TEX.Stopwords
{
    partial class StopwordsEditControl
    {
    	/// <summary> 
    	/// Required designer variable.
    	/// </summary>
    	private System.ComponentModel.IContainer components = null;
    	private System.Windows.Forms.DataGridView dataGridView;
    	private System.Windows.Forms.Label lblWord;
    	private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkDelete;
    	private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkAdd;
    	private System.Windows.Forms.DataGridViewTextBoxColumn dgvcolWord;
    	private System.Windows.Forms.DataGridViewCheckBoxColumn dgvcolBlocksAsFirst;
    	private System.Windows.Forms.DataGridViewCheckBoxColumn dgvcolBlockInside;
    	private System.Windows.Forms.DataGridViewCheckBoxColumn dgvcolBlocksAsLast;
    	internal System.Windows.Forms.TextBox txtWord;

    	
    	#region Component Designer generated code

    	/// <summary> 
    	/// Required method for Designer support - do not modify 
    	/// the contents of this method with the code editor.
    	/// </summary>
    	private void InitializeComponent()
    	{
    		this.dataGridView = new System.Windows.Forms.DataGridView();
    		this.dgvcolWord = new System.Windows.Forms.DataGridViewTextBoxColumn();
    		this.dgvcolBlocksAsFirst = new System.Windows.Forms.DataGridViewCheckBoxColumn();
    		this.dgvcolBlockInside = new System.Windows.Forms.DataGridViewCheckBoxColumn();
    		this.dgvcolBlocksAsLast = new System.Windows.Forms.DataGridViewCheckBoxColumn();
    		this.txtWord = new System.Windows.Forms.TextBox();
    		this.lblWord = new System.Windows.Forms.Label();
    		this.lnkDelete = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
    		this.lnkAdd = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
    		((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
    		this.SuspendLayout();

    		this.dataGridView.AllowUserToAddRows = false;
    		this.dataGridView.AllowUserToDeleteRows = false;
    		this.dataGridView.AllowUserToResizeColumns = false;
    		this.dataGridView.AllowUserToResizeRows = false;
    		this.dataGridView.BackgroundColor = System.Drawing.Color.White;
    		this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
    		this.dataGridView.ColumnHeadersHeight = 18;
    		this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
    		this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
    															this.dgvcolWord,
    															this.dgvcolBlocksAsFirst,
    															this.dgvcolBlockInside,
    															this.dgvcolBlocksAsLast});
    		this.dataGridView.GridColor = System.Drawing.Color.Lavender;
    		this.dataGridView.Location = new System.Drawing.Point(20, 12);
    		this.dataGridView.Name = "dataGridView";
    		this.dataGridView.RowHeadersVisible = false;
    		this.dataGridView.RowTemplate.Height = 18;
    		this.dataGridView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
    		this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
    		this.dataGridView.Size = new System.Drawing.Size(480, 164);
    		this.dataGridView.TabIndex = 2;
    		this.dataGridView.VirtualMode = true;
    		this.dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvData_CellValueNeeded);
    		this.dataGridView.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvData_CellValuePushed);
    		this.dataGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView_CurrentCellDirtyStateChanged);
    		this.dataGridView.RowDirtyStateNeeded += new System.Windows.Forms.QuestionEventHandler(this.dgvData_RowDirtyStateNeeded);
    		this.dataGridView.SelectionChanged += new System.EventHandler(this.dgvData_SelectionChanged);

    		this.dgvcolWord.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
    		this.dgvcolWord.DataPropertyName = "Word";
    		this.dgvcolWord.HeaderText = "Word";
    		this.dgvcolWord.Name = "dgvcolWord";
    		this.dgvcolWord.ReadOnly = true;
    		this.dgvcolWord.Resizable = System.Windows.Forms.DataGridViewTriState.False;

    		this.dgvcolBlocksAsFirst.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
    		this.dgvcolBlocksAsFirst.DataPropertyName = "BlocksAsFirst";
    		this.dgvcolBlocksAsFirst.HeaderText = "Blocks as first";
    		this.dgvcolBlocksAsFirst.Name = "dgvcolBlocksAsFirst";
    		this.dgvcolBlocksAsFirst.Width = 78;

    		this.dgvcolBlockInside.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
    		this.dgvcolBlockInside.DataPropertyName = "BlocksInside";
    		this.dgvcolBlockInside.HeaderText = "Blocks inside";
    		this.dgvcolBlockInside.Name = "dgvcolBlockInside";
    		this.dgvcolBlockInside.Resizable = System.Windows.Forms.DataGridViewTriState.False;
    		this.dgvcolBlockInside.Width = 75;

    		this.dgvcolBlocksAsLast.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
    		this.dgvcolBlocksAsLast.DataPropertyName = "BlocksAsLast";
    		this.dgvcolBlocksAsLast.HeaderText = "Blocks as last";
    		this.dgvcolBlocksAsLast.Name = "dgvcolBlocksAsLast";
    		this.dgvcolBlocksAsLast.Width = 78;

    		this.txtWord.Location = new System.Drawing.Point(104, 184);
    		this.txtWord.Name = "txtWord";
    		this.txtWord.Size = new System.Drawing.Size(141, 20);
    		this.txtWord.TabIndex = 1;
    		this.txtWord.TextChanged += new System.EventHandler(this.txtWord_TextChanged);

    		this.lblWord.Location = new System.Drawing.Point(20, 184);
    		this.lblWord.Name = "lblWord";
    		this.lblWord.Size = new System.Drawing.Size(76, 20);
    		this.lblWord.TabIndex = 0;
    		this.lblWord.Text = "&Word";
    		this.lblWord.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

    		this.lnkDelete.Font = new System.Drawing.Font("Verdana", 8.25F);
    		this.lnkDelete.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
    		this.lnkDelete.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
    		this.lnkDelete.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
    		this.lnkDelete.Location = new System.Drawing.Point(392, 184);
    		this.lnkDelete.Name = "lnkDelete";
    		this.lnkDelete.Size = new System.Drawing.Size(108, 20);
    		this.lnkDelete.TabIndex = 4;
    		this.lnkDelete.TabStop = true;
    		this.lnkDelete.Text = "&Delete selected";
    		this.lnkDelete.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
    		this.lnkDelete.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDelete_LinkClicked);

    		this.lnkAdd.Font = new System.Drawing.Font("Verdana", 8.25F);
    		this.lnkAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
    		this.lnkAdd.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
    		this.lnkAdd.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
    		this.lnkAdd.Location = new System.Drawing.Point(252, 184);
    		this.lnkAdd.Name = "lnkAdd";
    		this.lnkAdd.Size = new System.Drawing.Size(108, 20);
    		this.lnkAdd.TabIndex = 3;
    		this.lnkAdd.TabStop = true;
    		this.lnkAdd.Text = "&Add";
    		this.lnkAdd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    		this.lnkAdd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAdd_LinkClicked);

    		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    		this.Controls.Add(this.lnkAdd);
    		this.Controls.Add(this.lnkDelete);
    		this.Controls.Add(this.lblWord);
    		this.Controls.Add(this.txtWord);
    		this.Controls.Add(this.dataGridView);
    		this.Name = "StopwordsEditControl";
    		this.Size = new System.Drawing.Size(520, 224);
    		((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
    		this.ResumeLayout(false);
    		this.PerformLayout();
    	}
    	
    	#endregion
    }
}
