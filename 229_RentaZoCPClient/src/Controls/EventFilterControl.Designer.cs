namespace RentaZo.CP.Client.Controls
{
	partial class EventFilterControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.lblConnection = new System.Windows.Forms.Label();
			this.tbConnection = new System.Windows.Forms.TextBox();
			this.tbProject = new System.Windows.Forms.TextBox();
			this.lblProject = new System.Windows.Forms.Label();
			this.tbEvent = new System.Windows.Forms.TextBox();
			this.lblEvent = new System.Windows.Forms.Label();
			this.tbInfo = new System.Windows.Forms.TextBox();
			this.lblInfo = new System.Windows.Forms.Label();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblConnection
			// 
			this.lblConnection.AutoSize = true;
			this.lblConnection.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblConnection.Location = new System.Drawing.Point( 3, 0 );
			this.lblConnection.Name = "lblConnection";
			this.lblConnection.Size = new System.Drawing.Size( 61, 26 );
			this.lblConnection.TabIndex = 0;
			this.lblConnection.Text = "Connection";
			this.lblConnection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbConnection
			// 
			this.tbConnection.Location = new System.Drawing.Point( 70, 3 );
			this.tbConnection.Name = "tbConnection";
			this.tbConnection.Size = new System.Drawing.Size( 174, 20 );
			this.tbConnection.TabIndex = 1;
			// 
			// tbProject
			// 
			this.tbProject.Location = new System.Drawing.Point( 296, 3 );
			this.tbProject.Name = "tbProject";
			this.tbProject.Size = new System.Drawing.Size( 174, 20 );
			this.tbProject.TabIndex = 3;
			// 
			// lblProject
			// 
			this.lblProject.AutoSize = true;
			this.lblProject.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblProject.Location = new System.Drawing.Point( 250, 0 );
			this.lblProject.Name = "lblProject";
			this.lblProject.Size = new System.Drawing.Size( 40, 26 );
			this.lblProject.TabIndex = 2;
			this.lblProject.Text = "Project";
			this.lblProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbEvent
			// 
			this.tbEvent.Location = new System.Drawing.Point( 517, 3 );
			this.tbEvent.Name = "tbEvent";
			this.tbEvent.Size = new System.Drawing.Size( 174, 20 );
			this.tbEvent.TabIndex = 5;
			// 
			// lblEvent
			// 
			this.lblEvent.AutoSize = true;
			this.lblEvent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblEvent.Location = new System.Drawing.Point( 476, 0 );
			this.lblEvent.Name = "lblEvent";
			this.lblEvent.Size = new System.Drawing.Size( 35, 26 );
			this.lblEvent.TabIndex = 4;
			this.lblEvent.Text = "Event";
			this.lblEvent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbInfo
			// 
			this.tbInfo.Location = new System.Drawing.Point( 728, 3 );
			this.tbInfo.Name = "tbInfo";
			this.tbInfo.Size = new System.Drawing.Size( 174, 20 );
			this.tbInfo.TabIndex = 7;
			// 
			// lblInfo
			// 
			this.lblInfo.AutoSize = true;
			this.lblInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblInfo.Location = new System.Drawing.Point( 697, 0 );
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size( 25, 26 );
			this.lblInfo.TabIndex = 6;
			this.lblInfo.Text = "Info";
			this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 8;
			this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.tableLayoutPanel.Controls.Add( this.lblConnection, 0, 0 );
			this.tableLayoutPanel.Controls.Add( this.tbInfo, 7, 0 );
			this.tableLayoutPanel.Controls.Add( this.tbConnection, 1, 0 );
			this.tableLayoutPanel.Controls.Add( this.lblInfo, 6, 0 );
			this.tableLayoutPanel.Controls.Add( this.lblProject, 2, 0 );
			this.tableLayoutPanel.Controls.Add( this.tbEvent, 5, 0 );
			this.tableLayoutPanel.Controls.Add( this.tbProject, 3, 0 );
			this.tableLayoutPanel.Controls.Add( this.lblEvent, 4, 0 );
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point( 0, 0 );
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 1;
			this.tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.tableLayoutPanel.Size = new System.Drawing.Size( 905, 26 );
			this.tableLayoutPanel.TabIndex = 0;
			// 
			// EventFilterControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.tableLayoutPanel );
			this.Name = "EventFilterControl";
			this.Size = new System.Drawing.Size( 905, 26 );
			this.tableLayoutPanel.ResumeLayout( false );
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout( false );
		}

		#endregion

		private System.Windows.Forms.Label lblConnection;
		private System.Windows.Forms.TextBox tbConnection;
		private System.Windows.Forms.TextBox tbProject;
		private System.Windows.Forms.Label lblProject;
		private System.Windows.Forms.TextBox tbEvent;
		private System.Windows.Forms.Label lblEvent;
		private System.Windows.Forms.TextBox tbInfo;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
	}
}
