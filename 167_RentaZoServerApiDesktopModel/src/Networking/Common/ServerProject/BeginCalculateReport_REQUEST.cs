using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// The purpose of this class instance is to convey parameter values that are validated again after being sent via network (even if
    /// validated before). 
    /// <para>Note that these are in camelCase for backward compatibility with rentaZo desktop.</para>
    /// </summary>
    public record BeginCalculateReport_REQUEST(Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.ServerProjectCalculateReportOptions options)
    {
        /// <summary>
        /// Parameterless construction yields Guid.Empty and null options, so both must be checked
        /// after the request arrives.
        /// </summary>
        public BeginCalculateReport_REQUEST() : this(default(Guid), null)
        {
        }

        /// <summary>
        /// serverProjectGuid.
        /// </summary>
        public Guid serverProjectGuid { get; init; } = serverProjectGuid;
        /// <summary>
        /// options.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ServerProjectCalculateReportOptions options { get; init; } = options;
    }
}
