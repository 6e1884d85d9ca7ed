namespace RentaZo.CP.Client.Controls
{
    partial class ConnectionsControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gbFilter = new System.Windows.Forms.GroupBox();
            this.bRefresh = new System.Windows.Forms.Button();
            this.tbFilter = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.connectionInfoDataGridView = new RentaZo.Controls.DataGridViewEx();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ConnectorName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.updateMethodDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgcDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.connectionInfoBindingSource = new System.Windows.Forms.BindingSource( this.components );
            this.commandControl = new RentaZo.Controls.LinkCommandControl();
            this.gbFilter.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.connectionInfoDataGridView ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.connectionInfoBindingSource ) ).BeginInit();
            this.SuspendLayout();
            // 
            // gbFilter
            // 
            this.gbFilter.Controls.Add( this.bRefresh );
            this.gbFilter.Controls.Add( this.tbFilter );
            this.gbFilter.Controls.Add( this.label1 );
            this.gbFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbFilter.Location = new System.Drawing.Point( 0, 0 );
            this.gbFilter.Name = "gbFilter";
            this.gbFilter.Size = new System.Drawing.Size( 459, 44 );
            this.gbFilter.TabIndex = 5;
            this.gbFilter.TabStop = false;
            // 
            // bRefresh
            // 
            this.bRefresh.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.bRefresh.Location = new System.Drawing.Point( 372, 15 );
            this.bRefresh.Name = "bRefresh";
            this.bRefresh.Size = new System.Drawing.Size( 75, 23 );
            this.bRefresh.TabIndex = 2;
            this.bRefresh.Text = "Refresh";
            this.bRefresh.UseVisualStyleBackColor = true;
            this.bRefresh.Click += new System.EventHandler( this.bRefresh_Click );
            // 
            // tbFilter
            // 
            this.tbFilter.Location = new System.Drawing.Point( 105, 17 );
            this.tbFilter.Name = "tbFilter";
            this.tbFilter.Size = new System.Drawing.Size( 255, 20 );
            this.tbFilter.TabIndex = 1;
            this.tbFilter.TextChanged += new System.EventHandler( this.tbFilter_TextChanged );
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point( 6, 20 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 93, 13 );
            this.label1.TabIndex = 0;
            this.label1.Text = "Name/Description";
            // 
            // connectionInfoDataGridView
            // 
            this.connectionInfoDataGridView.AllowUserToAddRows = false;
            this.connectionInfoDataGridView.AllowUserToDeleteRows = false;
            this.connectionInfoDataGridView.AllowUserToResizeRows = false;
            this.connectionInfoDataGridView.AutoGenerateColumns = false;
            this.connectionInfoDataGridView.BackgroundColor = System.Drawing.Color.White;
            this.connectionInfoDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.connectionInfoDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.connectionInfoDataGridView.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.ConnectorName,
            this.updateMethodDataGridViewTextBoxColumn,
            this.dgcDescription} );
            this.connectionInfoDataGridView.DataSource = this.connectionInfoBindingSource;
            this.connectionInfoDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.connectionInfoDataGridView.GridColor = System.Drawing.Color.Lavender;
            this.connectionInfoDataGridView.Location = new System.Drawing.Point( 0, 44 );
            this.connectionInfoDataGridView.MultiSelect = false;
            this.connectionInfoDataGridView.Name = "connectionInfoDataGridView";
            this.connectionInfoDataGridView.ReadOnly = true;
            this.connectionInfoDataGridView.RowHeadersVisible = false;
            this.connectionInfoDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.connectionInfoDataGridView.Size = new System.Drawing.Size( 459, 235 );
            this.connectionInfoDataGridView.TabIndex = 8;
            this.connectionInfoDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler( this.connectionInfoDataGridView_CellDoubleClick );
            this.connectionInfoDataGridView.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler( this.connectionInfoDataGridView_CellMouseDown );
            this.connectionInfoDataGridView.SelectionChanged += new System.EventHandler( this.connectionInfoDataGridView_SelectionChanged );
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // ConnectorName
            // 
            this.ConnectorName.DataPropertyName = "ConnectorName";
            this.ConnectorName.HeaderText = "Connector";
            this.ConnectorName.Name = "ConnectorName";
            this.ConnectorName.ReadOnly = true;
            this.ConnectorName.Width = 120;
            // 
            // updateMethodDataGridViewTextBoxColumn
            // 
            this.updateMethodDataGridViewTextBoxColumn.DataPropertyName = "UpdateMethod";
            this.updateMethodDataGridViewTextBoxColumn.HeaderText = "UpdateMethod";
            this.updateMethodDataGridViewTextBoxColumn.Name = "updateMethodDataGridViewTextBoxColumn";
            this.updateMethodDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // dgcDescription
            // 
            this.dgcDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgcDescription.DataPropertyName = "Description";
            this.dgcDescription.HeaderText = "Description";
            this.dgcDescription.Name = "dgcDescription";
            this.dgcDescription.ReadOnly = true;
            // 
            // connectionInfoBindingSource
            // 
            this.connectionInfoBindingSource.AllowNew = false;
            this.connectionInfoBindingSource.DataSource = typeof( ConnectionInfoGui );
            this.connectionInfoBindingSource.Sort = "";
            // 
            // commandControl
            // 
            this.commandControl.CommandHandler = this;
            this.commandControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.commandControl.Location = new System.Drawing.Point( 0, 279 );
            this.commandControl.Name = "commandControl";
            this.commandControl.Size = new System.Drawing.Size( 459, 0 );
            this.commandControl.TabIndex = 7;
            // 
            // ConnectionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.connectionInfoDataGridView );
            this.Controls.Add( this.commandControl );
            this.Controls.Add( this.gbFilter );
            this.Name = "ConnectionsControl";
            this.Size = new System.Drawing.Size( 459, 279 );
            this.gbFilter.ResumeLayout( false );
            this.gbFilter.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.connectionInfoDataGridView ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.connectionInfoBindingSource ) ).EndInit();
            this.ResumeLayout( false );
        }

        #endregion

        private System.Windows.Forms.GroupBox gbFilter;
        private System.Windows.Forms.Button bRefresh;
        private System.Windows.Forms.TextBox tbFilter;
        private System.Windows.Forms.Label label1;
        private RentaZo.Controls.LinkCommandControl commandControl;
        private RentaZo.Controls.DataGridViewEx connectionInfoDataGridView;
        private System.Windows.Forms.BindingSource connectionInfoBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ConnectorName;
        private System.Windows.Forms.DataGridViewTextBoxColumn updateMethodDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgcDescription;
    }
}
