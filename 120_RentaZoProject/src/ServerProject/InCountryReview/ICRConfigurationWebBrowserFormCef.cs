/*
 * Shows the in-country review configuration web page in an embedded Chromium browser inside a
 * modal dialog. Show checks the service address and builds a relative path from the project,
 * document and user ids plus an optional division. It turns that path into a tokenized URL and
 * loads it in a browser filling the form. While the dialog runs, address changes are watched for a
 * success marker. After the dialog closes, the cookies are deleted and the result is returned.
 */
using CefSharp;
using CefSharp.WinForms;
using RentaZo.Controls;
using RentaZo.Controls.WebSearch;
using RentaZo.Security;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject.InCountryReview
{
    public partial class ICRConfigurationWebBrowserFormCef : Form
    {
        public ICRConfigurationWebBrowserFormCef()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            ChromiumInitializer.Init();
        }

        /// <summary>
        /// Returns false at once for an invalid address. It returns true only if the browser
        /// reached an address containing "icr/config" and ending in "success=true".
        /// </summary>
        internal static bool Show(string rentaZoServerUrl, string miroNexBaseAddress, Guid serverProjectId, Guid documentId, Guid userId, Guid? divisionId, Control parentControl = null)
        {
            bool wasSuccessful = false;

            if (!AuthTokenHelper.MiroNexAddressIsValid(miroNexBaseAddress))
            {
                return wasSuccessful;
            }

            using (var form = new ICRConfigurationWebBrowserFormCef())
            {
                // The parent is pushed behind while the dialog is open and brought forward again
                // after it closes.
                parentControl?.SendToBack();

                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.Size = new Size(900, 740);
                form.BringToFront();

                // With divisionId null, the query string carries only the userId parameter.
                string url = $"/webpm/projects/{serverProjectId}/docs/{documentId}/icr/config?userId={userId}";
                if (divisionId.HasValue)
                {
                    url += $"&divisionId={divisionId}";
                }
                string mqUrlWithToken = AuthTokenHelper.GetMQWebUrlWithAuthToken(rentaZoServerUrl, miroNexBaseAddress, url);

                // Uses a new RequestContext rather than the global one.
                using (var browser = new ChromiumWebBrowser(mqUrlWithToken, new RequestContext()))
                {
                    form.Controls.Add(browser);
                    browser.Dock = DockStyle.Fill;
                    // Runs during the modal loop and sets the captured local flag. One matching
                    // address is enough, and later addresses do not reset it.
                    browser.AddressChanged += (object o, AddressChangedEventArgs e) =>
                    {
                        string address = e.Address;
                        if (address.EndsWith("success=true") && address.Contains("icr/config"))
                        {
                            wasSuccessful = true;
                        }
                    };
                    // Blocks until the user closes the form, so the flag is final when the method
                    // returns.
                    form.ShowDialog();

                    // Clears cookies set
                    browser.GetCookieManager().DeleteCookies();
                }

                parentControl?.BringToFront();
            }

            return wasSuccessful;
        }
    }
}
