/*
 * Provides localized display names and descriptions for the built-in groups by reading keys from
 * the shared resource manager. Each property is expression-bodied, so every read calls GetString
 * again and nothing is cached here; the value is whatever the resource manager returns at that
 * moment. Names use keys of the form "GroupName.X" and descriptions use "GroupDesc.X", one pair
 * per group.
 */
using RentaZo.Common;

namespace RentaZo.Security
{
    public static class LocalizedSecurityObjects
    {
        /// <summary>
        /// Callers reach these members as LocalizedSecurityObjects.Groups.X_Name.
        /// RoleHelper.GetLocalizedName maps role-name strings to seven of the _Name properties.
        /// </summary>
        public static class Groups
        {
            public static string Administrators_Name => RentaZoResourceManager.Instance.GetString("GroupName.Administrators");
            public static string Administrators_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Administrators");

            /// <summary>
            /// Everyone is both a role constant and a group here, and RoleHelper maps the role name
            /// "Everyone" to this property.
            /// </summary>
            public static string Everyone_Name => RentaZoResourceManager.Instance.GetString("GroupName.Everyone");
            public static string Everyone_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Everyone");

            /// <summary>
            /// The resource key contains a space, "Project managers", which differs from the role
            /// constant "projectmanager". Lookups use these exact keys.
            /// </summary>
            public static string ProjectManagers_Name => RentaZoResourceManager.Instance.GetString("GroupName.Project managers");
            public static string ProjectManagers_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Project managers");

            public static string Terminologists_Name => RentaZoResourceManager.Instance.GetString("GroupName.Terminologists");
            public static string Terminologists_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Terminologists");

            public static string Translators_Name => RentaZoResourceManager.Instance.GetString("GroupName.Translators");
            public static string Translators_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Translators");

            /// <summary>
            /// The key begins with a lowercase "rentaZo", unlike the role constant.
            /// </summary>
            public static string miroNexExternalUsers_Name => RentaZoResourceManager.Instance.GetString("GroupName.miroNexExternalUsers");
            public static string miroNexExternalUsers_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.miroNexExternalUsers");

            public static string Publishers_Name => RentaZoResourceManager.Instance.GetString("GroupName.Publishers");
            public static string Publishers_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Publishers");

            /// <summary>
            /// No group from here down has a case in RoleHelper.GetLocalizedName, so these
            /// properties are reached only by direct reference.
            /// </summary>
            public static string WebTransPriority_Name => RentaZoResourceManager.Instance.GetString("GroupName.WebTransPriority");
            public static string WebTransPriority_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.WebTransPriority");

            public static string PluginUserWithLookupRights_Name => RentaZoResourceManager.Instance.GetString("GroupName.PluginUserWithLookupRights");
            public static string PluginUserWithLookupRights_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.PluginUserWithLookupRights");

            public static string PluginUserWithUpdateRights_Name => RentaZoResourceManager.Instance.GetString("GroupName.PluginUserWithUpdateRights");
            public static string PluginUserWithUpdateRights_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.PluginUserWithUpdateRights");

            public static string InCountryReviewers_Name => RentaZoResourceManager.Instance.GetString("GroupName.InCountryReviewers");
            public static string InCountryReviewers_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.InCountryReviewers");

            public static string CheckOutCrew_Name => RentaZoResourceManager.Instance.GetString("GroupName.CheckOutCrew");
            public static string CheckOutCrew_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.CheckOutCrew");
        }
    }
}
