/*
 * Supplies user-facing plugin texts from the host environment's resources under the "SystranMT"
 * module. If the host returns null or empty text, the built-in English default is used instead.
 * One shared instance exists. SetEnvironment must run before GetResourceString, while
 * GetEnglishString reads only the defaults and needs no environment.
 */
using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.SystranMT
{
    internal class LocalizationHelper
    {
        private static LocalizationHelper instance = new();
        /// <summary>
        /// This stays null until SetEnvironment runs. GetResourceString dereferences it without a
        /// check, so calling that first throws NullReferenceException.
        /// </summary>
        private IEnvironment? environment;

        /// <summary>
        /// These keys are the only ones GetEnglishString accepts. They are also the fallback for
        /// GetResourceString, which throws KeyNotFoundException for an unknown key only when the
        /// host returns no text for it.
        /// </summary>
        private Dictionary<string, string> defaultTexts = new() {
            { "Copyright", "Copyright © rentaZo Zrt." },
            { "FriendlyName", "SYSTRAN MT plugin" },
            { "Translation.Error", "SYSTRAN MT translation error." },
            { "Options.Incomplete.Caption", "Incomplete settings" },
            { "Options.Incomplete.Message", "The settings are incomplete. Do you wish to discard them?" },
            { "Options.NotRetrieved.Caption", "Server information not retrieved" },
            { "Options.NotRetrieved.Message", "You need to retrieve profile information from the server before saving settings." },
            { "Options.ConfirmCancel.Caption", "Unsaved changes" },
            { "Options.ConfirmCancel.Message", "There are unsaved changes in the dialog. Do you wish to discard them?" },
            { "Options.RetrieveError.Caption", "Failed to retrieve profiles" },
            { "Options.RetrieveError.Message", "The plugin has failed to retrieve profiles from the MT server." },
            { "Options.ServerConnectionError.Caption", "Cannot reach server" },
            { "Options.ServerConnectionError.Message", "We cannot connect to the server. Check your network connection." },
            { "Options.CheckLogin", "Ch&eck login and refresh data" },
            { "Options.AssignedProfileGrBox", "Assigned profiles" },
            { "Options.AssignProfileBtn", "Assign profile" },
            { "AssignProfilDialog.SrcLang", "Source language:" },
            { "AssignProfilDialog.TrgLang", "Target language:" },
            { "AssignProfilDialog.Profile", "Profile name:" },
            { "AssignErrorContent", "This language pair already has a profile. Edit it in the profile list, or choose another language pair." },
            { "AlreadyReassignedErrorTitle", "Cannot change assignment" },
            { "AlreadyAssignedErrorTitle", "Cannot assign profile" },
            { "DeleteTitle", "Are you sure you want to unassign this profile?" },
            { "DeleteContent", "You cannot undo this action." },
            { "DeleteIssueTitle", "Could not unassign profile" },
            { "DeleteIssueContent", "Something went wrong. Try again." },
            { "WarningDialog.Title", "Unassign profile" },
            { "ErrorDialog.Title", "Error" }
        };

        /// <summary>
        /// Because the constructor is private, Instance is the only object other code can reach.
        /// </summary>
        private LocalizationHelper() { }

        public static LocalizationHelper Instance { get => instance; }

        public void SetEnvironment(IEnvironment environment)
        {
            this.environment = environment;
        }

        public string GetResourceString(string key)
        {
            var text = environment.GetResourceString("SystranMT", key);
            // For null text, the lifted comparison null > 0 is false, so both null and "" fall
            // back. For example, a host returning "" for "FriendlyName" yields "SYSTRAN MT
            // plugin".
            return text?.Length > 0 ? text : defaultTexts[key];
        }

        public string GetEnglishString(string key)
        {
            return defaultTexts[key];
        }
    }
}
