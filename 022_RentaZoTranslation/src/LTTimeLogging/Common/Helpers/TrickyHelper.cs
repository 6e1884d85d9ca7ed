using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.Translation.LTTimeLogging.Common.Helpers
{
    /// <summary>
    /// Looks up the display text of a value through a value-to-resource-key table (written from its
    /// caller, RoleViewModel; no part holds it).
    /// </summary>
    public static class TrickyHelper
    {
        /// <summary>The role numbers (1000 translator, 2000 reviewer 1, 3000 reviewer 2) and the texts naming them.</summary>
        public static readonly IReadOnlyDictionary<ushort, string> RoleActionDictionary = new Dictionary<ushort, string>
        {
            { 1000, "Project.Handoff.Role.Translator" },
            { 2000, "Project.Handoff.Role.Reviewer1" },
            { 3000, "Project.Handoff.Role.Reviewer2" },
        };

        public static string GetTrickyString<TKey>(TKey key, IReadOnlyDictionary<TKey, string> dictionary)
        {
            return RentaZoResourceManager.Instance.GetTrickyString(dictionary[key]);
        }
    }
}
