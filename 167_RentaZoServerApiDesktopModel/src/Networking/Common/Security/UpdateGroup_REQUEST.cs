/*
 * Record carrying a GroupInfo named userInfo and a UserInfoCollection named groupInfos.
 */
using RentaZo.Networking.Common.Security;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Security;

public record UpdateGroup_REQUEST(GroupInfo userInfo, UserInfoCollection groupInfos)
{
    /// <summary>
    /// Both members stay null in this form.
    /// </summary>
    public UpdateGroup_REQUEST() : this(null, null)
    {
    }
}
