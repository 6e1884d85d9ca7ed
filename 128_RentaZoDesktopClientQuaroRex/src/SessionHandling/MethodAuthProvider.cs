using RentaZo.Security.Common;
using RentaZo.Security.Client.WCF;

using Bridarix.Utils.WCF;

using System;
using System.Collections.Generic;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling;
internal class MethodAuthProvider : IMethodAuthProvider
{
    /// <summary>
    /// The DravolioWebClient client type reads anonymous methods through a DAL-backed lookup. Every
    /// other client type uses the type-based lookup.
    /// </summary>
    public HashSet<string> GetAnonymMethods(Type type, AuthorizationClientType client) => client is AuthorizationClientType.DravolioWebClient
            ? MethodAuthHelper.GetAnonymMethodsForMqClient(type, new MethodAuthHelperDAL())
            : MethodAuthHelper.GetAnonymMethodsForClient(type, client);
}
