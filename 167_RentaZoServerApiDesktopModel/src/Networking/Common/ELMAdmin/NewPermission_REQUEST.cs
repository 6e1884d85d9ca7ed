/*
 * Record carrying a product Guid, a Sid user identifier and an expiry DateTime, unchecked for
 * Kind.
 */
using System;

using RentaZo.Networking.Common.Security;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ELMAdmin
{
    public record NewPermission_REQUEST(Guid productId, Sid userId, DateTime expiry)
    {
        /// <summary>
        /// With no arguments, each value is its type's default, so expiry is DateTime.MinValue.
        /// </summary>
        public NewPermission_REQUEST() : this(default(Guid), default(Sid), default(DateTime))
        {
        }
    }
}
