/*
 * Dialog that downloads a help file on request. Start builds a file name from the product version,
 * UI language and edition, then downloads it in the background to a ".temp" file that is renamed
 * to the target only when it arrives complete and non-empty. The completion handler reports
 * success or failure unless the download was cancelled or the form has begun closing, then
 * disposes the client and closes. Cancel stops any running download and closes at once.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using System.Net;
using System.IO;

namespace RentaZo.Project.TabDocuments.Dashboard
{
    public partial class HelpDownloadForm : Form
    {
        /// <summary>
        /// When true, the full help is fetched whatever edition is active.
        /// </summary>
        private bool onlyFullHelp;
        private WebClient webClient;
        /// <summary>
        /// Set by OnClosing so the completion handler shows no message after the user has closed
        /// the form.
        /// </summary>
        private bool closed;

        public HelpDownloadForm(bool onlyFullHelp)
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(
                System.Reflection.Assembly.GetExecutingAssembly(), this);

            this.onlyFullHelp = onlyFullHelp;
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Disabled so a second click cannot start another download on a new client.
            btnStart.Enabled = false;

            webClient = new WebClient();
            try
            {
                int major = ActivationHandler.GetMainProductVersion().Major;
                int minor = ActivationHandler.GetMainProductVersion().Minor;

                Edition editionFull = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
				// Joins the digits without a separator. Example: version 5.2 gives "52", so the
				// name ends in AppHelp52.
				var version = "" + major + minor;
                string url = "https://helpfiles.example/app/" + version + "/AppHelp" + version;
                if (UserApplicationData.Instance.CurrentUILanguage == "de")
                {
                    url += "_ger";
                }
                
				bool editionIsFull = editionFull != null && editionFull.EditionType == Edition.EditionTypes.Full;
				if (!onlyFullHelp && !editionIsFull) 
				{
					url += ".chm";
				} 
				else 
				{
					url += "_full.chm";
				}

				string fileName = (onlyFullHelp || editionIsFull ? 
						HelpHelper.FullHelpFileName : HelpHelper.HelpFileName);

                webClient.DownloadProgressChanged += webClinet_DownloadProgressChanged;
                webClient.DownloadFileCompleted += webClinet_DownloadFileCompleted;

                // The final file name is passed as the user state so the completion handler knows
                // where to move the finished ".temp" file.
                webClient.DownloadFileAsync(new Uri(url), fileName + ".temp", fileName);
            }
            catch (WebException ex)
            {
                // Covers errors thrown while the download is being started; the dialog reports
                // them and closes.
                webClient.CancelAsync();
                MessageBox.Show(this, ex.Message, AppDefines.AppName);
                Close();
            }
            catch (InvalidOperationException ex)
            {
                webClient.CancelAsync();
                MessageBox.Show(this, ex.Message, AppDefines.AppName);
                Close();
            }
        }

        void webClinet_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
        }

        private void webClinet_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error == null)
            {
				string targetFileName = (string)e.UserState;
				FileInfo fi = new FileInfo(targetFileName + ".temp");

                // An empty or missing temp file is not moved, so any existing help file stays in
                // place.
                if (!e.Cancelled && fi.Exists && fi.Length != 0)
                {
                    try
                    {
                        fi.MoveTo(targetFileName);
                    }
                    catch (System.IO.IOException ex)
                    {
                        MessageBox.Show(this, ex.Message, AppDefines.AppName);
                        Close();
                        return;
                    }
                    catch (ArgumentException ex)
                    {
                        MessageBox.Show(this, ex.Message, AppDefines.AppName);
                        Close();
                        return;
                    }
                    catch (System.Security.SecurityException ex)
                    {
                        MessageBox.Show(this, ex.Message, AppDefines.AppName);
                        Close();
                        return;
                    }
                    catch (NotSupportedException ex)
                    {
                        MessageBox.Show(this, ex.Message, AppDefines.AppName);
                        Close();
                        return;
                    }
                }

                // A success message is shown when the download was not cancelled, even if no file
                // was moved.
                if (!e.Cancelled && !closed)
                {
                    var msg = RentaZoResourceManager.Instance.GetString("FullhelpDownload.Successful");
                    var title = RentaZoResourceManager.Instance.GetString("FullhelpDownload.Successful.Caption");
                    MessageBox.Show(this, msg, title, 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                if (!e.Cancelled && !closed)
                {
                    var msg = RentaZoResourceManager.Instance.GetString("FullhelpDownload.Failed");
                    var title = RentaZoResourceManager.Instance.GetString("FullhelpDownload.Failed.Caption");

                    msg = string.Format(msg, e.Error.Message);

                    MessageBox.Show(this, msg, title,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            webClient.Dispose();
            webClient = null;
            Close();
        }

        /// <summary>
        /// CancelAsync makes the completion handler run later with Cancelled set. closed is already
        /// true by then, so it stays silent and only cleans up.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (webClient != null)
            {
                webClient.CancelAsync();
            }
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            closed = true;
        }
    }
}
