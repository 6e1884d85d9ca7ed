using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// The purpose of this class instance is to convey parameter values that are validated again after being sent via network (even if
    /// validated before). 
    /// <para>Note that these are in camelCase for backward compatibility with rentaZo desktop.</para>
    /// </summary>
    public record BeginCheckDocumentsBeforeExport_REQUEST(Guid projectGuid, Guid[] documentGuids)
    {
        /// <summary>
        /// The document array defaults to null, which differs from an empty array; callers may send
        /// either.
        /// </summary>
        public BeginCheckDocumentsBeforeExport_REQUEST() : this(default(Guid), null)
        {
        }

        /// <summary>
        /// projectGuid.
        /// </summary>
        public Guid projectGuid { get; init; } = projectGuid;
        /// <summary>
        /// documentGuids.
        /// </summary>
        public Guid[] documentGuids { get; init; } = documentGuids;
    }
}
