/*
 * Record pairing a UserInfo with a GroupInfoCollection for one request.
 */
using RentaZo.Networking.Common.Security;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Security;

public record UpdateUser_userinfo_groupinfocollection_REQUEST(UserInfo userInfo, GroupInfoCollection groupInfos)
{
    /// <summary>
    /// The parameterless form leaves both userInfo and groupInfos null.
    /// </summary>
    public UpdateUser_userinfo_groupinfocollection_REQUEST() : this(null, null)
    {
    }
}
