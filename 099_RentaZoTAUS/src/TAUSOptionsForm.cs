/*
 * Provides the options dialog for the TAUS plugin. On load it copies the helper's current settings
 * into the controls. Only the OK handler writes them back and saves them, so Cancel or closing the
 * window leaves the settings untouched. Two links work without saving anything: one opens the
 * account registration page in the browser. The other posts the typed credentials to the login
 * endpoint and shows a message naming success or the kind of failure.
 * PluginDirector.ShowOptionsForm shows the form modally and reacts only to an OK result.
 */
namespace RentaZo.TAUS
{
    using System;
    using System.Net;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows.Forms;
    using Bridarix.Utils.GUI;
    using Bridarix.Utils.Net.Proxy;
    using RentaZo.Common.Localizer;
    using Bridarix.Utils;
    using RentaZo.Addins.Common.Utils;
    using RentaZo.CoreStructures;
    using RentaZo.Common;

    public partial class TAUSOptionsForm : Form
    {
        #region Constructors and Destructors

        public TAUSOptionsForm()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent because it needs the controls to exist already.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }
        
        #endregion

        #region Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Filling in OnLoad shows the settings as they are when the dialog opens. It also
            // overrides designer defaults, such as cbAdjustBIU being checked.
            this.fillControls();
        }

        private void fillControls()
        {
            this.tbUserName.Text = TAUSHelper.Instance.Settings.UserName;
            this.tbPassword.Text = TAUSHelper.Instance.Settings.Password;
            this.cbInsertRequiredTags.Checked = TAUSHelper.Instance.Settings.InsertRequiredTags;
            this.cbAdjustBIU.Checked = TAUSHelper.Instance.Settings.AdjustBIU;
        }

        private void lnkRegisterTaus_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string linkUrl = "https://www.tausdata.org/index.php/component/users/register";
            
            // Open the registration page in the default browser
            try
            {
                // Process.Start on a URL relies on the shell's association to open it in the
                // default browser.
                Process.Start(linkUrl);
            }
            catch (System.ComponentModel.Win32Exception win32exception)
            {
                string messageText;
                string captionText;

                // Only this one error code shows the no-browser message. Any other Win32Exception
                // code shows nothing, because the general catch below does not see an exception
                // the first catch has already taken.
                if (win32exception.ErrorCode == -2147467259)
                {
                    messageText = RentaZoResourceManager.Instance.GetString("OpenInBrowser.NoBrowserMessage");
                    captionText = RentaZoResourceManager.Instance.GetString("OpenInBrowser.NoBrowserCaption");
                    MessageBox.Show(this, messageText, captionText);
                }
            }
            catch (Exception)
            {
                // Catches every other failure from Process.Start and reports it with a generic
                // message.
                string messageText = RentaZoResourceManager.Instance.GetString("OpenInBrowser.ErrorMessage");
                string captionText = RentaZoResourceManager.Instance.GetString("OpenInBrowser.ErrorCaption");
                MessageBox.Show(this, messageText, captionText);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Copies every control into the shared settings and then saves them. btnOk's
            // DialogResult is OK, so ShowDialog returns OK and PluginDirector notifies the host.
            TAUSHelper.Instance.Settings.UserName = this.tbUserName.Text;
            TAUSHelper.Instance.Settings.Password = this.tbPassword.Text;
            TAUSHelper.Instance.Settings.InsertRequiredTags = this.cbInsertRequiredTags.Checked;
            TAUSHelper.Instance.Settings.AdjustBIU = this.cbAdjustBIU.Checked;
            TAUSHelper.Instance.Save();
            this.Close();
        }

        private void lnkTestLogin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The test uses the text currently typed, not the saved settings, so credentials can
            // be checked before OK is pressed.
            const string loginUrl = "https://www.tausdata.org/api/auth_key.json?action=login";
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(loginUrl);
            // The default proxy follows the configured system proxy setting.
            request.Proxy = WebRequest.DefaultWebProxy;
            // The credentials are supplied to the request for HTTP authentication, rather than
            // being written into a body.
            request.Credentials = new NetworkCredential(this.tbUserName.Text, this.tbPassword.Text);
            request.Method = "POST";
            // Declares an empty body, since nothing is written to the request stream.
            request.ContentLength = 0;
            // The timeout is 10 × 1000 ms, which is 10 seconds. When it expires, GetResponse
            // throws a WebException with status Timeout, which is handled below.
            request.Timeout = 10 * 1000;

            HttpWebResponse response = null;
            System.IO.Stream streamResponse = null;
            System.IO.StreamReader streamReader = null;

            string messageText;

            try
            {
                response = (HttpWebResponse) request.GetResponse();
                Log.WriteVerbose(ProxyHelper.GetLogForWebRequest(request));
                streamResponse = response.GetResponseStream();
                streamReader = new System.IO.StreamReader(streamResponse);
                // The success message is reached only if the reply parses as a JSON object whose
                // "auth_key" object has an "id". A reply that is not an object fails the cast and
                // goes to the general catch, which shows UnknownError.
                JSONObject responseVal = (JSONObject)JSON.ParseJSON(streamReader.ReadToEnd());
                JSONObject authData = responseVal.GetValue<JSONObject>("auth_key");
                string userId = authData.GetAsString("id");
                messageText = RentaZoResourceManager.Instance.GetString("TAUS.Login.Success");
            }
            catch (WebException ex)
            {
                Log.WriteError(ProxyHelper.GetLogForWebRequestError(request, ex));

                // ProtocolError means the server replied with a non-success status, and
                // ex.Response holds that reply. For example, a 401 gives the bad username/password
                // text, while a 500 gives UnknownError followed by " 500" and the status
                // description.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse endpointResponse = (HttpWebResponse) ex.Response;
                    if (endpointResponse.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        messageText = RentaZoResourceManager.Instance.GetString("TAUS.Login.BadUsernamePassword");
                    }
                    else
                    {
                        messageText = RentaZoResourceManager.Instance.GetString("TAUS.Login.UnknownError")
                                          + String.Format(" {0} {1}", (int)endpointResponse.StatusCode,
                                                          endpointResponse.StatusDescription);
                    }
                    // The error response is closed here because the finally block only closes the
                    // success response.
                    endpointResponse.Close();
                }
                else if (ex.Status == WebExceptionStatus.ConnectFailure)
                {
                    // ConnectFailure and Timeout each get their own text. Every other status falls
                    // to UnknownError with the exception message.
                    messageText = RentaZoResourceManager.Instance.GetString("TAUS.Login.ConnectFailure");
                }
                else if (ex.Status == WebExceptionStatus.Timeout)
                {
                    messageText = RentaZoResourceManager.Instance.GetString("TAUS.Login.Timeout");
                }
                else
                {
                    messageText = RentaZoResourceManager.Instance.GetString("TAUS.Login.UnknownError") + " " +
                                  ex.Message;
                }
            }
            catch (Exception ex)
            {
                messageText = RentaZoResourceManager.Instance.GetString("TAUS.Login.UnknownError") + " " +
                              ex.Message;
            }
            finally
            {
                // Runs on every path, so the response and stream are released whether or not
                // parsing succeeded.
                if (response != null)
                {
                    response.Close();
                }
                if (streamResponse != null)
                {
                    streamResponse.Dispose();
                }
                if (streamReader != null)
                {
                    streamReader.Dispose();
                }
            }

            string captionText = RentaZoResourceManager.Instance.GetString("TAUS.Login.WindowCaption");
            // Exactly one message box appears per click, whichever branch set messageText.
            MessageBox.Show(this, messageText, captionText);
        }

        #endregion
    }
}
