using RentaZo.Addins.Common.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.WordfastCommon
{
    public partial class WordfastOptionsForm : Form
    {
        private bool isTMForm;

        private WordfastSettings.Profile activeProfile;

        private List<WordfastSettings.Profile> profiles;

        private string selectedProtocolItem;

        private bool isLoginCheckPassed;

        public WordfastOptionsForm(bool isTMForm)
        {
            InitializeComponent();
            this.isTMForm = isTMForm;
            this.localizeContent();

            // Working list; the settings are replaced from it only on OK.
            this.profiles = new List<WordfastSettings.Profile>(WordfastSettings.Instance.Profiles);

            var activeProfileId = isTMForm ? WordfastSettings.Instance.ActiveTMProfileId : WordfastSettings.Instance.ActiveTBProfileId;
            // No match leaves activeProfile null and the editing controls disabled.
            this.activeProfile = this.profiles.SingleOrDefault(x => x.Id == activeProfileId);

            if (this.activeProfile != null)
            {
                // Copy profile for editing
                this.activeProfile = this.activeProfile.CreateCopy();

                // Copy profile again to make rich  conversions
                var activeProfileCopy = this.activeProfile.CreateCopy();

                this.btnOK.Enabled = true;

                // Fields are read from a second copy because each assignment below fires
                // loginInfoChanged, which writes all current control values back into
                // activeProfile. Reading activeProfile after the first assignment would return the
                // previous control contents, e.g. an empty user name.
                var relayServerUri = new Uri(activeProfileCopy.RelayServerUri);
                this.cbProtocol.SelectedItem = relayServerUri.Scheme + Uri.SchemeDelimiter;
                this.tbServerURL.Text = relayServerUri.Host;
                this.tbRestPort.Text = relayServerUri.Port.ToString();

                var wordfastServerUri = new Uri("http://" + activeProfileCopy.WordfastServerUri);
                this.tbServerPort.Text = wordfastServerUri.Port.ToString();

                this.tbUserName.Text = activeProfileCopy.Username ?? "";
                this.tbPassword.Text = activeProfileCopy.Password ?? "";
                // Index 0 is AND and 1 is OR, per the combo's items.
                this.cbConcordanceMode.SelectedIndex = activeProfileCopy.ConcordanceUsesOR == false ? 0 : 1;

                this.groupBoxProfile.Enabled = true;
                this.linkRemoveProfile.Enabled = true;
            }

            this.fillProfiles();
            this.cbProfile.SelectedItem = this.activeProfile;
        }

        private void cbConcordanceMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Assumes a loaded profile: the combo sits in groupBoxProfile, which is disabled while
            // activeProfile is null.
            this.activeProfile.ConcordanceUsesOR = this.cbConcordanceMode.SelectedIndex == 1;
        }

        private void loginInfoChanged(object sender, EventArgs e)
        {
            // Runs on every edit of address, ports, user name, password or protocol, and writes
            // all of them into the edited copy.
            this.activeProfile.RelayServerUri = this.relayServerUri;
            this.activeProfile.WordfastServerUri = this.wordfastServerUri;
            this.activeProfile.Username = this.tbUserName.Text;
            this.activeProfile.Password = this.tbPassword.Text;

            // The password may be empty.
            this.lnkCheckLogin.Enabled = string.IsNullOrEmpty(this.tbServerURL.Text) == false
                && string.IsNullOrEmpty(this.tbRestPort.Text) == false
                && string.IsNullOrEmpty(this.tbServerPort.Text) == false
                && string.IsNullOrEmpty(this.tbUserName.Text) == false;

            // Any edit invalidates an earlier successful check. OK stays enabled only while the
            // login data still equals the saved profile.
            this.isLoginCheckPassed = false;
            this.btnOK.Enabled = !this.isLoginInfoDirty;
        }

        private void lnkCheckLogin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Disabling groupBoxProfile also disables lnkCheckLogin, so the worker cannot be
            // started again while busy, where RunWorkerAsync would throw.
            this.setControlsEnabledState(false);
            this.btnOK.Enabled = false;
            this.backgroundWorker.RunWorkerAsync();
        }

        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // A connection or login failure throws here and reaches RunWorkerCompleted as e.Error.
            var wordfastSession = new WordfastSession(this.relayServerUri, this.tbUserName.Text, this.tbPassword.Text, this.wordfastServerUri, false);
            // The only reason we create a session here, is to check that if it can connect. If everything's OK, the connection is not needed anymore
            wordfastSession.CloseConnection();
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            this.setControlsEnabledState(true);

            if (e.Error == null)
            {
                // A passed check enables OK even when the login data differs from the saved
                // profile.
                this.isLoginCheckPassed = true;
                this.btnOK.Enabled = true;
                return;
            }

            var ex = e.Error;
            this.isLoginCheckPassed = false;
            this.btnOK.Enabled = false;

            var errorCaption = LocalizationHelper.Instance.GetResourceString("LoginErrorCaption");
            var errorText = LocalizationHelper.Instance.GetResourceString("LoginErrorText");
            var errorMessage = string.Format("{0}\r\n\r\n{1}", errorText, ex.Message);
            try
            {
                MessageBox.Show(this, 
                    errorMessage,
                    errorCaption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (ObjectDisposedException) // user started a second check login before closing the first message window -- but this should be impossible
            {
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The user OKed the dialog. We need to save only when changes were made.
            if (this.isDirty)
            {
                // Must run before the list is stored, so the edited copy replaces its original.
                this.updateProfile();

                // TM and TB forms share one profile list but keep separate active profile Ids.
                if (this.isTMForm)
                {
                    WordfastSettings.Instance.ActiveTMProfileId = this.activeProfile.Id;
                }
                else
                {
                    WordfastSettings.Instance.ActiveTBProfileId = this.activeProfile.Id;
                }
                WordfastSettings.Instance.Profiles = this.profiles;

                WordfastSettings.Instance.SaveSettings();
            }

            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The user cancelled the dialog. Ask him to confirm the closing if changes were made.
            if (this.isDirty)
            {
                var caption = LocalizationHelper.Instance.GetResourceString("ConfirmCancelCaption");
                var message = LocalizationHelper.Instance.GetResourceString("ConfirmCancelMessage");

                var answer = MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (answer == DialogResult.No)
                {
                    // btnCancel carries DialogResult.Cancel, which would close the form after this
                    // handler; None keeps the dialog open.
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }

            this.Close();
        }

        private void cbProtocol_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.selectedProtocolItem = this.cbProtocol.SelectedItem.ToString();

            this.loginInfoChanged(sender, e);
        }

        private void cbProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Minor hack: when we call 'cbProfile.SelectedItem = X' in the 'else' branch in this method, it will call this method again
            // During the second call, the value in 'this.cbPrfofile' equals to the object compared below
            // since we will exit the method, we don't have to do anything there
            var curProfile = this.getOriginalProfile((WordfastSettings.Profile)this.cbProfile.SelectedItem);
            // Profiles are matched by Id, so reselecting the profile being edited returns here.
            // This includes the reentrant call caused by setting SelectedItem below. With both
            // null, e.g. after a removal, the editing controls and OK are disabled.
            if (object.Equals(curProfile, this.getOriginalProfile(this.activeProfile))) 
            {
                if (activeProfile == null) 
                {
                    this.groupBoxProfile.Enabled = false;
                    this.linkRemoveProfile.Enabled = false;
                    this.btnOK.Enabled = false; 
                    this.isLoginCheckPassed = false;
                }
                return;
            }

            // Minor hack #2: since we don't refresh the form every time we modify 'this.cbProfile.SelectedItem'
            // , I have to be precise about the active index and item. However! there's no complicated logic behind it,
            // it's just a simple assignment.

            // User may select other profile if:
            // - No profile was selected
            // - The current profile is configured
            // - The user stated to discard the changes made to the profile
            if (this.activeProfile != null && this.isActiveProfileConfigured == false)
            {
                // Declining reselects the previous entry, and the reentrant call matches its Id
                // and returns at once.
                if (this.shouldDiscardChanges() == false)
                {
                    this.cbProfile.SelectedItem = this.getOriginalProfile(this.activeProfile);
                    return;
                }

                // The refill and reselection below re-enter this handler, which returns early
                // because activeProfile already holds a copy with the same Id.
                var wasInEditMode = this.getSavedProfile(this.activeProfile);
                // If current profile was created new, it must be discarded
                if (wasInEditMode == null)
                {
                    this.removeProfile(this.getOriginalProfile(this.activeProfile));
                }

                // After possibly discarding we shouldn't 'update' the profiles.
                this.activeProfile = curProfile;
                // Since we can change the copies, we have to create new copies
                if (this.activeProfile != null)
                {
                    this.activeProfile = curProfile.CreateCopy();
                }

                // We need this do refresh the form (without recursion)
                this.cbProfile.SelectedItem = curProfile;
            }
            // If the profile is configure, then there might have been modifications in the profile.
            // We have to save the changes postponed until now.
            else
            {
                // Commits the edited copy into profiles before switching; without this the edits
                // to the profile being left would be lost.
                this.updateProfile();
            }

            // Select the corresponding profile copy that will get changed when user change the settings.
            this.activeProfile = curProfile;
            
            // Since we can change the copies, we have to create new copies
            if (this.activeProfile != null)
            {
                // The combo and the list hold the originals. Edits go only to this copy until
                // updateProfile swaps it in.
                this.activeProfile = curProfile.CreateCopy();
            }

            this.isLoginCheckPassed = false;

            if (this.activeProfile != null)
            {
                // Since we change the copies, we have to copy the copy, again.
                var activeProfileCopy = this.activeProfile.CreateCopy();

                this.groupBoxProfile.Enabled = true;

                this.linkRemoveProfile.Enabled = true;

                try
                {
                    var relayServerUri = new Uri(activeProfileCopy.RelayServerUri);
                    this.cbProtocol.SelectedItem = relayServerUri.Scheme + Uri.SchemeDelimiter;
                    this.tbServerURL.Text = relayServerUri.Host;
                    this.tbRestPort.Text = relayServerUri.Port.ToString();
                }
                catch
                {
                    // A new profile has no addresses yet, so the Uri constructor throws. Only the
                    // server box is cleared, while protocol and port keep the previous profile's
                    // values. The empty server keeps Check login disabled.
                    this.tbServerURL.Text = "";
                }

                try
                {
                    // On failure the port box keeps the previous profile's value.
                    var wordfastServerUri = new Uri("http://" + activeProfileCopy.WordfastServerUri);
                    this.tbServerPort.Text = wordfastServerUri.Port.ToString();
                }
                catch
                {
                    // There was no other defaults, so We leave the control as-is.
                }

                this.tbUserName.Text = activeProfileCopy.Username ?? "";
                this.tbPassword.Text = activeProfileCopy.Password ?? "";
                this.cbConcordanceMode.SelectedIndex = activeProfileCopy.ConcordanceUsesOR == false ? 0 : 1;

                // Set again because TextChanged fires only when a value actually changes, so
                // loginInfoChanged may not have run for this profile.
                this.btnOK.Enabled = !this.isLoginInfoDirty;
            }
            // If no profile was selected, just set the controls like in the constructor
            else
            {
                this.groupBoxProfile.Enabled = false;
                this.linkRemoveProfile.Enabled = false;
                this.btnOK.Enabled = false;
            }
        }

        private void linkNewProfile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var hasDiscardedImcompleteChanges = false;
            if (this.isActiveProfileConfigured == false)
            {
                // If current profile is not completed, ask for confirmation
                hasDiscardedImcompleteChanges = this.shouldDiscardChanges();
                if (hasDiscardedImcompleteChanges == false)
                {
                    return;
                }
            }

            using (var newProfileForm = new NewProfileForm())
            {
                newProfileForm.ShowDialog(this);
                if (newProfileForm.DialogResult == DialogResult.OK)
                {
                    if (hasDiscardedImcompleteChanges)
                    {
                        var wasInEditMode = this.getSavedProfile(this.activeProfile);
                        // If current profile was created new, it must be discarded
                        if (wasInEditMode == null)
                        {
                            this.profiles.Remove(this.getOriginalProfile(this.activeProfile));
                        }
                        // Cleared so the selection below cannot commit the discarded copy;
                        // updateProfile returns early on null.
                        this.activeProfile = null;
                    }

                    // An existing name selects that profile instead of adding a duplicate.
                    var profile = this.profiles.SingleOrDefault(x => x.Name == newProfileForm.ProfileName);

                    if (profile == null)
                    {
                        profile = new WordfastSettings.Profile { Id = Guid.NewGuid(), Name = newProfileForm.ProfileName };
                        this.profiles.Add(profile);
                    }

                    this.fillProfiles();
                    // The new profile has only Id and Name, so the controls are filled with empty
                    // values and AND mode.
                    this.cbProfile.SelectedItem = profile;
                }
            }
        }

        private void linkRemoveProfile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var originalProfile = this.getOriginalProfile(this.activeProfile);

            this.removeProfile(originalProfile);

            // This is a hack to remove the profile from the controls
            this.cbProfile.SelectedItem = null;
            this.activeProfile = null;
            // Called directly so the controls get disabled: with selection and activeProfile both
            // null the handler takes its early null branch.
            this.cbProfile_SelectedIndexChanged(this, null);
        }

        private void localizeContent()
        {
            this.Text = LocalizationHelper.Instance.GetResourceString("OptionsFormCaption");
            this.lblProfile.Text = LocalizationHelper.Instance.GetResourceString("ProfileLabelText");
            this.linkNewProfile.Text = LocalizationHelper.Instance.GetResourceString("NewProfileText");
            this.linkRemoveProfile.Text = LocalizationHelper.Instance.GetResourceString("RemoveProfileText");
            this.lblServer.Text = LocalizationHelper.Instance.GetResourceString("ServerLabelText");
            this.lblWordfastServerPort.Text = LocalizationHelper.Instance.GetResourceString("WordfastServerPortLabelText");
            this.lblUsername.Text = LocalizationHelper.Instance.GetResourceString("UsernameLabelText");
            this.lblPassword.Text = LocalizationHelper.Instance.GetResourceString("PasswordLabelText");
            this.lnkCheckLogin.Text = LocalizationHelper.Instance.GetResourceString("CheckLoginLinkText");
            this.btnOK.Text = LocalizationHelper.Instance.GetResourceString("OkButtonText");
            this.btnCancel.Text = LocalizationHelper.Instance.GetResourceString("CancelButtonText");
        }

        /// <summary>
        /// This method is used to enable/disable the controls during the hard work (check login).
        /// </summary>
        /// <param name="isEnabled"></param>
        private void setControlsEnabledState(bool isEnabled)
        {
            // This makes sense only during 'check login', because 'Add new', 'remove' do not take time and also can be done only when the main 'OK' button is disabled,
            //    which is the case during 'check login'.
            this.cbProfile.Enabled = isEnabled;
            this.linkNewProfile.Enabled = isEnabled;
            // Re-enabling is unconditional; this is only called around Check login, which needs a
            // loaded profile.
            this.linkRemoveProfile.Enabled = isEnabled;
            this.groupBoxProfile.Enabled = isEnabled;

            // Progress bar is the opposite of the list-enabled-state
            this.progressBar.Visible = !(isEnabled);
        }

        /// <summary>
        /// Show a messge for asking the user whether he wants to discard the potential modified incomplete profile or not
        /// </summary>
        /// <returns>The user decision</returns>
        private bool shouldDiscardChanges()
        {
            var caption = LocalizationHelper.Instance.GetResourceString("ProfileIncompleteCaption");
            var message = LocalizationHelper.Instance.GetResourceString("ProfileIncompleteMessage");

            var answer = MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

            if (answer == DialogResult.No)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removed the specified profile form the profile list (if present)
        /// </summary>
        /// <param name="profile">The specified profile</param>
        private void removeProfile(WordfastSettings.Profile profile)
        {
            this.profiles.Remove(profile);
            this.fillProfiles();
        }

        /// <summary>
        /// Fill profile list from the list in program settings
        /// </summary>
        private void fillProfiles()
        {
            this.cbProfile.Items.Clear();

            foreach (var profile in this.profiles)
            {
                this.cbProfile.Items.Add(profile);
            }
        }

        /// <summary>
        /// Update the profile corresponding to the active profile in the profile list
        /// </summary>
        private void updateProfile()
        {
            if (this.activeProfile == null)
            {
                return;
            }

            var originalProfile = this.getOriginalProfile(this.activeProfile);

            this.profiles.Remove(originalProfile);
            // Remove then Add moves the profile to the end of the list. The combo is sorted, so
            // the display is unaffected, but isDirty compares list order with the saved list and
            // then reports a change.
            this.profiles.Add(this.activeProfile);
        }

        private WordfastSettings.Profile getSavedProfile(WordfastSettings.Profile profile)
        {
            return this.getProfileFromList(WordfastSettings.Instance.Profiles, profile);
        }

        private WordfastSettings.Profile getOriginalProfile(WordfastSettings.Profile profile)
        {
            return this.getProfileFromList(this.profiles, profile);
        }

        private WordfastSettings.Profile getProfileFromList(List<WordfastSettings.Profile> profileList, WordfastSettings.Profile profile)
        {
            // Matches by Id only, and a null profile yields null. Ids must be unique, as
            // SingleOrDefault throws on duplicates.
            return profileList.SingleOrDefault(x => (profile == null || x == null) ? false : x.Id == profile.Id);
        }

        /// <summary>
        /// Compared with the saved settings, not the form's list, and a null profile counts as
        /// dirty.
        /// </summary>
        private bool isLoginInfoDirty => this.activeProfile == null || !this.activeProfile.LoginInfoEquals(this.getSavedProfile(this.activeProfile));

        private bool isProfileDirty => this.activeProfile == null || !this.activeProfile.Equals(this.getSavedProfile(this.activeProfile));

        /// <summary>
        /// isProfileDirty is true for a null activeProfile, so the Id test is only reached with a
        /// profile.
        /// </summary>
        private bool isDirty => this.isProfileDirty || !this.profiles.SequenceEqual(WordfastSettings.Instance.Profiles) || this.activeProfile.Id != (this.isTMForm ? WordfastSettings.Instance.ActiveTMProfileId : WordfastSettings.Instance.ActiveTBProfileId);

        /// <summary>
        /// A null profile counts as configured, so leaving an empty selection never prompts.
        /// Otherwise the login must have passed a check or still equal the saved login data.
        /// </summary>
        private bool isActiveProfileConfigured => this.activeProfile == null || (this.isLoginCheckPassed || !this.isLoginInfoDirty);

        private string relayServerUri => this.selectedProtocolItem + this.tbServerURL.Text + ":" + this.tbRestPort.Text;

        /// <summary>
        /// Host and port with no scheme, e.g. "wordfast.company.com:47110", matching how the
        /// constructor parses it.
        /// </summary>
        private string wordfastServerUri => this.tbServerURL.Text + ":" + this.tbServerPort.Text;
    }
}
