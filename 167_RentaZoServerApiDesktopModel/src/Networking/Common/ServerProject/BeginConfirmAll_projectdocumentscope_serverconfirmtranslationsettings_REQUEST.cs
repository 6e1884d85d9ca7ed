namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// The purpose of this class instance is to convey parameter values that are validated again after being sent via network (even if
    /// validated before). 
    /// <para>Note that these are in camelCase for backward compatibility with rentaZo desktop.</para>
    /// </summary>
    public record BeginConfirmAll_projectdocumentscope_serverconfirmtranslationsettings_REQUEST(RentaZo.Networking.Common.ServerProject.ProjectDocumentScope scope, RentaZo.Networking.Common.ServerProject.ServerConfirmTranslationSettings settings)
    {
        /// <summary>
        /// Both scope and settings default to null, so a request built this way names no documents
        /// and no confirmation settings.
        /// </summary>
        public BeginConfirmAll_projectdocumentscope_serverconfirmtranslationsettings_REQUEST() : this(null, null)
        {
        }

        /// <summary>
        /// scope.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ProjectDocumentScope scope { get; init; } = scope;

        /// <summary>
        /// settings.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ServerConfirmTranslationSettings settings { get; init; } = settings;
    }
}
