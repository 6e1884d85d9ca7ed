/*
 * Holds one user's preferences as XML under a LanguageTerminalPreferences root: credentials,
 * cached client and subject names, a project-creation flag and the role. The user name and
 * password are serialized only in encrypted form. Their plaintext properties are ignored by the
 * serializer and go through DPAPIHelper with the current-user store on every access.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Bridarix.Utils.Security;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Common.LanguageTerminal.Client
{
    [XmlRoot("LanguageTerminalPreferences")]
    public class LanguageTerminalUserData : ILanguageTerminalUserData
    {
        /// <summary>
        /// Collects XML elements this type does not know, so they survive a load-and-save round
        /// trip.
        /// </summary>
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public string UserNameEncrypted;

        [XmlIgnore]
        public string UserName
        {
            get
            {
                // An empty or missing encrypted value reads as null and is never passed to
                // Decrypt.
                if (!string.IsNullOrEmpty(UserNameEncrypted))
                    return DPAPIHelper.Decrypt(UserNameEncrypted, DPAPIHelper.Store.CurrentUser);
                else
                    return null;
            }
            set
            {
                UserNameEncrypted = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.CurrentUser);
            }
        }

        public string PasswordEncrypted;

        [XmlIgnore]
        public string Password
        {
            get
            {
                if (!string.IsNullOrEmpty(PasswordEncrypted))
                    return DPAPIHelper.Decrypt(PasswordEncrypted, DPAPIHelper.Store.CurrentUser);
                else
                    return null;
            }
            set
            {
                PasswordEncrypted = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.CurrentUser);
            }
        }

        public string UserFullName;

        /// <summary>
        /// Names of clients (LTProjectCategory.Account) from previous server sessions.
        /// </summary>
        public List<string> Clients = null;
        /// <summary>
        /// Names of subjects (LTProjectCategory.Subject) from previous server sessions.
        /// </summary>
        public List<string> Subjects = null;

        public bool CreateLTProject;

        /// <summary>
        /// Current user's role.
        /// </summary>
        [XmlIgnore]
        public LTUserRoles Role;

        [XmlElement("Role")]
        public string RoleString
        {
            get
            {
                return Role.ToString();
            }
            set
            {
                LTUserRoles role;
                // Unknown text falls back to Viewer. Numeric text also parses, so "1" gives Admin.
                if (Enum.TryParse(value, out role))
                    Role = role;
                else
                    Role = LTUserRoles.Viewer;
            }
        }

        public LanguageTerminalUserData()
        {
            // XmlSerializer runs this constructor before applying elements, so a file without
            // CreateLTProject leaves it true.
            CreateLTProject = true;
        }

        public void ClearCredentials()
        {
            // Only the credentials and full name are cleared; Role, Clients and Subjects are kept.
            UserNameEncrypted = null;
            PasswordEncrypted = null;
            UserFullName = null;
        }

        public bool IsSet()
        {
            // Both encrypted values must be non-empty; a stored name without a password does not
            // count.
            return !string.IsNullOrEmpty(PasswordEncrypted) && !string.IsNullOrEmpty(UserNameEncrypted);
        }
    }
}
