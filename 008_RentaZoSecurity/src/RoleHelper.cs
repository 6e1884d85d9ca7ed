/*
 * Maps Role enum values to group name strings by array position, and maps group names to localized
 * display names. ClaimsPrincipalExtensions passes the mapped name to IsInRole.
 */
namespace RentaZo.Security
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
        /// The order is the mapping: RoleToString returns the element at the enum's integer value,
        /// so reordering or inserting entries changes which name each Role yields.
        /// </summary>
        private static readonly string[] allRoles = new [] {
            Administrators,
            ProjectManagers,
            Translators,
            Terminologists,
            MiroNexExternalUsers,
            Everyone,
            Publishers,
            GroupPMs,
            InCountryReviewers,
            CheckOutCrew,
        };

        public static string RoleToString(Role role)
        {
            // A Role whose integer value lies outside 0 to 9 throws IndexOutOfRangeException.
            return allRoles[(int)role];
        }

        /// <summary>
        /// Returns the backing array itself, not a copy, so an element written through it changes
        /// what RoleToString returns.
        /// </summary>
        public static string[] AllRoles { get { return allRoles; } }

        /// <summary>
        /// Looks up a display name by exact, case-sensitive match on the stored group name.
        /// </summary>
        public static string GetLocalizedName(string roleName)
        {
            switch (roleName)
            {
                case Administrators:
                    return LocalizedSecurityObjects.Groups.Administrators_Name;
                case ProjectManagers:
                    return LocalizedSecurityObjects.Groups.ProjectManagers_Name;
                case Translators:
                    return LocalizedSecurityObjects.Groups.Translators_Name;
                case Terminologists:
                    return LocalizedSecurityObjects.Groups.Terminologists_Name;
                case MiroNexExternalUsers:
                    return LocalizedSecurityObjects.Groups.miroNexExternalUsers_Name;
                case Everyone:
                    return LocalizedSecurityObjects.Groups.Everyone_Name;
                case Publishers:
                    return LocalizedSecurityObjects.Groups.Publishers_Name;
                // Names without a case, including GroupPMs, InCountryReviewers, CheckOutCrew and
                // any unknown string, are returned unchanged.
                default:
                    return roleName;
            }
        }
    }
}
