namespace RentaZo.CP.Connectors.Interfaces.Exceptions
{
    public class ContentChangedException : ConnectorException
    {
        public ContentChangedException(string contentId, string expectedVersion, string currentVersion)
            : base(nameof(ContentChangedException), string.Format("The content {0} changed: version {1} expected, {2} found.", contentId, expectedVersion, currentVersion))
        {
        }
    }
}
