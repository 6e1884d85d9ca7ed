/*
 * A wizard page base with two panes: a left panel for the page's own controls and a right
 * WebBrowser help pane, split by a fixed splitter. Derived pages call SetHtmlPage with a snippet
 * name. GetSnippet looks the snippet up in the resource language or falls back to the culture-free
 * one, and setHtmlBody wraps it in a styled HTML head sized to the screen DPI and UI language. The
 * move flags, step counts and the DataChanged, JumpToPrev and JumpToNext events are what an owner
 * of the page reads, and derived pages change or raise them through the protected helpers.
 * FinalSave and Undo throw unless a derived page overrides them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Project.Logic;
using RentaZo.Translation;
using RentaZo.Project;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// The two pages below derive from this class and add their own controls to leftPanel on top of
	/// the split layout built in InitializeComponent.
	/// </summary>
	[NonLocalized]
	public class StWizBaseControl : UserControl
	{
		#region Instance fields

		private System.ComponentModel.IContainer components;
		protected GradientPanel leftPanel;
		protected Label lblTopText;
		protected System.Windows.Forms.WebBrowser browserPanel;
		protected System.Windows.Forms.SplitContainer splitContainer;

		/// <summary>
		/// Both step counts default to 1. Only StepsToPrevPage has a public setter, so a derived
		/// page changes the next-step count only through this field. The goodbye page sets
		/// stepsToPrevPage to 2.
		/// </summary>
		protected int stepsToNextPage = 1;
		protected int stepsToPrevPage = 1;

		/// <summary>
		/// Set by the Language Terminal pages from the outcome of their last sign-in.
		/// </summary>
		protected bool loginSuccess;

		#endregion Instance fields

		#region Instance ctor

		/// <summary>
		/// Only builds the layout; no HTML is loaded until a derived page calls SetHtmlPage.
		/// </summary>
		public StWizBaseControl()
		{
			InitializeComponent();
		}

		#endregion Instance ctor

		#region Properties

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public int StepsToNextPage
		{
			get { return stepsToNextPage; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public int StepsToPrevPage
		{
			get { return this.stepsToPrevPage; }
			set { stepsToPrevPage = value; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public string HelpFileName { get; set; }

		/// <summary>
		/// These are plain public fields, so assigning one raises nothing. A change reaches
		/// DataChanged listeners only if onDataChanged, disableMove or enableMove is called
		/// afterwards.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public bool IsUndoPossible = true;

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public bool NextEnabled = true;

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public bool PrevEnabled = true;

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public bool FinishEnabled = true;

		#endregion Properties

		#region Event handling

		/// <summary>
		/// All three events pass the page itself as their only argument.
		/// </summary>
		public delegate void DataChangedHandler( StWizBaseControl control );
		public event DataChangedHandler DataChanged;

		public delegate void JumpToPrevHandler( StWizBaseControl control );
		public virtual event JumpToPrevHandler JumpToPrev;

		public delegate void JumpToNextHandler( StWizBaseControl control );
		public virtual event JumpToNextHandler JumpToNext;

		#endregion Event handling

		#region Private methods
		/// <summary>
		/// The snippet text goes straight after the generated head, so any body element has to come
		/// from the snippet itself.
		/// </summary>
		protected void SetHtmlPage( string htmlSnippetName )
		{
			string body = GetSnippet( htmlSnippetName );
			setHtmlBody( body );
		}
		
		private void setHtmlBody( string body )
		{
			// These are the base pixel sizes for paragraph text and for the emphasis class, both
			// scaled by zoomRatio below.
			int fontSize = 16;
			int fontSizeEmph = 19;

			// check if the system uses IE6 compatibility mode for browser rendering => Multiplier of the original font sizes needs to be calculated
			// the DPI = DotPerInch often helps to determine it...
			float dpiX;
			float dpiY;
			// The screen's DPI: the page's own graphics would make its window before the wizard takes the page in, and
			// under Mono a window made without its parent never draws once shown.
			using ( var graphics = Graphics.FromHwnd( IntPtr.Zero ) )
			{
				dpiX = graphics.DpiX;
				dpiY = graphics.DpiY;
			}
			// The scale is the larger axis DPI divided by 96, and a zero DPI on either axis keeps
			// 1. For example, 144×144 DPI gives 1.5, so 16px becomes 24px and 19px becomes
			// (int)28.5 = 28px. 120×96 DPI gives 1.25.
			float zoomRatio = ((dpiX * dpiY) != 0) ? (Math.Max( dpiX, dpiY ) / 96.0f) : 1;
			
			// check if the language is one of those where nonetheless string longer than normal.
			String lang = UserApplicationData.Instance.CurrentUILanguage;

			if ( lang == "fr" || lang == "hu" || lang == "pl" || lang == "ru" )
			{
				// These are two pixels smaller before scaling; at a scale of 1.5 they give 21px
				// and (int)25.5 = 25px.
				fontSize = 14;
				fontSizeEmph = 17;
			}

			// for the vertical scroll to disappear in IE6 compatibility mode, it is also important to specify the ContainerSize adequately!
			String htmlheader = @"<!DOCTYPE HTML PUBLIC ""-//W3C//DTD HTML 4.01 Transitional//EN\"" ""http://www.w3.org/TR/html4/loose.dtd\"">
                <html>
                    <head>
                        <title></title>
                        <style type=""text/css"">
                            html
                            {
                            height: 100%;
                            overflow: hidden;
                            padding: 6px;
                            background: #eff3f5; /* Old browsers */
                            background: -moz-linear-gradient(top, #eff3f5 0%, #d0dae1 100%); /* FF3.6+ */
                            background: -webkit-gradient(linear, left top, left bottom, color-stop(0%,#eff3f5), color-stop(100%,#d0dae1)); /* Chrome,Safari4+ */
                            background: -webkit-linear-gradient(top, #eff3f5 0%,#d0dae1 100%); /* Chrome10+,Safari5.1+ */
                            background: -o-linear-gradient(top, #eff3f5 0%,#d0dae1 100%); /* Opera 11.10+ */
                            background: -ms-linear-gradient(top, #eff3f5 0%,#d0dae1 100%); /* IE10+ */
                            background: linear-gradient(to bottom, #eff3f5 0%,#d0dae1 100%); /* W3C */
                            filter: progid:DXImageTransform.Microsoft.gradient( startColorstr='#eff3f5', endColorstr='#d0dae1',GradientType=0 ); /* IE6-9 */
                            }
                            body
                            {
                                overflow:hidden;
                            }
                            p {
                                font-family: ""Segoe UI"", Verdana, sans-serif;
                                color: #92A8B9;
                                font-size: " + ( (int)(fontSize * zoomRatio) ).ToString() + @"px;
                                margin: 0 0 7px 0;
                            }
                            p.normal {
                                font-family: ""Segoe UI"", Verdana, sans-serif;
                                color: #92A8B9;
                                font-size: " + ( (int)(fontSize * zoomRatio) ).ToString() + @"px;
                                margin: 0 0 7px 0;
                            }
                            p.empty {
                                font-size: 3px;
                            }
                            .text-emphasis
                            {
                                font-size: " + ( (int)(fontSizeEmph * zoomRatio) ).ToString() + @"px;
                                font-weight: bold;
                                color: #92A8B9;
                            }
                            a:link
                            {
                                color: #92A8B9;
                                text-decoration: underline;
                            }
                            a:visited
                            {
                                color: #455C6D;
                                text-decoration: underline;
                            }
                        </style>
                    </head>";
			String footer = "</html>";
			// A null snippet concatenates as empty, leaving a page with only the styled head.
			String html = htmlheader + body + footer;
			// Setting DocumentText loads through about:blank, which browserPanel_Navigating lets
			// through.
			browserPanel.DocumentText = html;
			// Mono's WebBrowser has no engine and shows nothing: there the page's own controls take the help pane's room.
			splitContainer.Panel2Collapsed = Type.GetType( "Mono.Runtime" ) != null;

		}


		#endregion PrivateMethods

		#region Protected methods

		// Will be overridden by derived classes.
		protected virtual void ArrangeControls() { }

		/// <summary>
		/// A non-English resource language first tries the culture-specific snippet, and any
		/// exception there is swallowed. A null or empty result then falls back to the culture-free
		/// snippet. English goes straight to that fallback, and exceptions from it reach the
		/// caller.
		/// </summary>
		protected string GetSnippet( string snippetName )
		{
			string currentLang = RentaZoResourceManager.Instance.ResLanguage;

			string res = null;
			if ( currentLang != "en" )
			{
				try
				{
					res = HtmlSnippetBuilder.LoadSnippet( snippetName, RentaZoResourceManager.Instance.ResCulture );
				}
				catch
				{
				}
			}
			if ( string.IsNullOrEmpty( res ) )
			{
				res = HtmlSnippetBuilder.LoadSnippet( snippetName, null );
			}

			return res;
		}

		/// <summary>
		/// Turns all three move flags off together and raises DataChanged so listeners reread them;
		/// enableMove is the exact inverse. A page that needs only one flag changed must set that
		/// field itself and then call onDataChanged.
		/// </summary>
		protected void disableMove()
		{
			NextEnabled = false;
			PrevEnabled = false;
			FinishEnabled = false;
			if ( DataChanged != null )
			{
				DataChanged( this );
			}
		}

		protected void enableMove()
		{
			NextEnabled = true;
			PrevEnabled = true;
			FinishEnabled = true;
			if ( DataChanged != null )
			{
				DataChanged( this );
			}
		}

		/// <summary>
		/// Raises the event with this page; with no subscriber nothing happens.
		/// </summary>
		protected void onJumpToPrev()
		{
			if ( JumpToPrev != null )
			{
				JumpToPrev( this );
			}
		}

		protected void onJumpToNext()
		{
			if ( JumpToNext != null )
			{
				JumpToNext( this );
			}
		}

		protected void onDataChanged()
		{
			if ( DataChanged != null )
			{
				DataChanged( this );
			}
		}

		/// <summary>
		/// Starts a Language Terminal sign-in in the background; OnLoginFinished receives the result.
		/// Returns false when the sign-in could not be started (another request is still running).
		/// </summary>
		protected bool LTLogin( string userName, string password )
		{
			RentaZo.Controls.LanguageTerminal.User.LanguageTerminalAccountManager accountManager =
				RentaZo.Controls.LanguageTerminal.User.LanguageTerminalAccountManager.Instance;
			// Only one request may run at a time. While one is pending this returns false without
			// calling Login, and OnLoginFinished is not called for that attempt.
			if ( accountManager.IsPendingRequest )
			{
				return false;
			}
			// OnLoginFinished is passed as the callback; derived pages override it to read the
			// result.
			accountManager.Login( userName, password, this.OnLoginFinished );
			return true;
		}

		/// <summary>
		/// Called on the UI thread when a sign-in started by LTLogin ends.
		/// </summary>
		internal virtual void OnLoginFinished( RentaZo.Controls.LanguageTerminal.User.LoginResult loginResult )
		{
		}

		#endregion Protected methods

		#region Public methods

		/// <summary>
		/// OnNext and OnBack both default to true. The ignore-list page keeps this OnNext.
		/// </summary>
		public virtual bool OnNext()
		{
			return true;
		}

		public virtual bool OnBack()
		{
			return true;
		}

		/// <summary>
		/// FinalSave and Undo have no usable default: calling either on a page that does not
		/// override it throws NotImplementedException. Both pages below override both.
		/// </summary>
		public virtual bool FinalSave()
		{
			throw new NotImplementedException( "StWizBaseControl.FinalSave has to be overridden." );
		}

		public virtual void Undo()
		{
			throw new NotImplementedException( "StWizBaseControl.Undo has to be overridden." );
		}

		#endregion Public methods

		#region Event handling (overrides)

		/// <summary>
		/// Only forwards to the base; ArrangeControls is not called from here.
		/// </summary>
		protected override void OnResize( EventArgs e )
		{
			base.OnResize( e );
		}

		/// <summary>
		/// Every navigation other than about:blank is cancelled and its URL is handed to
		/// Process.Start. Links in the help pane therefore open outside the wizard instead of
		/// replacing the page.
		/// </summary>
		private void browserPanel_Navigating( object sender, WebBrowserNavigatingEventArgs e )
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
			this.browserPanel = new System.Windows.Forms.WebBrowser();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.leftPanel = new RentaZo.Controls.GradientPanel();
			this.lblTopText = new System.Windows.Forms.Label();
			( (System.ComponentModel.ISupportInitialize)( this.splitContainer ) ).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.leftPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// browserPanel
			// 
			this.browserPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.browserPanel.Location = new System.Drawing.Point( 0, 0 );
			this.browserPanel.MinimumSize = new System.Drawing.Size( 20, 20 );
			this.browserPanel.Name = "browserPanel";
			this.browserPanel.ScrollBarsEnabled = false;
			this.browserPanel.Size = new System.Drawing.Size( 311, 420 );
			this.browserPanel.TabIndex = 4;
			this.browserPanel.TabStop = false;
			this.browserPanel.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler( this.browserPanel_Navigating );
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.IsSplitterFixed = true;
			this.splitContainer.Location = new System.Drawing.Point( 0, 0 );
			this.splitContainer.Name = "splitContainer";

			this.splitContainer.Panel1.Controls.Add( this.leftPanel );
			this.splitContainer.Panel2.Controls.Add( this.browserPanel );
			this.splitContainer.Size = new System.Drawing.Size( 716, 420 );
			this.splitContainer.SplitterDistance = 440;
			this.splitContainer.SplitterWidth = 1;
			this.splitContainer.TabIndex = 5;
			// 
			// leftPanel
			// 
			this.leftPanel.AutoScroll = true;
			this.leftPanel.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 239 ) ) ) ), ( (int)( ( (byte)( 243 ) ) ) ), ( (int)( ( (byte)( 245 ) ) ) ) );
			this.leftPanel.BackEndColor = System.Drawing.SystemColors.ControlLight;
			this.leftPanel.BackStartColor = System.Drawing.SystemColors.ControlDark;
			this.leftPanel.Controls.Add( this.lblTopText );
			this.leftPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.leftPanel.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Start;
			this.leftPanel.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.leftPanel.Location = new System.Drawing.Point( 0, 0 );
			this.leftPanel.Name = "leftPanel";
			this.leftPanel.Size = new System.Drawing.Size( 404, 420 );
			this.leftPanel.TabIndex = 3;
			// 
			// lblTopText
			// 
			this.lblTopText.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.lblTopText.BackColor = System.Drawing.Color.Transparent;
			this.lblTopText.Font = new System.Drawing.Font( "Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 238 ) ) );
			this.lblTopText.Location = new System.Drawing.Point( 8, 20 );
			this.lblTopText.Name = "lblTopText";
			this.lblTopText.Size = new System.Drawing.Size( 388, 60 );
			this.lblTopText.TabIndex = 0;
			// 
			// StWizBaseControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add( this.splitContainer );
			this.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 238 ) ) );
			this.Name = "StWizBaseControl";
			this.Size = new System.Drawing.Size( 716, 420 );
			this.splitContainer.Panel1.ResumeLayout( false );
			this.splitContainer.Panel2.ResumeLayout( false );
			( (System.ComponentModel.ISupportInitialize)( this.splitContainer ) ).EndInit();
			this.splitContainer.ResumeLayout( false );
			this.leftPanel.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#endregion Component Designer generated code
	}
}
