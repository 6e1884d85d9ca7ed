using System;
using RentaZo.Networking.Common.ServerProject.Package;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// The purpose of this class instance is to convey parameter values that are validated again after being sent via network (even if
    /// validated before). 
    /// <para>Note that these are in camelCase for backward compatibility with rentaZo desktop.</para>
    /// </summary>
    public record AddServerProjectPackageDetails_REQUEST(Guid serverProjectGuid, ServerProjectPackageDetails details)
    {
        /// <summary>
        /// A parameterless instance carries Guid.Empty and null details, so an unset project cannot
        /// be told apart from an all-zero one by type alone.
        /// </summary>
        public AddServerProjectPackageDetails_REQUEST() : this(default(Guid), null)
        {
        }

        /// <summary>
        /// ServerProjectGuid.
        /// </summary>
        public Guid serverProjectGuid { get; init; } = serverProjectGuid;
        /// <summary>
        /// ServerProjectPackageDetails.
        /// </summary>
        public ServerProjectPackageDetails details { get; init; } = details;

    }
}
