/*
 * Record carrying a product Guid, a Sid user identifier and an expiry DateTime whose name says
 * UTC, though its Kind is not checked here.
 */
using System;

using RentaZo.Networking.Common.Security;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ELMAdmin
{
    public record NewLicense_REQUEST(Guid productId, Sid userId, DateTime expiryUtc)
    {
        /// <summary>
        /// With no arguments, each value is its type's default, so expiry is DateTime.MinValue.
        /// </summary>
        public NewLicense_REQUEST() : this(default(Guid), default(Sid), default(DateTime))
        {
        }
    }
}
