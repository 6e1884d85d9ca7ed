using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.FenneVia.UI.Views
{
    partial class MemoryListView
    {
        private IContainer components;
        private Panel pnl_Body;
        private DataGridView dgv_Memories;
        private BindingSource UIMemoryListBindingSource;
        private DataGridViewMemoryColumn memoryDetailsColumn1;
        private DataGridViewMemoryColumn dataGridViewMemoryColumn1;
        private Panel pnl_Header;
        private Button btn_ImportMemory;
        private Button btn_NewMemory;
        private OpenFileDialog ImportFileDialog;
        private ContextMenuStrip RowContextMenuStrip;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private Button btn_MyMemoryImport;
        private DataGridViewMemoryColumn Memory;
        private DataGridViewCheckBoxColumn lookupDataGridViewCheckBoxColumn;
        private DataGridViewCheckBoxColumn updateDataGridViewCheckBoxColumn;
        private ToolStripMenuItem importTMXToolStripMenuItem;
        private ContextMenuStrip ImportFileMenuStrip;
        private ToolStripMenuItem importIntosToolStripMenuItem;
        private ToolStripMenuItem createMemoryToolStripMenuItem;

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
            this.components = new Container();
            DataGridViewCellStyle alternatingRowsStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowsDefaultCellStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MemoryListView));
            this.pnl_Body = new Panel();
            this.dgv_Memories = new DataGridView();
            this.UIMemoryListBindingSource = new BindingSource(this.components);
            this.RowContextMenuStrip = new ContextMenuStrip(this.components);
            this.importTMXToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.deleteToolStripMenuItem = new ToolStripMenuItem();
            this.pnl_Header = new Panel();
            this.btn_MyMemoryImport = new Button();
            this.btn_ImportMemory = new Button();
            this.btn_NewMemory = new Button();
            this.ImportFileDialog = new OpenFileDialog();
            this.ImportFileMenuStrip = new ContextMenuStrip(this.components);
            this.importIntosToolStripMenuItem = new ToolStripMenuItem();
            this.createMemoryToolStripMenuItem = new ToolStripMenuItem();
            this.dataGridViewMemoryColumn1 = new DataGridViewMemoryColumn();
            this.memoryDetailsColumn1 = new DataGridViewMemoryColumn();
            this.Memory = new DataGridViewMemoryColumn();
            this.lookupDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            this.updateDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            this.pnl_Body.SuspendLayout();
            ((ISupportInitialize)this.dgv_Memories).BeginInit();
            ((ISupportInitialize)this.UIMemoryListBindingSource).BeginInit();
            this.RowContextMenuStrip.SuspendLayout();
            this.pnl_Header.SuspendLayout();
            this.ImportFileMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnl_Body
            // 
            this.pnl_Body.Controls.Add(this.dgv_Memories);
            this.pnl_Body.Controls.Add(this.pnl_Header);
            this.pnl_Body.Dock = DockStyle.Fill;
            this.pnl_Body.Location = new Point(0, 0);
            this.pnl_Body.Margin = new Padding(3, 2, 3, 2);
            this.pnl_Body.Name = "pnl_Body";
            this.pnl_Body.Size = new Size(700, 260);
            this.pnl_Body.TabIndex = 8;
            // 
            // dgv_Memories
            // 
            this.dgv_Memories.AllowUserToAddRows = false;
            this.dgv_Memories.AllowUserToDeleteRows = false;
            this.dgv_Memories.AllowUserToOrderColumns = true;
            this.dgv_Memories.AllowUserToResizeColumns = false;
            this.dgv_Memories.AllowUserToResizeRows = false;
            alternatingRowsStyle.BackColor = Color.WhiteSmoke;
            alternatingRowsStyle.ForeColor = SystemColors.ControlText;
            alternatingRowsStyle.Padding = new Padding(8, 12, 8, 12);
            alternatingRowsStyle.SelectionBackColor = SystemColors.GradientActiveCaption;
            alternatingRowsStyle.SelectionForeColor = SystemColors.ControlText;
            this.dgv_Memories.AlternatingRowsDefaultCellStyle = alternatingRowsStyle;
            this.dgv_Memories.AutoGenerateColumns = false;
            this.dgv_Memories.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_Memories.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.dgv_Memories.BackgroundColor = SystemColors.Window;
            this.dgv_Memories.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dgv_Memories.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            this.dgv_Memories.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.dgv_Memories.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_Memories.Columns.AddRange(new DataGridViewColumn[] {
                this.Memory,
                this.lookupDataGridViewCheckBoxColumn,
                this.updateDataGridViewCheckBoxColumn});
            this.dgv_Memories.DataSource = this.UIMemoryListBindingSource;
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = SystemColors.ControlText;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.dgv_Memories.DefaultCellStyle = defaultCellStyle;
            this.dgv_Memories.Dock = DockStyle.Fill;
            this.dgv_Memories.Location = new Point(0, 50);
            this.dgv_Memories.Margin = new Padding(0);
            this.dgv_Memories.MultiSelect = false;
            this.dgv_Memories.Name = "dgv_Memories";
            this.dgv_Memories.RowHeadersVisible = false;
            rowsDefaultCellStyle.BackColor = Color.White;
            rowsDefaultCellStyle.Font = new Font("Segoe UI", 7.8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowsDefaultCellStyle.ForeColor = SystemColors.ControlText;
            rowsDefaultCellStyle.Padding = new Padding(8, 12, 8, 12);
            rowsDefaultCellStyle.SelectionBackColor = SystemColors.GradientActiveCaption;
            rowsDefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
            this.dgv_Memories.RowsDefaultCellStyle = rowsDefaultCellStyle;
            this.dgv_Memories.RowTemplate.ContextMenuStrip = this.RowContextMenuStrip;
            this.dgv_Memories.RowTemplate.Resizable = DataGridViewTriState.False;
            this.dgv_Memories.ScrollBars = ScrollBars.Vertical;
            this.dgv_Memories.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv_Memories.ShowCellErrors = false;
            this.dgv_Memories.ShowCellToolTips = false;
            this.dgv_Memories.ShowEditingIcon = false;
            this.dgv_Memories.ShowRowErrors = false;
            this.dgv_Memories.Size = new Size(700, 210);
            this.dgv_Memories.TabIndex = 7;
            // 
            // UIMemoryListBindingSource
            // 
            this.UIMemoryListBindingSource.AllowNew = false;
            this.UIMemoryListBindingSource.DataSource = typeof(UIMemoryList);
            this.UIMemoryListBindingSource.Sort = "";
            // 
            // RowContextMenuStrip
            // 
            this.RowContextMenuStrip.ImageScalingSize = new Size(20, 20);
            this.RowContextMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.importTMXToolStripMenuItem,
                this.editToolStripMenuItem,
                this.deleteToolStripMenuItem});
            this.RowContextMenuStrip.Name = "RowContextMenuStrip";
            this.RowContextMenuStrip.Size = new Size(171, 82);
            // 
            // importTMXToolStripMenuItem
            // 
            this.importTMXToolStripMenuItem.Name = "importTMXToolStripMenuItem";
            this.importTMXToolStripMenuItem.Size = new Size(170, 26);
            this.importTMXToolStripMenuItem.Text = "Import TMX...";
            this.importTMXToolStripMenuItem.Click += new System.EventHandler(this.importTMXToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Image = ((Image)(resources.GetObject("editToolStripMenuItem.Image")));
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new Size(170, 26);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = ((Image)(resources.GetObject("deleteToolStripMenuItem.Image")));
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new Size(170, 26);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // pnl_Header
            // 
            this.pnl_Header.BackColor = SystemColors.Control;
            this.pnl_Header.Controls.Add(this.btn_MyMemoryImport);
            this.pnl_Header.Controls.Add(this.btn_ImportMemory);
            this.pnl_Header.Controls.Add(this.btn_NewMemory);
            this.pnl_Header.Dock = DockStyle.Top;
            this.pnl_Header.Location = new Point(0, 0);
            this.pnl_Header.Margin = new Padding(0);
            this.pnl_Header.Name = "pnl_Header";
            this.pnl_Header.Size = new Size(700, 50);
            this.pnl_Header.TabIndex = 6;
            // 
            // btn_MyMemoryImport
            // 
            this.btn_MyMemoryImport.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.btn_MyMemoryImport.FlatAppearance.BorderSize = 0;
            this.btn_MyMemoryImport.FlatStyle = FlatStyle.Flat;
            this.btn_MyMemoryImport.Image = ((Image)(resources.GetObject("btn_MyMemoryImport.Image")));
            this.btn_MyMemoryImport.ImageAlign = ContentAlignment.MiddleLeft;
            this.btn_MyMemoryImport.Location = new Point(277, 4);
            this.btn_MyMemoryImport.Margin = new Padding(0);
            this.btn_MyMemoryImport.Name = "btn_MyMemoryImport";
            this.btn_MyMemoryImport.Size = new Size(203, 43);
            this.btn_MyMemoryImport.TabIndex = 2;
            this.btn_MyMemoryImport.Text = " Import from MyMemory";
            this.btn_MyMemoryImport.TextAlign = ContentAlignment.MiddleLeft;
            this.btn_MyMemoryImport.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btn_MyMemoryImport.UseVisualStyleBackColor = true;
            this.btn_MyMemoryImport.Click += new System.EventHandler(this.btn_MyMemoryImport_Click);
            // 
            // btn_ImportMemory
            // 
            this.btn_ImportMemory.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.btn_ImportMemory.FlatAppearance.BorderSize = 0;
            this.btn_ImportMemory.FlatStyle = FlatStyle.Flat;
            this.btn_ImportMemory.Image = ((Image)(resources.GetObject("btn_ImportMemory.Image")));
            this.btn_ImportMemory.ImageAlign = ContentAlignment.MiddleLeft;
            this.btn_ImportMemory.Location = new Point(141, 4);
            this.btn_ImportMemory.Margin = new Padding(0);
            this.btn_ImportMemory.Name = "btn_ImportMemory";
            this.btn_ImportMemory.Size = new Size(136, 43);
            this.btn_ImportMemory.TabIndex = 1;
            this.btn_ImportMemory.Text = " Import TMX";
            this.btn_ImportMemory.TextAlign = ContentAlignment.MiddleLeft;
            this.btn_ImportMemory.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btn_ImportMemory.UseVisualStyleBackColor = true;
            this.btn_ImportMemory.Click += new System.EventHandler(this.btn_ImportMemory_Click);
            // 
            // btn_NewMemory
            // 
            this.btn_NewMemory.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.btn_NewMemory.FlatAppearance.BorderSize = 0;
            this.btn_NewMemory.FlatStyle = FlatStyle.Flat;
            this.btn_NewMemory.Image = ((Image)(resources.GetObject("btn_NewMemory.Image")));
            this.btn_NewMemory.ImageAlign = ContentAlignment.MiddleLeft;
            this.btn_NewMemory.Location = new Point(0, 4);
            this.btn_NewMemory.Margin = new Padding(0);
            this.btn_NewMemory.Name = "btn_NewMemory";
            this.btn_NewMemory.Size = new Size(141, 43);
            this.btn_NewMemory.TabIndex = 0;
            this.btn_NewMemory.Text = " New memory";
            this.btn_NewMemory.TextAlign = ContentAlignment.MiddleLeft;
            this.btn_NewMemory.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btn_NewMemory.UseVisualStyleBackColor = true;
            this.btn_NewMemory.Click += new System.EventHandler(this.btn_NewMemory_Click);
            // 
            // ImportFileDialog
            // 
            this.ImportFileDialog.DefaultExt = "tmx";
            this.ImportFileDialog.Filter = "TMX files (*.tmx)|*.tmx";
            this.ImportFileDialog.Title = "Import TMX";
            // 
            // ImportFileMenuStrip
            // 
            this.ImportFileMenuStrip.ImageScalingSize = new Size(20, 20);
            this.ImportFileMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.importIntosToolStripMenuItem,
                this.createMemoryToolStripMenuItem});
            this.ImportFileMenuStrip.Name = "ImportFileMenuStrip";
            this.ImportFileMenuStrip.Size = new Size(190, 52);
            // 
            // importIntosToolStripMenuItem
            // 
            this.importIntosToolStripMenuItem.Name = "importIntosToolStripMenuItem";
            this.importIntosToolStripMenuItem.Size = new Size(189, 24);
            this.importIntosToolStripMenuItem.Text = "Import into \"\"...";
            this.importIntosToolStripMenuItem.Click += new System.EventHandler(this.importIntosToolStripMenuItem_Click);
            // 
            // createMemoryToolStripMenuItem
            // 
            this.createMemoryToolStripMenuItem.Name = "createMemoryToolStripMenuItem";
            this.createMemoryToolStripMenuItem.Size = new Size(189, 24);
            this.createMemoryToolStripMenuItem.Text = "Create memory...";
            this.createMemoryToolStripMenuItem.Click += new System.EventHandler(this.createMemoryToolStripMenuItem_Click);
            // 
            // dataGridViewMemoryColumn1
            // 
            this.dataGridViewMemoryColumn1.DataPropertyName = "Memory";
            this.dataGridViewMemoryColumn1.HeaderText = "Memory";
            this.dataGridViewMemoryColumn1.Name = "dataGridViewMemoryColumn1";
            this.dataGridViewMemoryColumn1.Width = 637;
            // 
            // memoryDetailsColumn1
            // 
            this.memoryDetailsColumn1.DataPropertyName = "Memory";
            this.memoryDetailsColumn1.HeaderText = "Memory";
            this.memoryDetailsColumn1.Name = "memoryDetailsColumn1";
            this.memoryDetailsColumn1.Width = 698;
            // 
            // Memory
            // 
            this.Memory.DataPropertyName = "Memory";
            this.Memory.HeaderText = "Memory";
            this.Memory.Name = "Memory";
            this.Memory.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // lookupDataGridViewCheckBoxColumn
            // 
            this.lookupDataGridViewCheckBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.lookupDataGridViewCheckBoxColumn.DataPropertyName = "Lookup";
            this.lookupDataGridViewCheckBoxColumn.FillWeight = 1F;
            this.lookupDataGridViewCheckBoxColumn.HeaderText = "Use";
            this.lookupDataGridViewCheckBoxColumn.MinimumWidth = 80;
            this.lookupDataGridViewCheckBoxColumn.Name = "lookupDataGridViewCheckBoxColumn";
            // 
            // updateDataGridViewCheckBoxColumn
            // 
            this.updateDataGridViewCheckBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.updateDataGridViewCheckBoxColumn.DataPropertyName = "Update";
            this.updateDataGridViewCheckBoxColumn.FillWeight = 1F;
            this.updateDataGridViewCheckBoxColumn.HeaderText = "Update";
            this.updateDataGridViewCheckBoxColumn.MinimumWidth = 80;
            this.updateDataGridViewCheckBoxColumn.Name = "updateDataGridViewCheckBoxColumn";
            // 
            // MemoryListView
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnl_Body);
            this.Margin = new Padding(3, 2, 3, 2);
            this.Name = "MemoryListView";
            this.Size = new Size(700, 260);
            this.pnl_Body.ResumeLayout(false);
            ((ISupportInitialize)this.dgv_Memories).EndInit();
            ((ISupportInitialize)this.UIMemoryListBindingSource).EndInit();
            this.RowContextMenuStrip.ResumeLayout(false);
            this.pnl_Header.ResumeLayout(false);
            this.ImportFileMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
