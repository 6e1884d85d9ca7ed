/*
 * Hosts a Chromium browser that shows a web page for creating or editing a termbase entry. Each
 * static Show method checks the web address, builds a relative page path and opens the form. If
 * the server supports token login, a URL with the token is loaded. Otherwise the user name and
 * password hash are posted to the full address. The edit page on a token server is shown with
 * ShowDialog; all other paths disable the parent window and pump messages until the form is
 * disposed. An address ending in success=true or success=false, or closing the form, closes every
 * form tracked by AddTBEntryFormManager, and the browser's cookies are deleted on closing.
 */
using CefSharp;
using CefSharp.WinForms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Chromium;
using RentaZo.Security;
using RentaZo.Termbase.GUI.Edit;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using HttpUtility = System.Web.HttpUtility;

namespace RentaZo.Termbase.GUI
{
    [ComVisible(true)]
    public class QTermWebBrowserForm : Form
    {
        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private LinkLabelEx lcmdCreateInmemoQ;
        private ChromiumWebBrowser webBrowser;

        /// <summary>
        /// Only the static Show methods create this form. CEF is initialized before
        /// InitializeComponent, which creates the ChromiumWebBrowser. The form is registered with
        /// AddTBEntryFormManager, whose CloseAllForms the address and close handlers call.
        /// </summary>
        private QTermWebBrowserForm()
        {
            ChromiumInitializer.Init();

            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            AddTBEntryFormManager.RegisterQTermTBEntryForm(this);

            // set up form to not show the link switching to normal terms form at the beginning
            ShowHideSwitchToAddNormalTermLink(false);
            // Set here, before either Show method loads a page, so it applies from the first
            // navigation.
            webBrowser.LifeSpanHandler = new WebBrowserLifeSpanHandler();
        }

        public void ShowHideSwitchToAddNormalTermLink(bool show)
        {
            this.lcmdCreateInmemoQ.Visible = show;
        }

        /// <summary>
        /// Returns false only when the address fails validation, after a warning box; every other
        /// path returns true whether or not the entry was saved.
        /// </summary>
        public static bool ShowEditEntryPage(string miroNexAddress, Guid guid, string tbName, int id, string srcLangCode, string trgLangCode, string rentaZoServerUrl, Guid? projectGuid)
        {
            if (!AuthTokenHelper.MiroNexAddressIsValid(miroNexAddress))
            {
                ShowInvalidMiroNexAddressMessageBox();
                return false;
            }

            using (QTermWebBrowserForm form = new QTermWebBrowserForm())
            {
                form.Height = 740;
                form.Width = 820;

                string encodedTBName = HttpUtility.UrlEncode(tbName);

                bool serverIsForTermbaseAuth = AuthTokenHelper.ServerSupportsAuthTokenLogin(rentaZoServerUrl);
                // With token login the authenticated URL is loaded and the form is shown modally.
                // Otherwise credentials are posted and the form runs modelessly below.
                if (serverIsForTermbaseAuth)
                {
                    string entryEditRelativeUrl = GetEntryEditRelativePath(guid, id, srcLangCode, trgLangCode, projectGuid, encodedTBName);
                    var url = AuthTokenHelper.GetMQWebUrlWithAuthToken(rentaZoServerUrl, miroNexAddress, entryEditRelativeUrl);

                    form.webBrowser.Load(url);
                    // ShowDialog blocks until the form closes, so this path needs no manual
                    // disabling of the parent.
                    form.ShowDialog();
                    return true;
                }

                // Disabling the parent and then showing the form modelessly acts like a modal
                // dialog, while the loop below keeps messages flowing to the browser.
                ThreadParentFormHelper.CurrentThreadsParentForm.Enabled = false;

                form.Show(ThreadParentFormHelper.CurrentThreadsParentForm);
                {
                    // use the webaddress of rentaZo that is connected to the current server, as the web address can change before login
                    miroNexAddress = AuthTokenHelper.TransformLegacyMiroNexAddress(miroNexAddress, rentaZoServerUrl);

                    string entryEditRelativeUrl = GetEntryEditRelativePath(guid, id, srcLangCode, trgLangCode, projectGuid, encodedTBName);

                    // Trailing slashes are trimmed from the address before it is joined with the
                    // relative path.
                    string completeUrl = $"{miroNexAddress.TrimEnd('/')}/{entryEditRelativeUrl}";

                    var waitTask = form.webBrowser.WaitForInitialLoadAsync();
                    // Waits at most 3 seconds for the browser's first load; if that load hasn't
                    // finished by then, the post is sent anyway.
                    Task.WaitAny(waitTask, Task.Delay(TimeSpan.FromSeconds(3)));

                    form.webBrowser.PostData(completeUrl, CreatePostData(rentaZoServerUrl), "application/x-www-form-urlencoded");

                    // Closing a modeless form disposes it, so this loop pumps messages every 50 ms
                    // until the user or an address handler closes the form. Only then is the
                    // parent re-enabled.
                    do
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(50);
                    }
                    while (!form.IsDisposed);
                }
                ThreadParentFormHelper.CurrentThreadsParentForm.Enabled = true;
            }
            return true;
        }

