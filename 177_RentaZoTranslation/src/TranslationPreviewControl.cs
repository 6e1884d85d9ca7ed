/*
 * Shows HTML previews of translated documents in web browser controls and lets the host highlight,
 * rewrite and receive clicks on single segment parts. SetPreviewSource loads one .htmlp file or
 * every .htmlp file of a folder; each file is rendered through a BrowserForm, and every span with
 * a segpartID attribute is recorded in segmentparts with its browser and the HTML around its
 * placeholder. HighlightSegpartList and SetSegpartText then work on those recorded elements,
 * switching the visible browser through DisplayBrowser, while Document_Click maps a click back to
 * a segpartID and raises SegmentPartClicked. Browsers collected in segmentparts are disposed by
 * Cleanup, not by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using RentaZo.Common;
using System.Threading;
using RentaZo.TranslationMemory;
using System.ComponentModel;
using RentaZo.Controls;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

namespace RentaZo.Translation
{
	[RentaZoLocalized]
	public class TranslationPreviewControl : UserControl
	{

        #region Events in the design window
        /// <summary>
        /// This delegate is called when a user clicks on a high-lighted segment
        /// in the context preview.
        /// </summary>
        /// <param name="segpartID"></param>
        public delegate void SegmentPartClickedHandler(int segpartID);
		private IContainer components;
		private WebBrowser webBrowserControl;


		private SegmentPartClickedHandler segmentPartClicked;
        /// <summary>
        /// This event is fired when a used clicks on a high-lighted segment
        /// in the context preview.
        /// </summary>
		public event SegmentPartClickedHandler SegmentPartClicked
		{
			// Handlers are added and removed under a lock on the control instance.
			add { lock (this) segmentPartClicked += value; }
			remove { lock (this) segmentPartClicked -= value; }
		}
		

		/// <summary>
		/// Raised with this control as argument whenever the mouse moves over a loaded preview
		/// document.
		/// </summary>
		private MouseOverControlEventHandler mouseOverControl;
		public event MouseOverControlEventHandler MouseOverControl
		{
			add { lock (this) mouseOverControl += value; }
			remove { lock (this) mouseOverControl -= value; }
		}

	        #endregion
	
        /// <summary>
        /// Disposes the shown browser and every not yet disposed browser in the table, then drops
        /// the table and forces a collection; the IsDisposed check skips the shown browser when it
        /// is also a table entry. Afterwards hasValidContent is false until a new source is set.
        /// </summary>
        public void Cleanup()
        {
            if( displayedbrowser != null )
                displayedbrowser.Dispose();
            if( segmentparts == null )
                return;
            foreach (SegpartDescriptor d in segmentparts.Values)
            {
                if (!d.myBrowser.IsDisposed)
                    d.myBrowser.Dispose();
            }
            segmentparts = null;
            GC.Collect();
        }

	#region Members

        /// <summary>
        /// Maps each segpartID attribute value to its span element, the browser holding it and the
        /// HTML around its placeholder; null before a source is loaded and after Cleanup.
        /// </summary>
        protected System.Collections.Generic.Dictionary<int, SegpartDescriptor> segmentparts;
		/// <summary>
		/// The browser currently placed in Controls; DisplayBrowser swaps it.
		/// </summary>
		protected WebBrowser displayedbrowser;
		private bool targetLangRightToLeft;
		private bool alignHighlightToTheTop;
        /// <summary>
        /// Shared by all instances: a 2x2 minimized form placed off screen, shown before each file
        /// is loaded and hidden once a whole folder is processed.
        /// </summary>
        private static Form f;
	#endregion

		public TranslationPreviewControl()
		{
			InitializeComponent();
            // Set before DisplayError so DisplayBrowser finds the built-in browser already shown
            // and only the message is written into it.
            displayedbrowser = webBrowserControl;	
			
			// Show error
            string Msg = RentaZoResourceManager.Instance.GetString("TranslationControl.NoPreview");
                      
			DisplayError(Msg);
			webBrowserControl.AllowNavigation = false;


		}
		/// <summary>
		/// When false, HighlightSegpartList still outlines elements and switches browsers but does
		/// not scroll.
		/// </summary>
		public bool ScrollToElementEnabled = true;
        /// <summary>
        /// Elements outlined by the last HighlightSegpartList call, in request order; null when
        /// nothing is highlighted.
        /// </summary>
        protected List<HtmlElement> currentHighlightList;

		#region Event handlers

               private void Document_MouseMove( object sender , HtmlElementEventArgs e )
        {
            if ( mouseOverControl != null )
                mouseOverControl( this );
        }
	

	
		#endregion

        #region Initialization

		/// <summary>
		/// Only designer components are released here; browsers kept in segmentparts go through
		/// Cleanup.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.webBrowserControl = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();
			// 
			// webBrowserControl
			// 
			this.webBrowserControl.AllowNavigation = false;
			this.webBrowserControl.AllowWebBrowserDrop = false;
			this.webBrowserControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowserControl.Location = new System.Drawing.Point( 0 , 0 );
			this.webBrowserControl.MinimumSize = new System.Drawing.Size( 20 , 20 );
			this.webBrowserControl.Name = "webBrowserControl";
			this.webBrowserControl.ScriptErrorsSuppressed = true;
			this.webBrowserControl.Size = new System.Drawing.Size( 433 , 307 );
			this.webBrowserControl.TabIndex = 0;
			// 
			// TranslationPreviewControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F , 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.webBrowserControl );
			this.Name = "TranslationPreviewControl";
			this.Size = new System.Drawing.Size( 433 , 307 );
			this.ResumeLayout( false );
		}

	#endregion
		#region Public methods

		/// <summary>
		/// 
		/// </summary>
		/// <param name="path"></param>
		public void SetPreviewSource( string path , bool sourceLangRightToLeft , bool targetLangRightToLeft , bool alignHighlightToTheTop)
		{
			// Stored even when path is null, so it still applies to later highlight calls.
			this.alignHighlightToTheTop = alignHighlightToTheTop;
			if( path == null )
			{
				return;
			}
			// The extension check is exact and case-sensitive. A .htmlp file starts a fresh table,
			// a folder fills a fresh table from all its top-level .htmlp files, and any other path
			// keeps the existing table.
			if( System.IO.Path.GetExtension( path ) == ".htmlp" )
			{
				BuildDescriptorTableForFile( path , false , sourceLangRightToLeft , targetLangRightToLeft );
			}
			else if( System.IO.Directory.Exists( path ) )
			{
	            BuildDescriptorTableForDir( path , sourceLangRightToLeft , targetLangRightToLeft );
			}
			// Only the browser of the first entry in dictionary enumeration order is shown; other
			// browsers appear when a highlight targets their elements.
			if( hasValidContent )
			{
				foreach( int key in segmentparts.Keys )
				{
					DisplayBrowser( segmentparts[ key ].myBrowser );
					break;
				}
			}
		}

        /// <summary>
        /// True only when at least one span with a segpartID has been registered.
        /// </summary>
        public bool hasValidContent
        {
            get { return segmentparts != null && segmentparts.Count > 0; }
        }

		#endregion

		#region Private methods
		/// <summary>
		/// Assigning an empty DocumentText gives a browser without a document one to open; the
		/// written text then replaces whatever it showed before.
		/// </summary>
		protected void SetBrowserText( WebBrowser br , string text )
		{
			if( br.Document == null )
				br.DocumentText = "";

			br.Document.OpenNew( false );
			br.Document.Write( text );
		}
		
		/// <summary>
		/// A disposed browser leads to the no-preview message and an emptied table, whose entries
		/// would point into it. Otherwise the new browser replaces the old one in Controls and is
		/// sized to the client area.
		/// </summary>
		protected void DisplayBrowser( WebBrowser br )
		{
			if(displayedbrowser==br) return;
			if(br.IsDisposed)
			{
				string Msg = RentaZoResourceManager.Instance.GetString("TranslationControl.NoPreview");
				DisplayError(Msg);
				if(segmentparts!=null)
				{				
					segmentparts.Clear();
				}	
				return;

			}
			this.SuspendLayout();
			this.Controls.Remove(displayedbrowser);
			this.Controls.Add(br);
			br.Size = ClientSize;
			this.ResumeLayout(false);
			displayedbrowser = br;
		}

		private void DisplayError( string ErrorText )
		{
			// The text goes into the HTML unescaped, which lets callers pass markup such as the
			// <br/> separators used below.
			string message = "<HTML><BODY><H2><CENTER>" + ErrorText + "</CENTER></H2></BODY></HTML>";
			SetBrowserText( webBrowserControl , message );
			DisplayBrowser( webBrowserControl);
		}


		/// <summary>
		/// 
		/// </summary>
		/// <param name="directoryName"></param>
		protected void BuildDescriptorTableForDir( string directoryName , bool sourceLangRightToLeft , bool targetLangRightToLeft )
		{
			// Only this method stores the target direction in the field that
			// BuildCurrentDescriptorTable reads for every span's dir attribute.
			this.targetLangRightToLeft = targetLangRightToLeft;
			segmentparts = new Dictionary<int, SegpartDescriptor>();
			// Subfolders are not searched.
			string[] filenames = System.IO.Directory.GetFiles( directoryName , "*.htmlp" , System.IO.SearchOption.TopDirectoryOnly );
			foreach( string filename in filenames )
			{
				BuildDescriptorTableForFile( filename , true , sourceLangRightToLeft , targetLangRightToLeft );
			}
			if (f != null) f.Hide();
		}

		protected void BuildDescriptorTableForFile( string filename , bool addResultToCurrentSegpartTable , bool sourceLangRightToLeft , bool targetLangRightToLeft )
		{
			// Single-file loads start a new table; folder loads pass true so each file adds to the
			// table created in BuildDescriptorTableForDir.
			if( !addResultToCurrentSegpartTable )
			{
				segmentparts = new Dictionary<int, SegpartDescriptor>();
			}
			try
			{
				// VSTO-Hack
                if (f == null)
                {
                    f = new Form();
                }
				f.Location = new Point(-30,-30);
				f.Size = new Size(2,2);
				f.StartPosition = FormStartPosition.Manual;
				f.WindowState = FormWindowState.Minimized;
				f.ShowInTaskbar = false;
				f.Show();
				f.Focus();
								
				// When the two directions differ, a mirrored copy with extension .htmlq is written
				// once beside the source and reused on later loads; when they match, the .htmlp
				// file is used as it is.
				if( sourceLangRightToLeft != targetLangRightToLeft )
				{
					string filenameWithDifferentExt = System.IO.Path.ChangeExtension( filename , "htmlq" );
					if( !System.IO.File.Exists( filenameWithDifferentExt ) )
					{
						// Read and written back as UTF-8.
						System.IO.StreamReader sr = new System.IO.StreamReader( filename , System.Text.Encoding.UTF8 );
						string htmlcode = sr.ReadToEnd();
						sr.Close();
						if( sourceLangRightToLeft && !targetLangRightToLeft )
						{
							htmlcode = SetDirForHTMLElement( htmlcode , "ltr" );
							// Case-sensitive whole-word replacement over the whole file, text
							// included, not only attributes.
							htmlcode = Regex.Replace( htmlcode , @"\brtl\b" , "ltr" );
							// Only the exact forms rtl and RTL are matched; mixed case such as Rtl
							// stays.
							htmlcode = Regex.Replace( htmlcode , @"\bRTL\b" , "ltr" );
							htmlcode = htmlcode.Replace( "text-align:right" , "text-align:left" );
						}
						else if( !sourceLangRightToLeft && targetLangRightToLeft )
						{
							htmlcode = SetDirForHTMLElement( htmlcode , "rtl" );
							htmlcode = Regex.Replace( htmlcode , @"\bltr\b" , "rtl" );
							htmlcode = Regex.Replace( htmlcode , @"\bLTR\b" , "rtl" );
							htmlcode = htmlcode.Replace( "text-align:left" , "text-align:right" );
						}
						

						System.IO.StreamWriter sw = new System.IO.StreamWriter( filenameWithDifferentExt , false , System.Text.Encoding.UTF8 );
						sw.Write( htmlcode );
						sw.Close();
					}
					filename = filenameWithDifferentExt;
				}
				// Dropping the last character turns .htmlp or .htmlq into .html, e.g. doc.htmlq
				// becomes doc.html; an existing .html file is reused, not overwritten.
				string newFilename = filename.Substring( 0 , filename.Length - 1 );
				if( !System.IO.File.Exists( newFilename ) )
				{
					System.IO.File.Copy( filename , newFilename );
				}

				BrowserForm form = new BrowserForm( "file://" + newFilename , targetLangRightToLeft );

				// A set ErrorMessage or HadTimeOut selects the error page, and the timeout text
				// takes precedence over the error message.
				if( form.ErrorMessage != null || form.HadTimeOut )
				{
					string msg = RentaZoResourceManager.Instance.GetString( "TranslationControl.NoPreview.Exception" );
					if (form.HadTimeOut)
						msg += "<br/>" + RentaZoResourceManager.Instance.GetString("TranslationControl.NoPreview.Timeout");
					else
						msg += "<br/>" + form.ErrorMessage;
					DisplayError( msg );
				}
				else
				{
					// The form's browser is taken over: navigation is blocked and every Navigating
					// cancelled, clicks and mouse moves are routed to this control, and its spans
					// are registered.
					WebBrowser br = form.webBrowser1;
					br.Dock = DockStyle.Fill;

					br.AllowNavigation = false;
					br.Navigating += new WebBrowserNavigatingEventHandler( webBrowser_Navigating );
					br.Document.Click += new HtmlElementEventHandler( Document_Click );
                    br.Document.MouseMove +=new HtmlElementEventHandler(Document_MouseMove);
					
					BuildCurrentDescriptorTable( br ); 
				}
				// The form is closed and disposed on both the error and the success path.
				form.Close();
				form.Dispose();
			}
			catch( Exception ex )
			{
				// Any failure, file I/O included, shows the error page naming the file (the .htmlq
				// name once a mirrored copy is in use) and the exception message.
				String str = RentaZoResourceManager.Instance.GetString("TranslationControl.NoPreview.Exception");

				string msg = str;

				msg  = msg+"<br/>" + filename;
				msg = msg+"<br/>" + ex.Message;
				DisplayError( msg );
			}				
		}

		/// <summary>
		/// Expects a tag that starts with "&lt;html". An existing dir= value up to the next space
		/// or '&gt;' is replaced by the quoted dir, otherwise dir is inserted right after
		/// "&lt;html". Example: &lt;html dir=rtl&gt; with ltr finds dir= at 6, the scan stops at
		/// '&gt;' at 13, the 3 characters from 10 are replaced, giving &lt;html dir="ltr"&gt;.
		/// </summary>
		private string SetDirElementFromString( string s , string dir )
		{
			int start = s.ToLower(CultureInfo.InvariantCulture).IndexOf( "dir=" );
			if( start > -1 )
			{
				int end = start + 4;
				while( s[ end ] != ' ' && s[ end ] != '>' )
				{
					++end;
					if( end >= s.Length )
						break;
				}
				start += 4;
				end -= start;
				s = s.Remove( start , end ).Insert( start , "\"" + dir + "\"" );
			}
			else
			{
				s = s.Insert( 5 , " dir=\"" + dir + "\"" );
			}
			return s;
		}
	
		/// <summary>
		/// Finds the first "&lt;html" case-insensitively, cuts out that tag through its closing
		/// '&gt;', rewrites its dir and splices it back; text without "&lt;html" comes back
		/// unchanged.
		/// </summary>
		private string SetDirForHTMLElement( string s , string dir )
		{
			int start = s.ToLower(CultureInfo.InvariantCulture).IndexOf( "<html" );
			if( start == -1 )
				return s;
			
			int end = start;
			while( s[ end ] != '>' )
			{
				end++;
			}
			end++;
			
			string htmlHeader = SetDirElementFromString( s.Substring( start , end - start ) , dir );
			return s.Substring( 0 , start ) + htmlHeader + s.Substring( end );
		}

		private void webBrowser_Navigating( object sender , WebBrowserNavigatingEventArgs e )
		{
			// Every navigation is cancelled, so clicking a link never leaves the loaded preview.
			e.Cancel = true;
		}

		/// <summary>
		/// Walks up from the clicked element to the nearest SPAN; if that span has no segpartID,
		/// its direct parent is tried once before the ID is parsed and the event raised. Nothing is
		/// done without a subscriber.
		/// </summary>
		private void Document_Click(object sender, HtmlElementEventArgs e)
		{
			if (segmentPartClicked == null)
			{
				return;
			}

			HtmlDocument doc = (HtmlDocument)sender;
			HtmlElement cursorElement = doc.GetElementFromPoint( e.ClientMousePosition );
			while( cursorElement != null )
			{
				if( cursorElement.TagName.ToUpper( CultureInfo.InvariantCulture ) == "SPAN" )
				{
					break;
				}
				cursorElement = cursorElement.Parent;
			}
			if( cursorElement == null )
			{
				return;
			}
			string attrStr = cursorElement.GetAttribute( "segpartID" );
			if( attrStr == "" || attrStr == null )
			{
				cursorElement = cursorElement.Parent;
				if( cursorElement == null )
				{
					return;
				}
				attrStr = cursorElement.GetAttribute( "segpartID" );
				if( attrStr == "" || attrStr == null )
				{
					return;
				}
			}
			int idx = int.Parse( attrStr );
			segmentPartClicked( idx );
		}

		protected void RemoveHighlight( HtmlElement he )
		{
			// Matches every style entry containing "border", which covers all three entries
			// HighlightSegpart appends.
			he.Style = RemoveStyleEntry( he.Style , "border" );
		}

		/// <summary>
		/// Returns the style lowercased, with each entry containing name removed up to and
		/// including its ';' and one following space; an entry with no ';' after it cuts the string
		/// off there. Example: "color:red; border:1px; width:2" with "border" gives "color:red;
		/// width:2". Null comes back as null.
		/// </summary>
		protected string RemoveStyleEntry( string original , string name )
		{
			if( original == null )
				return original;

			original = original.ToLower( CultureInfo.InvariantCulture );
			while( true )
			{
				int borderstart = original.IndexOf( name );
				if( borderstart < 0 )
				{
					return original;
				}
				else
				{
					int borderend = borderstart + name.Length;
					while( borderend < original.Length ) 
					{ 
						if( original[ borderend++ ] == ';' )
							break;
					}

					if( borderend == original.Length )
					{
						return original.Substring( 0 , borderstart );
					}
					else
					{
						if( original[ borderend ] == ' ' )
							borderend++;

						original = original.Substring( 0 , borderstart ) + original.Substring( borderend );
					}
				}
			}
		}



		/// <summary>
		/// Returns false when nothing is loaded, the element is missing or the assignment throws,
		/// and true for an unknown ID, which counts as nothing to update. New content is wrapped in
		/// the prefix and postfix kept from the original placeholder.
		/// </summary>
		public bool SetSegpartText( int segpartIdx , string newContent )
		{
			if( segmentparts == null )
			{
				return false;
			}
			if( !segmentparts.ContainsKey( segpartIdx ) )
			{
				return true;
			}
			try
			{
				SegpartDescriptor sp = segmentparts[ segpartIdx ];
				if( sp.hElement == null ) return false;
                sp.hElement.InnerHtml = sp.prefixHTML + newContent + sp.postfixHTML;
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// When the request names the same elements in the same order and their browser is already
		/// shown, nothing changes. Otherwise old outlines are removed, an empty list clears the
		/// state, and each known ID is outlined, unknown IDs being skipped; the first outlined
		/// element is scrolled to and its browser shown.
		/// </summary>
		public void HighlightSegpartList( List<int> idxList )
		{
			if( segmentparts == null )
			{
				return;
			}

			if( currentHighlightList != null )
			{
				bool sameAsLast = true;
				if( currentHighlightList.Count == idxList.Count )
				{ 
					for( int i = 0 ; i < idxList.Count ; ++i )
					{
						if( !segmentparts.ContainsKey( idxList[ i ] ) || segmentparts[ idxList[ i ] ].hElement != currentHighlightList[ i ] )
						{
							sameAsLast = false;
							break;
						}
					}
				}
				else
				{
					sameAsLast = false;
				}

				if( idxList.Count > 0 )
				{
					// sameAsLast being true guarantees idxList[0] is in the table here.
					if( sameAsLast && displayedbrowser == segmentparts[ idxList[ 0 ] ].myBrowser )
					{
						return;
					}
				}

				foreach( HtmlElement he in currentHighlightList )
				{
					RemoveHighlight( he );
				}
				if( idxList.Count == 0 )
				{
					currentHighlightList = null;
					return;
				}
			}

			// Must exist before HighlightSegpart runs, because it appends to this list.
			currentHighlightList = new List<HtmlElement>();
			HtmlElement firstElement = null;
			WebBrowser firstBrowser = null;
			foreach( int i in idxList )
			{
				HtmlElement he = HighlightSegpart( i );
				if( firstElement == null && he != null )
				{
					firstElement = he;
					firstBrowser = segmentparts[ i ].myBrowser;
				}
			}
			if( firstElement != null )
			{
				if( ScrollToElementEnabled )
				{
					// Top alignment uses ScrollIntoView; otherwise the window scrolls to 35 pixels
					// above the element's offset top, e.g. offset 500 scrolls to 465.
					if( alignHighlightToTheTop )
						firstElement.ScrollIntoView( true );
					else
						firstBrowser.Document.Window.ScrollTo( new Point( 0 , firstElement.OffsetRectangle.Top - 35 ) );
				}
				DisplayBrowser( firstBrowser );
			}

		}
	
		/// <summary>
		/// Appends a 1px solid red border to the element's inline style and records the element;
		/// returns null for an unknown ID or when nothing is loaded.
		/// </summary>
		protected HtmlElement HighlightSegpart( int segpartIdx )
		{
			if( segmentparts == null )
			{
				return null;
			}
			if( !segmentparts.ContainsKey( segpartIdx ) )
			{
				return null;
			}
			
			HtmlElement current = segmentparts[ segpartIdx ].hElement;
			string style = current.Style;
			style += "border-style:solid;border-color:red;border-width:1px;";
			current.Style = style;

			currentHighlightList.Add( current );

			return current;
		}

		/// <summary>
		/// Every span gets the target direction as dir, even those without segpartID. For tagged
		/// spans the inner HTML is split around "LAB" plus the ID digits: ID 12 in
		/// "&lt;b&gt;LAB12&lt;/b&gt;" finds LAB at 3, prefix "&lt;b&gt;", postfix from 3+3+2=8,
		/// "&lt;/b&gt;". With LAB absent or at position 0, both parts are empty. The first span per
		/// ID wins, and a failing span is skipped.
		/// </summary>
		protected void BuildCurrentDescriptorTable( WebBrowser browser )
		{
			string fullhtml = browser.DocumentText;

			HtmlElementCollection elements = browser.Document.GetElementsByTagName( "span" );
			foreach( HtmlElement el in elements)
			{
				try
				{
					el.SetAttribute( "dir" , targetLangRightToLeft ? "rtl" : "ltr" );
					string attrStr = el.GetAttribute( "segpartID" );
					if( attrStr == null || attrStr.Length == 0 )
					{
						continue;
					}
					int attrNr = int.Parse( attrStr );
			
					SegpartDescriptor d = new SegpartDescriptor();
					d.myBrowser = browser;
					d.hElement = el;

					int idx = el.InnerHtml.IndexOf( "LAB" );
					if( idx > 0 )
					{
						d.prefixHTML = el.InnerHtml.Substring( 0 , idx );
						idx += 3 + attrNr.ToString().Length;
						d.postfixHTML = el.InnerHtml.Substring( idx );
					}
					else
					{
						d.prefixHTML = d.postfixHTML = "";
					}
					if( !segmentparts.ContainsKey( attrNr ) )
					{
						segmentparts.Add( attrNr , d );
					}
					// Strips border entries from each registered span, so outlines come only from
					// HighlightSegpart.
					RemoveHighlight( el );
				}
				catch
				{
				}
			}
		}
	
		#endregion
	}
}
