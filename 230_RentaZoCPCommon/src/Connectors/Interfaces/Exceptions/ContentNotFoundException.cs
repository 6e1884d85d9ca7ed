namespace RentaZo.CP.Connectors.Interfaces.Exceptions
{
    public class ContentNotFoundException : ConnectorException
    {
        public ContentNotFoundException(string contentId)
            : base(nameof(ContentNotFoundException), "The content was not found: " + contentId)
        {
        }
    }
}
