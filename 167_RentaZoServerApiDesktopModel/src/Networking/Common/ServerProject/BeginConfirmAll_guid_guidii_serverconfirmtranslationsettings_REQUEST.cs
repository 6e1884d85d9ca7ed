using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// The purpose of this class instance is to convey parameter values that are validated again after being sent via network (even if
    /// validated before). 
    /// <para>Note that these are in camelCase for backward compatibility with rentaZo desktop.</para>
    /// </summary>
    public record BeginConfirmAll_guid_guidii_serverconfirmtranslationsettings_REQUEST(Guid serverProjectGuid, Guid[] docGuids, RentaZo.Networking.Common.ServerProject.ServerConfirmTranslationSettings settings)
    {
        /// <summary>
        /// All three members start at defaults: Guid.Empty, a null array and null settings; every
        /// one is revalidated on the server.
        /// </summary>
        public BeginConfirmAll_guid_guidii_serverconfirmtranslationsettings_REQUEST() : this(default(Guid), null, null)
        {
        }

        /// <summary>
        /// serverProjectGuid.
        /// </summary>
        public Guid serverProjectGuid { get; init; } = serverProjectGuid;
        /// <summary>
        /// docGuids.
        /// </summary>
        public Guid[] docGuids { get; init; } = docGuids;

        /// <summary>
        /// settings.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ServerConfirmTranslationSettings settings { get; init; } = settings;

    }
}
