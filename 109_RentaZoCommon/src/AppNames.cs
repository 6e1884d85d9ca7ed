using System.Linq;

namespace RentaZo.Common
{
    /// <summary>
    /// Enumerates the known applications names, as assigned to <see cref="ExternalApiSessionState.AppName"/>.
    /// These identifiers supposed to be unique.
    /// </summary>
    public static class AppNames
    {
        /// <summary>
        /// Signs that the request comes from an unknown source.
        /// </summary>
        public const string Unknown = "";

        /// <summary>
        /// Identifies qTerm's API client code now. (Uses its name, btw.)
        /// </summary>
        public const string qTerm = nameof(qTerm);

        /// <summary>
        /// Identifies miroNex's API client code now. (Uses its name, btw.)
        /// </summary>
        public const string miroNex = nameof(miroNex);

        /// <summary>
        /// Identifies rentaZo itself.
        /// </summary>
        public const string rentaZo = nameof(rentaZo);

        /// <summary>
        /// Identifies WSAPI. This may not be needed if a rentaZo server uses this internally to obtain a ManualDialogTextSource implementation.
        /// </summary>
        public const string WSAPI = nameof(WSAPI);

        /// <summary>
        /// Identifies MorphoWidget API. This may not be needed if a rentaZo server uses this internally to obtain a ManualDialogTextSource implementation.
        /// </summary>
        public const string MorphoWidgetAPI = nameof(MorphoWidgetAPI);

        /// <summary>
        /// Identifies the customer portal API. As CP does not use such objects as dialog text sources, this name was created
        /// for fun, but it might be someday used to identify any demand on Logger. 
        /// </summary>
        public const string CustomerPortal = nameof(CustomerPortal);

        /// <summary>
        /// Dummy name for administration tasks of a RentaZoServer, such as Log Test, which uses Logger without any user knowledge.
        /// </summary>
        public const string rentaZoServer = nameof(rentaZoServer);

        /// <summary>
        /// Name for the API client in RentaZoServerAPI (if this is not used with WSAPI.)
        /// </summary>
        public const string ResAPIClient = "RentaZoServerAPI Client";
    }
}
