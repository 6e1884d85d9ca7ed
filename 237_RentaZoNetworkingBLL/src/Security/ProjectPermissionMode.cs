#region Using directives

using RentaZo.Networking.Common;
using RentaZo.MTInterfaces;
using System.Xml.Xsl;

#endregion

namespace RentaZo.Networking.BLL.Security
{
    /// <summary>
    /// Chooses whether project permissions are persisted in the database or fetched when needed.
    /// </summary>
    public enum ProjectPermissionMode
    {
        StoreProjectPermsInDB,
        GetConnectedProjectPermsOnDemand,
        // CachingAuthorizationModule's older name of the stored mode (the project grants read with the user's from the database).
        GetAllProjectPermsOnLogin = StoreProjectPermsInDB
    }
}
