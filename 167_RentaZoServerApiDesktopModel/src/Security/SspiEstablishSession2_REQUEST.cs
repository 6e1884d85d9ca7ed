/*
 * Request record carrying an SSPI session Guid, the client's token bytes and SsoClientLoginInfo.
 */
using System;
using RentaZo.Security.Client.Login;

namespace RentaZo.Server.Api.Desktop.Model.Security;

public record SspiEstablishSession2_REQUEST(Guid sspiSessionId, byte[] clientToken, SsoClientLoginInfo loginInfo)
{
    /// <summary>
    /// Parameterless form gives Guid.Empty with a null token and null login info.
    /// </summary>
    public SspiEstablishSession2_REQUEST() : this(default, null, null)
    {
    }
}
