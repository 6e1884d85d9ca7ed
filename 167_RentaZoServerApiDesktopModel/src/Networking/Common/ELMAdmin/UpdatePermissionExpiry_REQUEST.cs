/*
 * Record carrying a product Guid, a Sid named id and an expiry DateTime.
 */
using System;

using RentaZo.Networking.Common.Security;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ELMAdmin
{
    public record UpdatePermissionExpiry_REQUEST(Guid productId, Sid id, DateTime expiry)
    {
        /// <summary>
        /// With no arguments, each value is its type's default, so expiry is DateTime.MinValue and
        /// productId is Guid.Empty.
        /// </summary>
        public UpdatePermissionExpiry_REQUEST() : this(default(Guid), default(Sid), default(DateTime))
        {
        }
    }
}
