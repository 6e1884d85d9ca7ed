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
        GetConnectedProjectPermsOnDemand
    }
}
