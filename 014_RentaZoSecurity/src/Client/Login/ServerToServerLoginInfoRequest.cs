/*
 * Serializable server-to-server login info request that names only the calling client product.
 */
using System;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class ServerToServerLoginInfoRequest
    {
        public readonly ClientProduct ClientProduct;

        public ServerToServerLoginInfoRequest(ClientProduct clientProduct)
        {
            ClientProduct = clientProduct;
        }
    }
}
