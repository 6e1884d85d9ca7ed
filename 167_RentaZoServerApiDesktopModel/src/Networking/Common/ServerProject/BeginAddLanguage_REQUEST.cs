using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// The purpose of this class instance is to convey parameter values that are validated again after being sent via network (even if
    /// validated before). 
    /// <para>Note that these are in camelCase for backward compatibility with rentaZo desktop.</para>
    /// </summary>
    public record BeginAddLanguage_REQUEST(Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.ServerProjectAddLanguagesParams options)
    {
        /// <summary>
        /// Defaults are Guid.Empty and null options; these values are what the server sees if the
        /// client omits them.
        /// </summary>
        public BeginAddLanguage_REQUEST() : this(default(Guid), null)
        {
        }

        /// <summary>
        /// ServerProjectGUID.
        /// </summary>
        public Guid serverProjectGuid{ get; init; } = serverProjectGuid;
        /// <summary>
        /// options.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ServerProjectAddLanguagesParams options { get; init; } = options;

    }
}
