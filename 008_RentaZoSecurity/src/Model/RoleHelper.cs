/*
 * Converts Role enum values to the role-name strings of RoleConst and maps such names to localized
 * group display names. RoleToString indexes a fixed array. GetLocalizedName switches on its own
 * copies of the same strings and returns the input when no case matches.
 */
using Bridarix.Utils;

namespace RentaZo.Security.Model
{
    public static class RoleHelper
    {
        private const string Administrators = "admin";
        private const string ProjectManagers = "projectmanager";
        private const string Translators = "Translators";
        private const string Terminologists = "Terminologists";
        private const string MiroNexExternalUsers = "MiroNexExternalUsers";
        private const string Everyone = "Everyone";
        private const string Publishers = "Publushers";
        private const string GroupPMs = "GroupPMs";
        private const string InCountryReviewers = "InCountryReviewers";
        private const string CheckOutCrew = "CheckOutCrew";

        /// <summary>
        /// Array positions must follow the Role enum values. For example, Role.Translator is 2, so
        /// RoleToString reads allRoles[2], which is "Translators".
        /// </summary>
        private static readonly string[] allRoles = new string[] { 
            RoleConst.Administrators, 
            RoleConst.ProjectManagers, 
            RoleConst.Translators, 
            RoleConst.Terminologists, 
            RoleConst.MiroNexExternalUsers, 
            RoleConst.Everyone, 
            RoleConst.Publishers, 
            RoleConst.GroupPMs, 
            RoleConst.InCountryReviewers,
            RoleConst.CheckOutCrew
        };

        public static string RoleToString(Role role)
        {
            return allRoles[(int)role];
        }

        public static string[] AllRoles
        {
            // Returns the same array instance on every read.
            get { return allRoles; }
        }

        public static string GetLocalizedName(string roleName)
        {
            // A C# switch on a string compares ordinally and case-sensitively, so "Admin" does not
            // match "admin". Names that have no case, such as "GroupPMs" or "CheckOutCrew", come
            // back unchanged.
            switch (roleName)
            {
                case Administrators: return LocalizedSecurityObjects.Groups.Administrators_Name;
                case ProjectManagers: return LocalizedSecurityObjects.Groups.ProjectManagers_Name;
                case Translators: return LocalizedSecurityObjects.Groups.Translators_Name;
                case Terminologists: return LocalizedSecurityObjects.Groups.Terminologists_Name;
                case MiroNexExternalUsers: return LocalizedSecurityObjects.Groups.miroNexExternalUsers_Name;
                case Everyone: return LocalizedSecurityObjects.Groups.Everyone_Name;
                case Publishers: return LocalizedSecurityObjects.Groups.Publishers_Name;
                default: return roleName;
            }
        }
    }



}
