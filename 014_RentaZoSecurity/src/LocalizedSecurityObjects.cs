/*
 * Exposes localized names and descriptions of the built-in security groups as static properties
 * backed by RentaZoResourceManager. Each property is an expression-bodied getter, so the lookup
 * runs again on every read and nothing is cached here. Keys take the form "GroupName.<group>" or
 * "GroupDesc.<group>".
 */
using RentaZo.Common;

namespace RentaZo.Security
{
    public static class LocalizedSecurityObjects
    {
        /// <summary>
        /// Every group has a _Name/_Desc pair whose keys differ only in the GroupName./GroupDesc.
        /// prefix, so a new group needs both resource entries.
        /// </summary>
        public static class Groups
        {
            public static string Administrators_Name => RentaZoResourceManager.Instance.GetString("GroupName.Administrators");
            public static string Administrators_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Administrators");

            public static string Everyone_Name => RentaZoResourceManager.Instance.GetString("GroupName.Everyone");
            public static string Everyone_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Everyone");

            /// <summary>
            /// The key contains a space, "Project managers", unlike the property name, and it must
            /// match the resource entry exactly.
            /// </summary>
            public static string ProjectManagers_Name => RentaZoResourceManager.Instance.GetString("GroupName.Project managers");
            public static string ProjectManagers_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Project managers");

            public static string Terminologists_Name => RentaZoResourceManager.Instance.GetString("GroupName.Terminologists");
            public static string Terminologists_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Terminologists");

            public static string Translators_Name => RentaZoResourceManager.Instance.GetString("GroupName.Translators");
            public static string Translators_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Translators");

            /// <summary>
            /// The lowercase leading letter appears in both the property and the key; renaming the
            /// property does not change the key, which must keep matching the resource.
            /// </summary>
            public static string miroNexExternalUsers_Name => RentaZoResourceManager.Instance.GetString("GroupName.miroNexExternalUsers");
            public static string miroNexExternalUsers_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.miroNexExternalUsers");

            public static string Publishers_Name => RentaZoResourceManager.Instance.GetString("GroupName.Publishers");
            public static string Publishers_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.Publishers");

            public static string WebTransPriority_Name => RentaZoResourceManager.Instance.GetString("GroupName.WebTransPriority");
            public static string WebTransPriority_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.WebTransPriority");

            public static string LanguageTerminalVendors_Name => RentaZoResourceManager.Instance.GetString("GroupName.LanguageTerminalVendors");
            public static string LanguageTerminalVendors_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.LanguageTerminalVendors");

            /// <summary>
            /// The two plugin groups differ only in Lookup versus Update, in both the property
            /// names and the keys.
            /// </summary>
            public static string PluginUserWithLookupRights_Name => RentaZoResourceManager.Instance.GetString("GroupName.PluginUserWithLookupRights");
            public static string PluginUserWithLookupRights_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.PluginUserWithLookupRights");

            public static string PluginUserWithUpdateRights_Name => RentaZoResourceManager.Instance.GetString("GroupName.PluginUserWithUpdateRights");
            public static string PluginUserWithUpdateRights_Desc => RentaZoResourceManager.Instance.GetString("GroupDesc.PluginUserWithUpdateRights");
        }
    }
}
