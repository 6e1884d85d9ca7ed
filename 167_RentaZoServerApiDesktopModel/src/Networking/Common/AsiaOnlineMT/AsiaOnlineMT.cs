namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.AsiaOnlineMT
{
    /// <summary>
    /// Request to get AsiaOnline Language Code.
    /// </summary>
    /// <param name="sourceMQShortName">Source Language Short name.</param>
    /// <param name="targetMQShortName">Target Language Short name.</param>
    /// <param name="actualConfig">AsiaOnline Configuration.</param>
    /// <param name="aoLangPairs">AsiaOnline language pairs.</param>
    public record GetAOLangCodeFromMQShorts_REQUEST(string sourceMQShortName, string targetMQShortName, RentaZo.Networking.Common.AsiaOnlineMT.AsiaOnlineConfig actualConfig, System.Collections.Generic.List<RentaZo.Networking.Common.AsiaOnlineMT.AsiaOnlineLanguagePair> aoLangPairs)
    {
        /// <summary>
        /// Parameterless constructor for serializers; every member, including the aoLangPairs list,
        /// starts null rather than empty, so readers must handle a missing list.
        /// </summary>
        public GetAOLangCodeFromMQShorts_REQUEST() : this(null, null, null, null) { }
    }

    ///<summary>
    /// Looking for AsiaOnline Languagepair Code By RentaZo Language pairs.
    /// </summary>
    /// <param name="sourceMQShortName">Source Language Short name.</param>
    /// <param name="targetMQShortName">Target Language Short name.</param>
    public record LookingForAOLanguagepairCode_REQUEST(string sourceMQShortName, string targetMQShortName)
    {
        /// <summary>
        /// Parameterless constructor for serializers; both short names start null until populated.
        /// </summary>
        public LookingForAOLanguagepairCode_REQUEST() : this(null, null) { }
    }
}
