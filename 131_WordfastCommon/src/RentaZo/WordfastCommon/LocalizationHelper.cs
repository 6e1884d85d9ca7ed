/*
 * Supplies user-interface texts through one shared instance that maps fixed key strings to
 * built-in English defaults. Callers obtain the object via Instance and pass one of the public key
 * constants to GetResourceString, which answers from the default table. The TM and TB environment
 * setters only store the given references on that shared instance, so every caller sees the last
 * value set.
 */
using System;
using System.Collections.Generic;
using RentaZo.TBInterfaces;
using RentaZo.TMInterfaces;

namespace RentaZo.WordfastCommon {
    public class LocalizationHelper {
        /// <summary>
        /// Created eagerly when the type is initialized; together with the private constructor this
        /// makes it the only instance, shared by all callers.
        /// </summary>
        private static LocalizationHelper instance = new();
        private RentaZo.TMInterfaces.IEnvironment tmEnvironment;
        private RentaZo.TBInterfaces.IEnvironment tbEnvironment = null;

        /// <summary>
        /// Each key constant's value is its own name, so the constants serve as lookup keys into
        /// defaultTexts.
        /// </summary>
        public const String CopyrightText = "CopyrightText";
        public const string TMPluginFriendlyName = "TMPluginFriendlyName";
        public const String TBPluginFriendlyName = "TBPluginFriendlyName";
        public const string OptionsFormCaption = "OptionsFormCaption";
        public const string ProfileLabelText = "ProfileLabelText";
        public const string NewProfileText = "NewProfileText";
        public const string RemoveProfileText = "RemoveProfileText";
        public const string ServerLabelText = "ServerLabelText";
        public const string WordfastServerPortLabelText = "WordfastServerPortLabelText";
        public const string UsernameLabelText = "UsernameLabelText";
        public const string PasswordLabelText = "PasswordLabelText";
        public const string CheckLoginLinkText = "CheckLoginLinkText";
        public const string OkButtonText = "OkButtonText";
        public const string CancelButtonText = "CancelButtonText";
        public const string LoginErrorCaption = "LoginErrorCaption";
        public const string LoginErrorText = "LoginErrorText";
        public const string ConfirmCancelCaption = "ConfirmCancelCaption";
        public const string ConfirmCancelMessage = "ConfirmCancelMessage";
        public const string ProfileIncompleteCaption = "ProfileIncompleteCaption";
        public const string ProfileIncompleteMessage = "ProfileIncompleteMessage";
        public const string UnexpectedError = "UnexpectedError";
        public const string ConnectionError = "ConnectionError";
        public const string TMLookupError = "TMLookupError";
        public const string ConcordanceError = "ConcordanceError";
        public const string TBLookupError = "TBLookupError";



        /// <summary>
        /// Holds one entry per key constant; a key added above without an entry here makes
        /// GetResourceString throw for it.
        /// </summary>
        private Dictionary<string, string> defaultTexts = new Dictionary<string, string>() {
            { CopyrightText, "(C) Bridarix - 2018 rentaZo Ltd." },
            { TMPluginFriendlyName, "Wordfast TM plugin" },
            { TBPluginFriendlyName, "Wordfast TB plugin" },
            { OptionsFormCaption, "Wordfast TM/TB plugin settings" },
            { ProfileLabelText, "Profile" },
            { NewProfileText, "New" },
            { RemoveProfileText, "Remove" },
            { ServerLabelText, "Server" },
            { WordfastServerPortLabelText, "Wordfast server's port" },
            { UsernameLabelText, "Username" },
            { PasswordLabelText, "Password" },
            { CheckLoginLinkText, "Check login" },
            { OkButtonText, "OK" },
            { CancelButtonText, "Cancel" },
            { LoginErrorCaption, "Login error" },
            { LoginErrorText, "The plugin has failed to connect to the Wordfast server." },
            { ConfirmCancelCaption, "Unsaved changes" },
            { ConfirmCancelMessage, "There are unsaved changes in the dialog. Do you wish to discard them?" },
            { ProfileIncompleteCaption, "Incomplete settings" },
            { ProfileIncompleteMessage, "The settings are incomplete. Do you wish to discard them?" },
            { UnexpectedError, "Unexpected error" },
            { ConnectionError, "Connection error" },
            { TMLookupError, "TM lookup error" },
            { ConcordanceError, "Concordance error" },
            { TBLookupError, "TB lookup error" },
        };


        /// <summary>
        /// Private so no other code can create a second instance beside the one held in instance.
        /// </summary>
        private LocalizationHelper() { }



        public static LocalizationHelper Instance {
            get {
                return instance;
            }
        }


        /// <summary>
        /// Overwrites any previously stored TM environment; the setter does not check the argument
        /// for null.
        /// </summary>
        public void SetTMEnvironment(RentaZo.TMInterfaces.IEnvironment environment) {
            this.tmEnvironment = environment;
        }

        /// <summary>
        /// Like SetTMEnvironment, this replaces the stored TB reference on the shared instance.
        /// </summary>
        public void SetTBEnvironment(RentaZo.TBInterfaces.IEnvironment environment) {
            this.tbEnvironment = environment;
        }

        /// <summary>
        /// Uses the dictionary indexer, so an unknown key throws KeyNotFoundException and a null
        /// key throws ArgumentNullException instead of returning a fallback text.
        /// </summary>
        public String GetResourceString(string key) {
            return this.defaultTexts[key];
        }
    }
}
