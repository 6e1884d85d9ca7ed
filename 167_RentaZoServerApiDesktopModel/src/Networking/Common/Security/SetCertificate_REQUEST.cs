/*
 * Record pairing a user Guid with a certificate thumbprint held as a byte array.
 */
using System;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Security;

public record SetCertificate_REQUEST(Guid userSid, byte[] thumbprint)
{
    /// <summary>
    /// Leaves thumbprint null, so code reading it must allow a missing array.
    /// </summary>
    public SetCertificate_REQUEST() : this(default, null)
    {
    }
}
