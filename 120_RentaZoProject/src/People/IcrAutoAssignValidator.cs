using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.TabDocuments.Dashboard.PM;

namespace RentaZo.Project.People
{
    /// <summary>
    /// Checks whether ICR and translation users are assigned correctly to a Project translation document.
    /// This is used when automatic ICR user assignment is enabled.
    /// Specifically: For each (language; role ID) pair, the users assigned with it must either all be ICR users
    /// or none of them may be an ICR user.
    /// </summary>
    internal class IcrAutoAssignValidator
    {
        private readonly IReadOnlyList<UserLanguagesAndRoles> users;
        private readonly HashSet<Guid> icrUserIds;

        public IcrAutoAssignValidator(IReadOnlyList<UserLanguagesAndRoles> users, HashSet<Guid> icrUserIds)
        {
            this.users = users;
            this.icrUserIds = icrUserIds;
        }

        internal bool Validate()
        {
            var userIdsBySameLanguageAndRole = this.GetUserIdsBySameLanguageAndRole(this.users);
            // A group fails when it is mixed, meaning at least one ICR user and at least one other
            // user. For "de#2" with users A (ICR) and B (not ICR), the result is false. With both
            // ICR or neither, it is true. No users or no pairs gives true.
            return !userIdsBySameLanguageAndRole
                .Any(u => u.Value.Any(this.icrUserIds.Contains) && !u.Value.All(this.icrUserIds.Contains));
        }

        private IReadOnlyDictionary<string, HashSet<Guid>> GetUserIdsBySameLanguageAndRole(IReadOnlyList<UserLanguagesAndRoles> users)
        {
            Dictionary<string, HashSet<Guid>> userIdsBySameLanguageAndRole = new Dictionary<string, HashSet<Guid>>();
            foreach (UserLanguagesAndRoles user in users)
            {
                this.CollectUserByLanguagesAndRoles(userIdsBySameLanguageAndRole, user);
            }

            return userIdsBySameLanguageAndRole;
        }

        private void CollectUserByLanguagesAndRoles(Dictionary<string, HashSet<Guid>> userIdsBySameLanguageAndRole, UserLanguagesAndRoles user)
        {
            foreach (LanguageAndRole languageAndRole in user.LanguagesAndRoles)
            {
                // Language code and role id are joined with '#', for example "fr#3". The HashSet
                // keeps a user once even if the same pair is listed twice.
                string key = this.GetLanguageAndRoleKey(languageAndRole);
                if (userIdsBySameLanguageAndRole.ContainsKey(key))
                {
                    userIdsBySameLanguageAndRole[key].Add(user.UserGuid);
                }
                else
                {
                    userIdsBySameLanguageAndRole[key] = new HashSet<Guid> { user.UserGuid };
                }
            }
        }

        private string GetLanguageAndRoleKey(LanguageAndRole languageAndRole)
        {
            return $"{languageAndRole.LanguageCode}#{languageAndRole.RoleId}";
        }
    }

    internal class LanguageAndRole
    {
        public string LanguageCode { get; set; }
        public ushort RoleId { get; set; }
    }

    internal class UserLanguagesAndRoles
    {
        public Guid UserGuid { get; set; }
        public IReadOnlyList<LanguageAndRole> LanguagesAndRoles { get; set; }
    }
}
