using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics;
using Bridarix.Utils.GUI;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Localizer;

namespace RentaZo.MicrosoftMT
{
    /// <summary>
    /// Options for this plugin - may contain the account information of the user
    /// for Microsoft's website.
    /// </summary>
    public partial class MSMTOptionsForm : Form
    {
        /// <summary>
        /// Decides whether OK saves and whether Cancel asks for confirmation.
        /// </summary>
        private bool dirty = false;    //We could leave if we have not changed anything.

        /// <summary>
        /// The languages read from the MT server.
        /// </summary>
        List<string> languages;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MSMTOptionsForm()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this); //Localization

            //Initialize from saved Options.
            txtClientID.Text = Options.Instance.Id;
            txtClientSecret.Text = Options.Instance.Secret;
            txtCategoryID.TextChanged += (s, ev) => dirty = true;
            txtCategoryID.Text = Options.Instance.CategoryID;
            languages = Options.Instance.Languages;
            // Setting the text boxes above fires the TextChanged handlers, which set dirty, so the
            // flag is reset here.
            dirty = false; //Didn't change anything yet.
        }

        /// <summary>
        /// Fired when the text of Client Id box is changed.
        /// </summary>
        private void txtClientID_TextChanged(object sender, EventArgs e)
        {
            dirty = true;
            // Changing credentials disables OK until Check login succeeds again, so unchecked
            // credentials are not saved. The category box only sets dirty, so editing only the
            // category leaves OK enabled.
            btnOK.Enabled = false;
        }

        /// <summary>
        /// Fired when the text of the Client secret text box when text is changed.
        /// </summary>
        private void txtClientSecret_TextChanged(object sender, EventArgs e)
        {
            dirty = true;
            btnOK.Enabled = false;
        }

        /// <summary>
        /// Fired OK button is clicked.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            //Update options if the content changed.
            if (dirty)
            {
                Options.Instance.Id = txtClientID.Text;
                Options.Instance.Secret = txtClientSecret.Text;
                // An empty box is stored as null rather than as an empty string.
                Options.Instance.CategoryID = string.IsNullOrEmpty(txtCategoryID.Text) ? null : txtCategoryID.Text;
                // This is the result of the last check: the fetched list, null after a failed
                // check, or the saved list if no check ran.
                Options.Instance.Languages = languages;
                Options.Instance.Save();
            }
            Close();
        }

        /// <summary>
        /// Clicking 'cancel' button.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            //If the user has changed something and clicks cancel then ask again for the reason.
            if (dirty)
            {
                #region Wants to close confirmation dialog.
                string ConfirmCancelCaption
                    = RentaZoResourceManager.Instance.GetString("MicrosoftMT.Options.ConfirmCancel.Caption");
                string ConfirmCancelMessage
                    = RentaZoResourceManager.Instance.GetString("MicrosoftMT.Options.ConfirmCancel.Message");
                DialogResult dialogResult = MessageBox.Show(this, ConfirmCancelMessage,
                    ConfirmCancelCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                #endregion
                // No keeps the form open with the edits intact.
                if (dialogResult == DialogResult.No)
                {
                    return;
                }
            }

            Close();
        }

        /// <summary>
        /// Opens a web link when user requests to subscribe to Microsoft Translator.
        /// </summary>
        private void lnkSubscribeToMT_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://go.microsoft.com/?linkid=9782667");
        }

        /// <summary>
        /// Opens a web link when user requests to register the application.
        /// </summary>
        private void lnkRegisterApplication_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://datamarket.azure.com/developer/applications/");
        }

        /// <summary>
        /// Fired when user clicks on the help button.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Fired when user wants to confirm the login. It'll read the available languages from the server.
        /// </summary>
        private void lnkCheckLogin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                //Read the languages from the server.
                languages = MSMTHelper.GetSupportedLanguages(txtClientID.Text,
                    txtClientSecret.Text);

                // The service's Chinese codes are replaced with the tool's codes, e.g. "zh-CHS"
                // becomes "zh-CN", so IsLanguagePairSupported compares like with like. The loop
                // runs over the map keys, so changing the list inside it is allowed.
                foreach (string lang in Options.MSLangCodeToMQLangCodeMap.Keys)
                {
                    if (languages.Contains(lang))
                    {
                        languages.Remove(lang);
                        languages.Add(Options.MSLangCodeToMQLangCodeMap[lang]);
                    }
                }

                // A successful check counts as a change, so OK saves the fetched list.
                dirty = true;

                //Tell the user what happened.
                string GoodLoginCaption
                    = RentaZoResourceManager.Instance.GetString("MicrosoftMT.Options.GoodLogin.Caption");
                string GoodLoginMessage
                    = RentaZoResourceManager.Instance.GetString("MicrosoftMT.Options.GoodLogin.Message");
                MessageBox.Show(this, GoodLoginMessage,
                    GoodLoginCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);

                btnOK.Enabled = true;
            }
            catch (WebException webEx)
            {
                languages = null;
                btnOK.Enabled = false;
                // ProtocolError means the server answered with an HTTP error status, which is
                // shown as a bad login. Other failures, such as no connection, are rethrown.
                if (webEx.Status == WebExceptionStatus.ProtocolError)
                {
                    string badLoginCaption
                        = RentaZoResourceManager.Instance.GetString("MicrosoftMT.Options.BadLogin.Caption");
                    string badLoginMessage
                        = RentaZoResourceManager.Instance.GetString("MicrosoftMT.Options.BadLogin.Message");
                    MessageBox.Show(this, badLoginMessage,
                        badLoginCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    throw;
                }
            }
        }
    }
}
