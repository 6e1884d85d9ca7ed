using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// A content-gateway connection with the orders the server holds for it.
    /// </summary>
    [Serializable]
    public class CGConnectionWithOrders
    {
        public string ConnectionName;
        public CGOrder[] Orders;
    }
}
