namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// One connection setting of a connector, as a key and its text value.
    /// </summary>
    public class ConnectionParam
    {
        public ConnectionParam(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }
        public string Value { get; private set; }
    }
}
