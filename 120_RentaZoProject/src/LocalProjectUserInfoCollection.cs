/*
 * A list of project users with lookups by name, role and language, plus AddOrUpdate, which adds a
 * user or a language and role pair only when it is missing.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project
{
    public class LocalProjectUserInfoCollection : List<LocalProjectUserInfo>
    {
        /// <summary>
        /// Names are compared with ==, so matching is exact and case-sensitive.
        /// </summary>
        public bool Contains(string userName) => this.Any(x => x.UserName == userName);

        /// <summary>
        /// Yields each user who holds the role in at least one language, once per user.
        /// </summary>
        public IEnumerable<string> GetUsers(ushort role) =>
            this.Where(pu => pu.LanguagesAndRoles.Any(lr => lr.RoleId == role))
            .Select(pu => pu.UserName);

        /// <summary>
        /// The language and the role must match on the same pair.
        /// </summary>
        public IEnumerable<string> GetUsers(string languageCode, ushort role) =>
            this.Where(pu => pu.LanguagesAndRoles.Any(lr => lr.LanguageCode == languageCode && lr.RoleId == role))
            .Select(pu => pu.UserName);

        internal void AddOrUpdate(string userName, ushort role, string languageCode)
        {
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentNullException(nameof(userName));
            if (string.IsNullOrEmpty(languageCode))
                throw new ArgumentNullException(nameof(languageCode));

            var pui = this.FirstOrDefault(x => x.UserName == userName);
            if (pui == null)
            {
                pui = new LocalProjectUserInfo(userName);
                this.Add(pui);
            }
            // A pair already present is not added twice. An invalid role throws from the pair
            // constructor after a new user may already have been added with an empty list.
            if (!pui.LanguagesAndRoles.Any(x => x.LanguageCode == languageCode && x.RoleId == role))
                pui.LanguagesAndRoles.Add(new LocalProjectUserLanguageAndRole(languageCode, role));
        }
    }
}