        public static bool ShowCreateEntryPage(string miroNexAddress, Guid guid, string term1, string term2, string lang1, string lang2, string rentaZoServerUrl, Guid? projectGuid, bool projectHasMixedTBs)
        {
            if (!AuthTokenHelper.MiroNexAddressIsValid(miroNexAddress))
            {
                ShowInvalidMiroNexAddressMessageBox();
                return false;
            }

            // The terms are URL-encoded once, up front, so both branches build the path from the
            // encoded values.
            term1 = HttpUtility.UrlEncode(term1);
            term2 = HttpUtility.UrlEncode(term2);

            using (QTermWebBrowserForm form = new QTermWebBrowserForm())
            {
                if (projectHasMixedTBs)
                {
                    form.ShowHideSwitchToAddNormalTermLink(true);
                }

                form.Text = RentaZoResourceManager.Instance.GetString("QTermWebBrowserForm.CreateQTermEntry.Text");;

                // The extra 20 pixels fit the 20-pixel link row, which is visible only for mixed
                // termbases; 450 equals the form's MinimumSize height.
                form.Height = projectHasMixedTBs ? 470 : 450;
                form.Width = 820;

                bool serverIsForTermbaseAuth = AuthTokenHelper.ServerSupportsAuthTokenLogin(rentaZoServerUrl);
                // Unlike the edit page, this token path still shows the form modelessly and runs
                // the same message loop.
                if (serverIsForTermbaseAuth)
                {
                    string createEntryRelativeUrl = GetEntryCreateRelativePath(guid, term1, term2, lang1, lang2, projectGuid);
                    string url = AuthTokenHelper.GetMQWebUrlWithAuthToken(rentaZoServerUrl, miroNexAddress, createEntryRelativeUrl);

                    form.webBrowser.Load(url);
                }

                ThreadParentFormHelper.CurrentThreadsParentForm.Enabled = false;

                form.Show(ThreadParentFormHelper.CurrentThreadsParentForm);
                {
                    if (!serverIsForTermbaseAuth)
                    {
                        // use the webaddress of rentaZo that is connected to the current server, as the web address can change before login
                        miroNexAddress = AuthTokenHelper.TransformLegacyMiroNexAddress(miroNexAddress, rentaZoServerUrl);

                        string createEntryRelativeUrl = GetEntryCreateRelativePath(guid, term1, term2, lang1, lang2, projectGuid);
                        string completeUrl = $"{miroNexAddress.TrimEnd('/')}/{createEntryRelativeUrl}";

                        var waitTask = form.webBrowser.WaitForInitialLoadAsync();
                        Task.WaitAny(waitTask, Task.Delay(TimeSpan.FromSeconds(3)));

                        form.webBrowser.PostData(completeUrl, CreatePostData(rentaZoServerUrl), "application/x-www-form-urlencoded");
                    }

                    do
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(50);
                    }
                    while (!form.IsDisposed);
                }
                ThreadParentFormHelper.CurrentThreadsParentForm.Enabled = true;
            }
            return true;
        }

        private static void ShowInvalidMiroNexAddressMessageBox()
        {
            string caption = RentaZoResourceManager.Instance.GetString("EditQtermEntry.WebAddressIsUnknown.Caption");
            string text = RentaZoResourceManager.Instance.GetString("EditQtermEntry.WebAddressIsUnknown.Message");
            MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private static string GetEntryEditRelativePath(Guid guid, int id, string srcLangCode, string trgLangCode, Guid? projectGuid, string encodedTBName)
        {
            // A null projectGuid gives an empty prid (…&prid=&locale=…), and locale is the current
            // resource language.
            return $"/EntryEdit.aspx?guid={guid}&id={id}&lang={srcLangCode}&lang2={trgLangCode}&tbName={encodedTBName}&prid={projectGuid?.ToString() ?? ""}&locale={Bridarix.Utils.Application.ResourceMgr.Instance.ResLanguage}";
        }

        private static string GetEntryCreateRelativePath(Guid guid, string term1, string term2, string lang1, string lang2, Guid? projectGuid)
        {
            return $"/EntryCreate.aspx?guid={guid}&term={term1}&term2={term2}&lang={lang1}&lang2={lang2}&prid={projectGuid?.ToString() ?? ""}&locale={Bridarix.Utils.Application.ResourceMgr.Instance.ResLanguage}";
        }

        private static byte[] CreatePostData(string rentaZoServerUrl)
        {
            // The body is form-urlencoded: userName and passwordHash for the given server, each
            // value URL-encoded and then turned into UTF-8 bytes. This matches the content type
            // passed to PostData.
            string postData = string.Format(@"userName={0}&passwordHash={1}",
                HttpUtility.UrlEncode(ClientSessionManager.Instance.GetUserName(rentaZoServerUrl)),
                HttpUtility.UrlEncode(ClientSessionManager.Instance.GetPasswordHash(rentaZoServerUrl)));
            byte[] postDataBytes = Encoding.UTF8.GetBytes(postData);
            return postDataBytes;
        }

        private void webBrowser_AddressChanged(object sender, AddressChangedEventArgs e)
        {
            // EndsWith means the success flag has to be the last part of the URL; any other
            // navigation is ignored.
            bool successAddress = e.Address.EndsWith("success=true");
            bool failureAddress = e.Address.EndsWith("success=false");

            if (!(successAddress || failureAddress))
            {
                return;
            }

            // Only a success address records the qterm dialog as the last one accepted; a failure
            // address closes the forms without it.
            if (successAddress)
            {
                AddTBEntryFormManager.LastDialogOKed = AddTBEntryFormManager.CreateEntryDialogType.qterm;
            }

            // CefSharp raises AddressChanged off the WinForms UI thread, so the close is
            // marshalled onto the parent form's thread.
            ThreadParentFormHelper.CurrentThreadsParentForm.SyncInvoke(new Action(() =>
            {
                AddTBEntryFormManager.CloseAllForms();
            }));
        }

        private void QTermWebBrowserForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing this form by any route also closes the other forms the manager tracks.
            AddTBEntryFormManager.CloseAllForms();
        }

        private void lcmdCreateInmemoQ_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Switches to the regular entry form; the link is visible only when
            // ShowCreateEntryPage ran for a project with mixed termbases.
            AddTBEntryFormManager.ShowNormalForm();
        }

        private void QTermWebBrowserForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cookies are deleted here, while the browser still exists, before the form is
            // disposed.
            webBrowser.GetCookieManager().DeleteCookies();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The browser fills row 0, which takes all spare height, and the link sits in the
        /// auto-sized row 1 below it. AddressChanged, FormClosing, FormClosed and LinkClicked are
        /// wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.lcmdCreateInmemoQ = new LinkLabelEx();
            this.webBrowser = new ChromiumWebBrowser();
            this.tableLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Controls.Add(this.lcmdCreateInmemoQ, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.webBrowser, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(804, 411);
            this.tableLayoutPanel1.TabIndex = 16;
            this.lcmdCreateInmemoQ.ActiveLinkColor = Color.FromArgb(0, 0, 192);
            this.lcmdCreateInmemoQ.Dock = DockStyle.Fill;
            this.lcmdCreateInmemoQ.Font = new Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.lcmdCreateInmemoQ.ForeColor = Color.FromArgb(0, 0, 192);
            this.lcmdCreateInmemoQ.LinkArea = new LinkArea(0, 18);
            this.lcmdCreateInmemoQ.LinkBehavior = LinkBehavior.NeverUnderline;
            this.lcmdCreateInmemoQ.LinkColor = Color.FromArgb(0, 0, 192);
            this.lcmdCreateInmemoQ.Location = new System.Drawing.Point(3, 391);
            this.lcmdCreateInmemoQ.Name = "lcmdCreateInmemoQ";
            this.lcmdCreateInmemoQ.Size = new System.Drawing.Size(798, 20);
            this.lcmdCreateInmemoQ.TabIndex = 16;
            this.lcmdCreateInmemoQ.TabStop = true;
            this.lcmdCreateInmemoQ.Text = "• Create in rentaZo";
            this.lcmdCreateInmemoQ.UseCompatibleTextRendering = true;
            this.lcmdCreateInmemoQ.VisitedLinkColor = Color.FromArgb(0, 0, 192);
            this.lcmdCreateInmemoQ.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lcmdCreateInmemoQ_LinkClicked);
            this.webBrowser.ActivateBrowserOnCreation = false;
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(3, 3);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(798, 385);
            this.webBrowser.TabIndex = 1;
            this.webBrowser.AddressChanged += new EventHandler<AddressChangedEventArgs>(this.webBrowser_AddressChanged);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(804, 411);
            base.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(820, 450);
            base.Name = "QTermWebBrowserForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Edit Qterm entry";
            base.FormClosing += new FormClosingEventHandler(this.QTermWebBrowserForm_FormClosing);
            base.FormClosed += new FormClosedEventHandler(this.QTermWebBrowserForm_FormClosed);
            this.tableLayoutPanel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
