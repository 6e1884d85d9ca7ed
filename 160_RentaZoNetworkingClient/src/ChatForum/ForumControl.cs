/*
 * Shows a paged, read-only chat forum in an embedded web browser and lets the user post to it over
 * a remoting connection. Choosing a server fetches a proxy, the user name and the forum list;
 * choosing a forum reads its message count; CreateForumPage then fetches one page and renders it
 * as HTML. The shared fields `server`, `currentForum`, `total` and `lastpoz` carry that state
 * between the handlers. Page links are caught in the browser's Navigating event and turned back
 * into page offsets. Once a server is set, a one-minute timer redraws the first page whenever the
 * message count changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.ChatForum;
using ForumInfo = RentaZo.Networking.Common.Forum.ForumInfo;

using System.Timers;

namespace RentaZo.Networking.Client.ChatForum
{
	[RentaZoLocalizedAttribute()]
    public class ForumControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set false in the constructor and true by posting, connecting, choosing a forum, paging
        /// or refreshing; the timer refresh does not set it, and nothing in this class resets it.
        /// </summary>
        public bool WasAnyUserActivity;

        /// <summary>
        /// Messages per page, used both for the server fetch size and for turning page numbers into
        /// start offsets.
        /// </summary>
        const int PAGESIZE = 10;
        IForumServer server;
        String userName;
        ForumInfo currentForum;
        /// <summary>
        /// Message count of the current forum; it drives the header and how many page links are
        /// drawn.
        /// </summary>
        int total;
        /// <summary>
        /// Start offset of the page on display, kept so a resize can redraw the same page.
        /// </summary>
        int lastpoz;
        /// <summary>
        /// Delegate to CreateForumPage for BeginInvoke; it is created only outside design time.
        /// </summary>
        private RedrawPageHandler OnReDrawPage;
        private System.Timers.Timer timer;

        string htmlPrologue;
        string htmlEpilogue;
        /// <summary>
        /// Holds the most recently constructed instance; the timer callback refreshes the instance that owns the timer.
        /// </summary>
        private static ForumControl tempForumControl;
        private IContainer components;
        private GroupBox groupBox1;
        private Button btn_Post;
        private Label label2;
        private TextBox txt_message;
        private WebBrowser wbr_MainDisplay;
        private ComboBox cmb_Forum;
        private Button btn_Refresh;
        private RentaZo.Controls.ServerConnectControl serverConnectControl1;
        private Panel panel1;

        public ForumControl()
        {
            this.InitializeComponent();
            this.WasAnyUserActivity = false;
            lastpoz = 0;

            tempForumControl = this;

            // At design time the localizer, the server event and the redraw delegate are skipped,
            // so the designer runs without them.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                OnReDrawPage = new RedrawPageHandler(this.CreateForumPage);
                RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
                serverConnectControl1.ServerSelected += new RentaZo.Controls.ServerConnectControl.ServerSelectedDelegate(serverConnectControl1_ServerSelected);
                serverConnectControl1.ShowMyComputer = false;
            }
            this.initHtml();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            btn_Post.BackColor = SystemColors.Control;
            btn_Refresh.BackColor = SystemColors.Control;
        }

        /// <summary>
        /// Because this hides rather than overrides, the unsubscribe runs only when called through
        /// a ForumControl reference; calls through IDisposable or Control reach only Dispose(bool).
        /// Removing with a new delegate works because delegates compare equal by target and method.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            serverConnectControl1.ServerSelected -= new RentaZo.Controls.ServerConnectControl.ServerSelectedDelegate(serverConnectControl1_ServerSelected);
        }

        /// <summary>
        /// Resets to a disconnected, disabled state first; with a null name it stays that way and
        /// the display is not redrawn.
        /// </summary>
        public void InitForumControl(string serverName)
        {
            EnableControls(false);
            server = null;
            currentForum = null;
            cmb_Forum.Enabled = false;

            if (serverName != null)
            {
                serverConnectControl1.ServerAddress = serverName;
                // Calls the connect control's refresh handler directly, as if its button had been
                // clicked.
                serverConnectControl1.btnRefresh_Click(null, null);

                // The timer is made once per control; later calls reuse the running one.
                if (timer == null)
                {
                    timer = new System.Timers.Timer(60000); // 60 seconds
                    timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
                    timer.AutoReset = true;
                    // With SynchronizingObject set to the control, Elapsed is marshalled to the UI
                    // thread, so the handler may touch controls.
                    timer.SynchronizingObject = this;
                    timer.Enabled = true;
                }

            }
        }

        /// <summary>
        /// Static handler that gets its control back from the timer's SynchronizingObject rather
        /// than from a captured instance.
        /// </summary>
        private static void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            ForumControl ctl = ((System.Timers.Timer)source).SynchronizingObject as ForumControl;
            if (ctl != null)
            {
                ctl.TimedRefesh();
            }
        }

        /// <summary>
        /// Redraws the first page only when the count has changed, so an idle forum is not
        /// re-rendered every minute; any exception, including when no server or forum is set, is
        /// ignored so the timer keeps running.
        /// </summary>
        private void TimedRefesh()
        {
            try
            {
                int NewTotal = server.GetNumberOfMessages(currentForum.ID);
                if (total != NewTotal)
                {
                    total = NewTotal;
                    CreateForumPage(0);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the fixed HTML head and stylesheet; the header, message and time classes match
        /// the markup AddPost writes.
        /// </summary>
        private void initHtml()
        {
            htmlPrologue = @"<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN\'
'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>
<html xmlns='http://www.w3.org/1999/xhtml' xml:lang='en'>
<head>
  <meta http-equiv='Content-Type' content='text/html; charset=UTF-8' />
  <title>RentaZo Chat</title>
  <style type='text/css'>
    body {
      background: white;
      font-family: verdana, arial, sans-serif;
      font-size: 8pt;
    }
    div#main {
      width: 340px;
      margin-left: auto;
      margin-right: auto;
      border: 1px solid black;
      padding: 8px;
    }
    table {
      border-collapse: collapse;
      width: 100%;
      margin-bottom: 12pt;
    }
    td {
      padding: 3px;
    }
    tr.header td {
      background: #cccc09;
      color: #500000;
    }
    tr.message td {
      background:  #f1f1e2;
    }
    tr.system td {
      color: red;
    }
    td.time {
      text-align: right;
    }
    a {
      text-decoration: none;
    }
  </style>
</head>

<body>
";

            htmlEpilogue = "</body>\n</html>\n";
        }

        /// <summary>
        /// Returns true on success, including when the server lists no forums; then the combo stays
        /// empty and nothing is redrawn.
        /// </summary>
        bool serverConnectControl1_ServerSelected(string serverAddress)
        {
            try
            {
                server = (IForumServer)RemotingClientHelper.Instance.GetObject( typeof( IForumServer ), serverAddress, "ForumServer" );
                userName = server.GetUserName();
                List< ForumInfo > list = server.ListForumsForCaller();
                cmb_Forum.Items.Clear();
                if (list.Count > 0)
                {
                    foreach (ForumInfo forum in list)
                    {
                        cmb_Forum.Items.Add(forum);
                    }
                    cmb_Forum.Enabled = true;
                    // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so
                    // the handler is called by hand; because the combo is sorted, this picks the
                    // first forum in sorted order.
                    cmb_Forum.SelectedIndex = 0;

                    cmb_Forum_SelectionChangeCommitted(this, null);
                }
            }
            catch
            {
                // Any failure clears the connection and forum, then draws the "no valid forum"
                // page.
                server = null;
                EnableControls(false);
                cmb_Forum.Enabled = false;
                currentForum = null;
                this.CreateForumPage(0);
                return false;
            }

            return true;
        }

        private void EnableControls(bool val)
        {
            // One chained assignment gives the message box and both buttons the same state.
            txt_message.Enabled = btn_Post.Enabled = btn_Refresh.Enabled = val;
        }

		private void groupBox1_Resize(object sender, EventArgs e)
		{
            // The browser panel reaches the Post button's right edge and stops 4 pixels above it;
            // the text box stops 4 pixels left of the button.
            panel1.Size = new Size(btn_Post.Right - panel1.Left, btn_Post.Top - panel1.Top - 4);

            txt_message.Size = new Size(btn_Post.Left - txt_message.Left - 4, txt_message.Height);
            cmb_Forum.Size = new Size(btn_Post.Right - cmb_Forum.Left, cmb_Forum.Size.Height);

			try
			{
				// The redraw of the current page is queued until after layout; exceptions, such as
				// when no window handle exists yet, are ignored.
				this.BeginInvoke(OnReDrawPage, new object [] { lastpoz });
			}
			catch
			{
			}
		}

        /// <summary>
        /// Matches by forum ID among the loaded items; with no match nothing changes.
        /// </summary>
        public void SelectForum(Guid forumID)
        {
            foreach (ForumInfo itm in this.cmb_Forum.Items)
            {
                if (itm.ID == forumID)
                {
                    cmb_Forum.SelectedItem = itm;
                    cmb_Forum_SelectionChangeCommitted(this, null);

                    return;
                }
            }
        }

        private ForumInfo GetcurrentForum()
        {
            return (ForumInfo)cmb_Forum.SelectedItem;
        }

        private void btn_Post_Click(object sender, EventArgs e)
        {
            // An empty message is ignored without contacting the server.
            if (txt_message.Text == "")
            {
                return;
            }

            try
            {
                WasAnyUserActivity = true;
                ForumMessage m = new ForumMessage(userName, txt_message.Text);
                server.PostMessage(m, currentForum.ID);
                // The count is read again after posting so the header and page links include the
                // new message.
                total = server.GetNumberOfMessages(currentForum.ID);
                txt_message.Text = "";
                CreateForumPage(0);
                txt_message.Focus();
            }
            catch
            {
				// On failure the typed text is kept so the user can retry.
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("Forum.PostFailure"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btn_Connect_Click(object sender, EventArgs e)
        {
            InitForumControl(serverConnectControl1.ServerAddress);
            WasAnyUserActivity = true;
        }

        /// <summary>
        /// Sender and message text are HTML-encoded before insertion; the time uses the current
        /// culture's short date and time formats.
        /// </summary>
        private void AddPost(StringBuilder sb, ForumMessage fm)
        {
            sb.Append("<table><tr class='header'><td class='sender'>");
            sb.Append(System.Net.WebUtility.HtmlEncode(fm.Sender));
            sb.Append("</b></td><td class='time'>");
            sb.Append(fm.PostTime.ToShortDateString() + " - " + fm.PostTime.ToShortTimeString());
            sb.Append("</td></tr><tr class='message'><td colspan='2'>");
            sb.Append(System.Net.WebUtility.HtmlEncode(fm.Message));
            sb.Append("</td></tr></table>\n");
        }

        /// <summary>
        /// Each link ends in a slash and the one-based page number, which the Navigating handler
        /// parses back.
        /// </summary>
        private void AddPageRef(StringBuilder sb, int x)
        {
            sb.Append(" <a href=\"http://local/" + x.ToString() + "\">" + x.ToString() + "</a> ");
        }

        /// <summary>
        /// `start` is a zero-based message offset. If the fetch throws, an error box appears and
        /// the display is left as it was. With a forum set but no server, the placeholder message
        /// is drawn as a post under the forum header.
        /// </summary>
        private void CreateForumPage(int start)
        {
            List<ForumMessage> l = null;

            try
            {
                if (currentForum != null && server != null)
                {
                    l = server.GetForumMessages(currentForum.ID, start, PAGESIZE);
                }
                else
                {
                    l = new List<ForumMessage>();
                    ForumMessage fm = new ForumMessage("", RentaZoResourceManager.Instance.GetString("Forum.InvalidForum"));
                    l.Add(fm);
                    start = 0;
                }
            }
            catch
            {
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("Forum.CommFailure"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(htmlPrologue);
            if (currentForum == null)
            {
                sb.Append(RentaZoResourceManager.Instance.GetString("Forum.NoValidForumSelected"));
                this.EnableControls(false);
            }
            else
            {
                this.EnableControls(true);
                // Only a successful render with a forum updates the remembered offset.
                lastpoz = start;
                sb.Append(string.Format(RentaZoResourceManager.Instance.GetString("Forum.ForumHeader"), System.Net.WebUtility.HtmlEncode(currentForum.Name), total));
                sb.Append("<br /><br />");
                sb.Append(string.Format(RentaZoResourceManager.Instance.GetString("Forum.Pages")));
                if (start == 0)
                {
                    sb.Append("<b>");
                }
                AddPageRef(sb, 1);
                if (start == 0)
                {
                    sb.Append("</b>");
                }
                // Page 1 is always drawn, then one more link per full page below total. Example:
                // total 25 gives x=1 (10<25) and x=2 (20<25) but not x=3, so pages 1|2|3; start 10
                // bolds page 2.
                for (int x = 1; x * PAGESIZE < total; x++)
                {
                    sb.Append("|");
                    if (start == x * PAGESIZE)
                    {
                        sb.Append("<b>");
                    }
                    AddPageRef(sb, x + 1);
                    if (start == x * PAGESIZE)
                    {
                        sb.Append("</b>");
                    }
                }
                sb.Append("<br /><hr /><br />");
                for (int x = 0; x < l.Count; x++)
                {
                    AddPost(sb, l[x]);
                }
            }
            sb.Append(htmlEpilogue);
            // Assigning DocumentText replaces the whole page in the browser.
            wbr_MainDisplay.DocumentText = sb.ToString();
        }

        private void cmb_Forum_SelectionChangeCommitted(object sender, EventArgs e)
        {
            WasAnyUserActivity = true;
            // If reading the count fails, the forum is cleared so the page shows the "no valid
            // forum" text.
            currentForum = GetcurrentForum();
            try
            {
                total = server.GetNumberOfMessages(currentForum.ID);
            }
            catch
            {
                total = 0;
                currentForum = null;
            }
            this.CreateForumPage(0);
        }

        private void wbr_MainDisplay_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            string s = e.Url.OriginalString;
            // Assigning DocumentText itself navigates to about:blank; the length and "blank" tests
            // let that load through and act only on page links.
            if (s != null && s.Length > 8 && s.IndexOf("blank") == -1)
            {
                try
                {
                    // Takes the text after the last slash as the page number: "/3" gives start
                    // (3-1)*10 = 20. Text that is not a number throws, and the navigation then
                    // goes ahead uncancelled.
                    s = s.Substring(s.LastIndexOf('/') + 1);
                    int x = Convert.ToInt32(s);
                    this.CreateForumPage((x - 1) * PAGESIZE);
                    // Cancelling keeps the browser from leaving the rendered page.
                    e.Cancel = true;
                    WasAnyUserActivity = true;
                }
                catch
                {
                }
            }
        }

        private void btn_Refresh_Click(object sender, EventArgs e)
        {
            try
            {
                WasAnyUserActivity = true;
                total = server.GetNumberOfMessages(currentForum.ID);
            }
            catch
            {
                // Unlike a failed forum selection, the forum stays selected, so the header shows a
                // count of zero.
                total = 0;
            }
            CreateForumPage(0);
        }

        private void txt_message_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyValue 13 is the Enter key, so Ctrl+Enter posts the message.
            if (e.Control && e.KeyValue == 13) // key up when ctrl pressed
            {
                this.btn_Post_Click(this, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The timer is disposed here so no tick reaches a disposed control.
            if (disposing && timer != null)
            {
                timer.Dispose();
                timer = null;
            }
            if (disposing && tempForumControl == this)
            {
                tempForumControl = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.panel1 = new Panel();
            this.wbr_MainDisplay = new WebBrowser();
            this.serverConnectControl1 = new RentaZo.Controls.ServerConnectControl();
            this.btn_Refresh = new Button();
            this.cmb_Forum = new ComboBox();
            this.txt_message = new TextBox();
            this.btn_Post = new Button();
            this.label2 = new Label();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.groupBox1.AutoSize = true;
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.serverConnectControl1);
            this.groupBox1.Controls.Add(this.btn_Refresh);
            this.groupBox1.Controls.Add(this.cmb_Forum);
            this.groupBox1.Controls.Add(this.txt_message);
            this.groupBox1.Controls.Add(this.btn_Post);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(592, 465);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Forum window";
            this.groupBox1.Resize += new EventHandler(this.groupBox1_Resize);
            this.panel1.BorderStyle = BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.wbr_MainDisplay);
            this.panel1.Location = new Point(8, 52);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(576, 344);
            this.panel1.TabIndex = 21;
            this.wbr_MainDisplay.AllowWebBrowserDrop = false;
            this.wbr_MainDisplay.Dock = DockStyle.Fill;
            this.wbr_MainDisplay.Location = new Point(0, 0);
            this.wbr_MainDisplay.MinimumSize = new Size(20, 20);
            this.wbr_MainDisplay.Name = "wbr_MainDisplay";
            this.wbr_MainDisplay.ScriptErrorsSuppressed = true;
            this.wbr_MainDisplay.Size = new Size(572, 340);
            this.wbr_MainDisplay.TabIndex = 16;
            this.wbr_MainDisplay.Navigating += new WebBrowserNavigatingEventHandler(this.wbr_MainDisplay_Navigating);
            this.serverConnectControl1.Location = new Point(8, 12);
            this.serverConnectControl1.Name = "serverConnectControl1";
            this.serverConnectControl1.ServerAddress = "";
            this.serverConnectControl1.Size = new Size(296, 38);
            this.serverConnectControl1.TabIndex = 20;
            this.btn_Refresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn_Refresh.Location = new Point(492, 428);
            this.btn_Refresh.Name = "btn_Refresh";
            this.btn_Refresh.Size = new Size(92, 24);
            this.btn_Refresh.TabIndex = 19;
            this.btn_Refresh.Text = "&Refresh";
            this.btn_Refresh.UseVisualStyleBackColor = true;
            this.btn_Refresh.Click += new EventHandler(this.btn_Refresh_Click);
            this.cmb_Forum.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmb_Forum.FormattingEnabled = true;
            this.cmb_Forum.Location = new Point(372, 20);
            this.cmb_Forum.Name = "cmb_Forum";
            this.cmb_Forum.Size = new Size(212, 21);
            this.cmb_Forum.Sorted = true;
            this.cmb_Forum.TabIndex = 18;
            this.cmb_Forum.SelectionChangeCommitted += new EventHandler(this.cmb_Forum_SelectionChangeCommitted);
            this.txt_message.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txt_message.Location = new Point(8, 400);
            this.txt_message.Multiline = true;
            this.txt_message.Name = "txt_message";
            this.txt_message.ScrollBars = ScrollBars.Vertical;
            this.txt_message.Size = new Size(480, 60);
            this.txt_message.TabIndex = 17;
            this.txt_message.KeyUp += new KeyEventHandler(this.txt_message_KeyUp);
            this.btn_Post.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn_Post.Location = new Point(492, 400);
            this.btn_Post.Name = "btn_Post";
            this.btn_Post.Size = new Size(92, 24);
            this.btn_Post.TabIndex = 15;
            this.btn_Post.Text = "&Post";
            this.btn_Post.UseVisualStyleBackColor = true;
            this.btn_Post.Click += new EventHandler(this.btn_Post_Click);
            this.label2.Location = new Point(304, 20);
            this.label2.Name = "label2";
            this.label2.Size = new Size(68, 20);
            this.label2.TabIndex = 10;
            this.label2.Text = "&Forum";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "ForumControl";
            this.Size = new Size(592, 465);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
