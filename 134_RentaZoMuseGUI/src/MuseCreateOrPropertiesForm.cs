/*
 * Backs a dialog that serves two modes: Create builds a new Muse and Properties edits an existing
 * one. The base form drives the cycle: it calls InitControlsFromData to fill the fields from
 * ResourceInfo, calls ValidateContentOnChange after edits reported through SetChanged, and calls
 * UpdateDataFromControls to rebuild ResourceInfo from the fields. The language pair is fixed after
 * creation, so Properties mode greys out both language controls. Name and path uniqueness is
 * checked against the local Muse registry only when the location is this computer.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Languages;
using RentaZo.Utils.Gui;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using RentaZo.Muse.Lifecycle;
using RentaZo.Muse.Common;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Common.ResFx;

namespace RentaZo.Muse.GUI
{
    /// <summary>
    /// Dialog for creating a Muse or editing its properties.
    /// </summary>
    [DesignerCategory("Form")]
    public partial class MuseCreateOrPropertiesForm : MuseCreateOrPropertiesFormIntermediate
    {
        /// <summary>
        /// Stays empty in Create mode; in Properties mode it holds the name loaded at open, so an
        /// unchanged name skips the duplicate check and the final rename rule in
        /// ValidateContentOnChange.
        /// </summary>
        private string originalResourceName = String.Empty;

        public LanguagePair LanguagePair
        {
            get
            {
                // Yields null unless both languages are chosen and their codes differ, so callers
                // never get a pair with equal source and target.
                if (langCtrlSource.SelectedLanguage != null && langCtrlTarget.SelectedLanguage != null &&
                    langCtrlSource.SelectedLanguage.LangCode != langCtrlTarget.SelectedLanguage.LangCode)
                    return new LanguagePair(langCtrlSource.SelectedLanguage, langCtrlTarget.SelectedLanguage);
                else
                    return null;
            }
        }

        public MuseCreateOrPropertiesForm()
        {
            //
            // Required for designer support
            //
            InitializeComponent();
        }

        public MuseCreateOrPropertiesForm(Common.MuseInfo resInfo,
            CommitPropertyChangesDelegate<Common.MuseInfo> handleCommit, ShowModeEnum showMode,
            string url, bool disableResourceLocationChange)
            : base("Muse", resInfo, handleCommit, showMode, url, disableResourceLocationChange)
        {
            //
            // Required for designer support
            //
            InitializeComponent();

            // localization
            ControlLocalizer.Instance.SetAllTexts(typeof(MuseCreateOrPropertiesForm).Assembly, this);

            // set icon and item name
            this.ResourceIcon = ResourceIconProvider.GetResourceIcon("Muse");
            this.ResourceName = RentaZo.Common.ResFx.ResourceUI.GetResourceItemName("Muse");

            // non-editable
            txbPath.ReadOnly = true;

            // fill both of the language controls with languages
            langCtrlSource.Initialize(LanguageData.SourceLanguages);
            // Both controls must be filled before the Properties branch below disables them and
            // before InitControlsFromData selects the stored languages.
            langCtrlTarget.Initialize(LanguageData.TargetLanguages);

            if (showMode == ShowModeEnum.Properties)
            {
                originalResourceName = resInfo.Name;
                // languages can not be changed, so greyed
                langCtrlSource.Enabled = false;
                langCtrlTarget.Enabled = false;
            }
            else
            {
                this.Text = RentaZoResourceManager.Instance.GetString("Muse.MuseCreateOrPropertiesForm.FormName.CreateMuse");
            }

            this.resourceLocationControl.OnLocationChanged += new EventHandler(resourceLocationControl_LocationChanged);
        }

        /// <summary>
        /// For a local location the path box shows the Muse directory and the author is the current
        /// Windows user; for a remote one the path box shows the server URL and the stored author
        /// is kept.
        /// </summary>
        private void resourceLocationControl_LocationChanged(object sender, EventArgs e)
        {
            txbPath.Text = ServerUrl.IsMyComputerUrl() ? ResourceInfo.Directory : ServerUrl;
            txbAuthor.Text = ServerUrl.IsMyComputerUrl() ? SystemInformation.UserName : ResourceInfo.AuthorInfo;
        }

        protected override void InitControlsFromData()
        {
            if (ResourceInfo.Name != null)
            {
                txbName.Text = ResourceInfo.Name;
                // In both Create and Properties mode the whole name is pre-selected so typing
                // replaces it; any other mode moves the name box late in the tab order.
                if ((ShowMode == ShowModeEnum.Create) || (ShowMode == ShowModeEnum.Properties))
                {
                    txbName.SelectionStart = 0;
                    txbName.SelectionLength = txbName.Text.Length;
                }
                else
                {
                    txbName.TabIndex = 99;
                }
            }
            if (ResourceInfo.Description != null)
            {
                txbDescription.Text = ResourceInfo.Description;
            }

            if (ResourceInfo.AuthorInfo != null)
            {
                txbAuthor.Text = ResourceInfo.AuthorInfo;
            }
            if (ResourceInfo.DefaultDomain != null)
            {
                txbDomain.Text = ResourceInfo.DefaultDomain;
            }
            if (ResourceInfo.DefaultSubject != null)
            {
                txbSubject.Text = ResourceInfo.DefaultSubject;
            }
            if (ResourceInfo.ClientID != null)
            {
                txbClient.Text = ResourceInfo.ClientID;
            }
            if (ResourceInfo.ProjectID != null)
            {
                txbProject.Text = ResourceInfo.ProjectID;
            }

            if (ResourceInfo.LangCodePair != null)
            {
                langCtrlSource.SelectedLanguage = new Language(ResourceInfo.LangCodePair.SourceLangCode);
                langCtrlTarget.SelectedLanguage = new Language(ResourceInfo.LangCodePair.TargetLangCode);
            }

            // Same local-or-remote choice of path text as the location-changed handler.
            txbPath.Text = ResourceInfo.ServerUrl.IsMyComputerUrl() ? ResourceInfo.Directory : ResourceInfo.ServerUrl;

            ResizeIcon();
        }

        protected override void UpdateDataFromControls()
        {
            var currInfo = ResourceInfo;
            string path;
            // A new Muse lives in a subfolder of the configured Muse folder named after the Muse;
            // for example, folder C:\M and name Alpha give C:\M\Alpha. CreateDirectory makes only
            // the parent folder and does nothing if it already exists.
            if (ShowMode == ShowModeEnum.Create)
            {                
                string dir = AppPreferences.Instance.MusePath;
                Directory.CreateDirectory(dir);
                path = Path.Combine(dir, txbName.Text);
            }
            else if (ShowMode == ShowModeEnum.Properties)
                path = currInfo.Directory;
            else
                throw new NotSupportedException();

            // Guid, version, author and the sensitivity, precision and training values are carried
            // over from the current info unchanged. Both SelectedLanguage values are read without
            // a null check, so this relies on validation having rejected an empty language choice.
            ResourceInfo = new Common.MuseInfo(currInfo.Guid, currInfo.Version, path, txbName.Text, txbDescription.Text, currInfo.AuthorInfo,
                    txbClient.Text, txbProject.Text, txbDomain.Text, txbSubject.Text,
                    new Bridarix.Utils.LangCodePair(langCtrlSource.SelectedLanguage.LangCode, langCtrlTarget.SelectedLanguage.LangCode),
                    ServerUrl, currInfo.SensitivityValue, currInfo.PrecisionValue, currInfo.TrainingSources);
        }

        protected override bool ValidateContentOnChange()
        {
            if (txbName.Text.Length <= 0)
                return false;

            if (Common.MuseInfo.MuseNameIsValid(txbName.Text) == false)
                return false;

            // Duplicate checks run only for a local location; remote Muses are not compared here.
            if (ServerUrl.IsMyComputerUrl())
            {
                //localTesting
                string wantedName = txbName.Text.Trim();
                // The candidate path keeps the current parent folder and swaps in the trimmed
                // name; for example, C:\M\Old with name New gives C:\M\New.
                string wantedPath = txbPath.Text;
                if (!string.IsNullOrEmpty(wantedPath) && !string.IsNullOrEmpty(wantedName))
                    wantedPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(txbPath.Text), wantedName);

                foreach (Common.MuseInfo museInfo in MuseManager.Instance.GetInfoList())
                {
                    // In Properties mode the Muse being edited is skipped so it does not clash
                    // with itself.
                    if (ShowMode == ShowModeEnum.Properties && Equals(museInfo.Guid, ResourceInfo.Guid))
                        continue;
                    // In Properties mode the check runs only when the name was changed. A name or
                    // directory matching any other Muse, ignoring case, fails validation.
                    if (ShowMode == ShowModeEnum.Create ||
                        (ShowMode == ShowModeEnum.Properties && string.Equals(txbName.Text, originalResourceName) == false))
                        if (
                            string.Equals(museInfo.Name, txbName.Text, StringComparison.OrdinalIgnoreCase)||
                            string.Equals(museInfo.Directory, wantedPath, StringComparison.OrdinalIgnoreCase)
                            )
                            return false;
                }
            }

            if (langCtrlSource.SelectedLanguage == null || langCtrlTarget.SelectedLanguage == null)
                return false;

            if (langCtrlSource.SelectedLanguage.LangCode == langCtrlTarget.SelectedLanguage.LangCode)
                return false;

            // Create mode passes here. On rename, a new name that differs from the original only
            // by invalid characters at its end is rejected.
            return string.IsNullOrEmpty(originalResourceName) ||
                   !Bridarix.Utils.TextTools.TextsDifferOnlyAtInvalidCharsAtEnd(originalResourceName, txbName.Text);
        }

        #region Control events

        /// <summary>
        /// Wired in the designer to the editable text boxes and the path box, so any text edit
        /// triggers revalidation.
        /// </summary>
        private void ContentChanged(object sender, EventArgs e)
        {
            SetChanged();
        }

        /// <summary>
        /// Updates validity when one of the language controls raise the SelectedLanguageChanged event.
        /// </summary>
        private void languageControl_SelectedLanguageChanged(object sender, Language newLanguage)
        {
            // Choosing the same language on both sides clears the other control rather than this
            // one, so the user's latest choice wins; validation then fails until the other side is
            // chosen again.
            if (langCtrlSource.SelectedLanguage != null && langCtrlTarget.SelectedLanguage != null &&
                langCtrlSource.SelectedLanguage.LangCode == langCtrlTarget.SelectedLanguage.LangCode)
            {
                if (sender == langCtrlSource)
                    langCtrlTarget.SelectedLanguage = null;
                else
                    langCtrlSource.SelectedLanguage = null;
            }
            SetChanged();
        }
        #endregion
    }
}
