namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Summary description for AlignmentControlEx.
	/// </summary>
	partial class AlignmentControlEx
	{
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				metaControl.EditClicked -= onEditClicked;
				metaControl.KeywordsApplyClicked -= onApplyClicked;
                metaControl.FinishedCheckedChanged -= onFinishedCheckedChanged;
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( AlignmentControlEx ) );
			this.metaControl = new RentaZo.ReferenceDocuments.AlignmentMetaControl();
			this.m_ExportToTM = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStripAlignmentGrid.Items.AddRange(
				new System.Windows.Forms.ToolStripItem[]
				{
					this.m_ExportToTM,
				});
			//
			// metaControl
			//
			this.metaControl.Anchor =
				(
					(System.Windows.Forms.AnchorStyles)
					(
						(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right
					)
				);
			this.metaControl.BackColor = System.Drawing.Color.FromArgb( ( (System.Byte)( 240 ) ), ( (System.Byte)( 240 ) ), ( (System.Byte)( 240 ) ) );
			this.metaControl.EditButtonVisible = true;
			this.metaControl.Location = new System.Drawing.Point( 0, 0 );
			this.metaControl.Name = "metaControl";
			this.panel.Controls.Add( this.metaControl );
			this.metaControl.EditClicked += onEditClicked;
			this.metaControl.KeywordsApplyClicked += onApplyClicked;
            this.metaControl.FinishedCheckedChanged += onFinishedCheckedChanged;
            // 
            // m_ExportToTM
            // 
            this.m_ExportToTM.Image = ( (System.Drawing.Image)( resources.GetObject( "m_ExportToTM.Image" ) ) );
            this.m_ExportToTM.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ExportToTM.Name = "m_ExportToTM";
            this.m_ExportToTM.ShortcutKeyDisplayString = "";
            this.m_ExportToTM.Size = new System.Drawing.Size(205, 22);
            this.m_ExportToTM.Text = "Export to TM";
		}
		#endregion
	}
}
