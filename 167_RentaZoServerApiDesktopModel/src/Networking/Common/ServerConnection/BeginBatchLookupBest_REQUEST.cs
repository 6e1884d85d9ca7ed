namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection
{
    /// <summary>
    /// Immutable request holding LookupServerInfo entries and a TMBatchLookupReason; the
    /// no-argument constructor gives a null array and a default reason.
    /// </summary>
    public record BeginBatchLookupBest_REQUEST(RentaZo.TranslationMemory.Common.LookupServerInfo[] lookupServerInfos, RentaZo.TranslationMemory.Common.TMBatchLookupReason reason)
    {
        public BeginBatchLookupBest_REQUEST() : this(null, default)
        {
        }
    }
}
