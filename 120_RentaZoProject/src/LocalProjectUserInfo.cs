/*
 * Plain data for a local project's users: each user has a name and a list of language and role
 * pairs, and each pair checks its values when constructed.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project
{
    public class LocalProjectUserInfo
    {
        public string UserName;
        public List<LocalProjectUserLanguageAndRole> LanguagesAndRoles;

        /// <summary>
        /// Leaves both fields null; only the named constructor creates the role list.
        /// </summary>
        public LocalProjectUserInfo() { }
        public LocalProjectUserInfo(string userName)

        {
            UserName = userName;
            LanguagesAndRoles = new List<LocalProjectUserLanguageAndRole>();
        }
    }


    public class LocalProjectUserLanguageAndRole
    {
        public string LanguageCode;
        public ushort RoleId;

        /// <summary>
        /// Skips the checks below, so values set through it are not validated.
        /// </summary>
        public LocalProjectUserLanguageAndRole() { }
        public LocalProjectUserLanguageAndRole(string languageCode, ushort roleId)
        {
            if (string.IsNullOrEmpty(languageCode))
                throw new ArgumentNullException(nameof(languageCode));
            if (!DocumentAssignmentRoles.RolesForAssignment.Contains(roleId))
                throw new ArgumentException("invalid role");

            LanguageCode = languageCode;
            RoleId = roleId;
        }
    }
}
