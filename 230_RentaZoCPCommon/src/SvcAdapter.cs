using System.Linq;
using V1 = RentaZo.CP.Connectors.Interfaces;
using Svc = RentaZo.CP.Common.MgtInterface;

namespace RentaZo.CP.Common
{
    /// <summary>
    /// Converts between the connectors' types and the management service's wire types: In towards
    /// the service, Out towards the connectors. A null array stays null.
    /// Written from its callers (the client's ConnectorInterface and connection properties); no part holds it.
    /// </summary>
    public static class SvcAdapter
    {
        public static class In
        {
            public static Svc.ConnectionParam[] ConvertConnectionArray(V1.ConnectionParam[] connectionParams)
            {
                return connectionParams == null ? null : connectionParams.Select(p => new Svc.ConnectionParam { Key = p.Key, Value = p.Value }).ToArray();
            }
        }

        public static class Out
        {
            public static V1.ConnectionParam[] ConvertConnectionArray(Svc.ConnectionParam[] connectionParams)
            {
                return connectionParams == null ? null : connectionParams.Select(p => new V1.ConnectionParam(p.Key, p.Value)).ToArray();
            }
        }
    }
}
