/*
 * Casting UserData finds the user's active group by id and keeps its trimmed name; First throws if
 * no group matches.
 */
using System.Linq;
using RentaZo.GarriVo.GarriVoAPI;

namespace RentaZo.GarriVo
{
    public class PluginUser
    {
        public string GroupName { get; set; }

        public static explicit operator PluginUser(UserData apiUser)
        {
            return new PluginUser()
            {
                GroupName = apiUser.userGroups.Where(group => group.id == apiUser.activeGroup).First().name.Trim()
            };
        }
    }
}
