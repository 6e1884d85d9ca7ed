/*
 * Holds a name and a value string; the one-argument constructor uses the name as the value too,
 * and both stay settable.
 */
namespace RentaZo.Networking.Client.Termbase
{
    class NameValueItem
    {
        public NameValueItem(string name)
        {
            this.Name = name;
            this.Value = name;
        }

        public NameValueItem(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }
}
