namespace RentaZo.Controls.Discussion
{
	partial class HostedTopicsViewControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Integration.ElementHost ehTopicsView;

		private void InitializeComponent()
		{
			this.ehTopicsView = new System.Windows.Forms.Integration.ElementHost();
			this.SuspendLayout();
			// 
			// ehTopicsView
			// 
			this.ehTopicsView.BackColor = System.Drawing.Color.Transparent;
			this.ehTopicsView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ehTopicsView.Location = new System.Drawing.Point( 0, 0 );
			this.ehTopicsView.Name = "ehTopicsView";
			this.ehTopicsView.Size = new System.Drawing.Size( 640, 437 );
			this.ehTopicsView.TabIndex = 0;
			this.ehTopicsView.Text = "elementHost1";
			this.ehTopicsView.Child = null;
			// 
			// HostedTopicsViewControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.ehTopicsView );
			this.Name = "HostedTopicsViewControl";
			this.Size = new System.Drawing.Size( 640, 437 );
			this.ResumeLayout( false );
		}
	}
}
