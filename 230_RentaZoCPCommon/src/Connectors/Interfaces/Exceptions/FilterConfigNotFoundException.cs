namespace RentaZo.CP.Connectors.Interfaces.Exceptions
{
    public class FilterConfigNotFoundException : ConnectorException
    {
        public FilterConfigNotFoundException(string filterConfigId)
            : base(nameof(FilterConfigNotFoundException), "The filter configuration was not found: " + filterConfigId)
        {
        }
    }
}
