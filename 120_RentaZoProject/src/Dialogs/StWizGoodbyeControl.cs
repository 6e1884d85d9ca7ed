/*
 * This is the final wizard page. It shows a localized goodbye text in its own browser inside the
 * left panel, and the goodbye help snippet in the inherited help pane. Localized texts are applied
 * in the constructor, and init runs only outside the designer. Every move hook just succeeds, Undo
 * does nothing, and FinalSave saves nothing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Utils.Gui.CommonControls;
using Bridarix.Utils;
using RentaZo.Project.Logic;
using RentaZo.Utils.Gui;



namespace RentaZo.Project.Dialogs
{
	public class StWizGoodbyeControl : StWizBaseControl
	{
		#region Instance fields

		private System.ComponentModel.IContainer components;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkStartGuide;
		private System.Windows.Forms.WebBrowser webBrowser;

		#endregion Instance fields

		#region Instance ctor

		public StWizGoodbyeControl()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

			if ( DesignHelper.IsDesigning() )
			{
				return;
			}

			init();
		}

		#endregion Instance ctor

		#region Private methods
		private void init()
		{
			// Back goes two steps, as read through StepsToPrevPage, and undo is turned off for
			// this page.
			stepsToPrevPage = 2;
			IsUndoPossible = false;
			// This page uses a small head of its own, not the DPI-scaled one from setHtmlBody:
			// fixed 12pt text and the same link colours.
			string htmlheader = "<head><style  type=\"text/css\">html { background-color:#EFF3F5; font: 12pt Segoe UI, Verdana;}" +
							   "                           a:link\r\n                            {\r\n                                color: #92A8B9;\r\n                                text-decoration: underline;\r\n                            }\r\n                            a:visited\r\n                            {\r\n                                color: #455C6D;\r\n                                text-decoration: underline;\r\n                            }</style></head>";
			String header = "<html>" + htmlheader + "<body><p>";
			// The snippet is wrapped in a single paragraph; a null snippet leaves that paragraph
			// empty.
			String body = GetSnippet( "x_st_wiz_goodbye_text" );
			String footer = "</p></body></html>";
			webBrowser.DocumentText = header + body + footer;
			SetHtmlPage( "x_st_wiz_goodbye" );
		}

		#endregion Private methods

		#region Event handling (overrides)
		public override bool OnNext()
		{
			return true;
		}

		public override bool OnBack()
		{
			return true;
		}

		public override void Undo()
		{
		}

		public override bool FinalSave()
		{
			return true;
		}

		/// <summary>
		/// This follows the same rule as the base help pane: only about:blank loads here, and any
		/// other URL is cancelled and passed to Process.Start.
		/// </summary>
		private void webBrowser_Navigating( object sender, WebBrowserNavigatingEventArgs e )
		{

			if ( !( e.Url.AbsoluteUri.Equals( "about:blank" ) ) )
			{
				e.Cancel = true;
				Process.Start( e.Url.AbsoluteUri );
			}

		}


		#endregion Event handling (overrides)

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lnkStartGuide = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.webBrowser = new System.Windows.Forms.WebBrowser();
			this.leftPanel.SuspendLayout();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// leftPanel
			// 
			this.leftPanel.Controls.Add( this.webBrowser );
			this.leftPanel.Controls.SetChildIndex( this.webBrowser, 0 );
			this.leftPanel.Controls.SetChildIndex( this.lblTopText, 0 );
			// 
			// lblTopText
			// 
			this.lblTopText.Size = new System.Drawing.Size( 424, 56 );
			// 
			// lnkStartGuide
			// 
			this.lnkStartGuide.Font = new System.Drawing.Font( "Verdana", 8.25F );
			this.lnkStartGuide.ForeColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 192 ) ) ) ) );
			this.lnkStartGuide.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkStartGuide.LinkColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 192 ) ) ) ) );
			this.lnkStartGuide.Location = new System.Drawing.Point( 8, 84 );
			this.lnkStartGuide.Name = "lnkStartGuide";
			this.lnkStartGuide.Size = new System.Drawing.Size( 355, 16 );
			this.lnkStartGuide.TabIndex = 7;
			this.lnkStartGuide.TabStop = true;
			this.lnkStartGuide.Text = "Read the Quick Start Guide";
			// 
			// webBrowser
			// 
			this.webBrowser.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.webBrowser.Location = new System.Drawing.Point( 12, 64 );
			this.webBrowser.MinimumSize = new System.Drawing.Size( 20, 20 );
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.ScrollBarsEnabled = false;
			this.webBrowser.Size = new System.Drawing.Size( 416, 316 );
			this.webBrowser.TabIndex = 1;
			this.webBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler( this.webBrowser_Navigating );
			// 
			// StWizGoodbyeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "StWizGoodbyeControl";
			this.leftPanel.ResumeLayout( false );
			this.splitContainer.Panel1.ResumeLayout( false );
			this.splitContainer.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#endregion Component Designer generated code
	}
}
