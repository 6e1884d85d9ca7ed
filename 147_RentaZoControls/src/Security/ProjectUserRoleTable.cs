/*
 * Builds, for one language code, a lookup of which users hold the translator, reviewer-1 and
 * reviewer-2 roles, stored as bit flags per user. Server users are keyed by UserGuid, and local
 * users, whose UserGuid is Guid.Empty, by UserName.
 */
using System;
using System.Collections.Generic;

using RentaZo.Common;

namespace RentaZo.Controls.Security
{
    public class ProjectUserRoleTable
    {
        /// <summary>
        /// Distinct bits, so one byte can hold any mix of the three roles.
        /// </summary>
        const byte TRANLATORFLAG = 1;
        const byte REVIEWER1FLAG = 2;
        const byte REVIEWER2FLAG = 4;

        public bool IsTranslator(ProjectUserInfo user)
        {
            return IsUserInRole(user, TRANLATORFLAG);
        }

        public bool IsReviewer1(ProjectUserInfo user)
        {
            return IsUserInRole(user, REVIEWER1FLAG);
        }

        public bool IsReviewer2(ProjectUserInfo user)
        {
            return IsUserInRole(user, REVIEWER2FLAG);
        }

         private bool IsUserInRole(ProjectUserInfo user, byte myflag)
        {
            bool ret;
            // Uses the same key choice as the constructor; a user absent from the table holds no
            // role.
            if (user.UserGuid == Guid.Empty)
            {
                if (!localUsers.ContainsKey(user.UserName))
                    return false;
                // Bit test: a stored 5 passes for flags 1 and 4 but not for 2.
                ret = ((localUsers[user.UserName] & myflag) > 0);
            }
            else
            {
                if (!serverUsers.ContainsKey(user.UserGuid))
                    return false;
                ret = ((serverUsers[user.UserGuid] & myflag) > 0);
            }
            return ret;
        }
        /// <summary>
        /// Field initializers run before the constructor body, so both dictionaries exist even when
        /// assignInfos is null.
        /// </summary>
        Dictionary<Guid, byte> serverUsers = new Dictionary<Guid, byte>();
        Dictionary<string, byte> localUsers = new Dictionary<string, byte>();
        
        public ProjectUserRoleTable(string langcode, List<ProjectUserAutoAssignInfoForRoleAndLang> assignInfos)
        {
            // A null list leaves the table empty, so every role query returns false.
            if (assignInfos == null )
                return;
            foreach (ProjectUserAutoAssignInfoForRoleAndLang lp in assignInfos)
            {
                // Language codes are compared by exact string equality.
                if (lp.LanguageCode != langcode)
                    continue;
                // RoleId 1000, 2000 and 3000 map to the three flags; any other RoleId leaves 0,
                // which still records its users but with no role.
                byte myflag = 0;
                if (lp.RoleId == 1000)
                    myflag = TRANLATORFLAG;
                if (lp.RoleId == 2000)
                    myflag = REVIEWER1FLAG;
                if (lp.RoleId == 3000)
                    myflag = REVIEWER2FLAG;
                foreach (ProjectUserInfo myuser in lp.Users)
                {
                    if (myuser.UserGuid == Guid.Empty)
                    {
                        // Local user
                        if (localUsers.ContainsKey(myuser.UserName))
                            localUsers[myuser.UserName] |= myflag; 
                        else
                            localUsers.Add(myuser.UserName, myflag);
                    }
                    else
                    {
                        // Repeated users are merged with OR, so a user in both the translator and
                        // reviewer-2 lists ends with 1 | 4 = 5.
                        if (serverUsers.ContainsKey(myuser.UserGuid))
                            serverUsers[myuser.UserGuid] |= myflag; 
                        else
                            serverUsers.Add(myuser.UserGuid, myflag);
                    }
                }
            }
        }
    }
}
