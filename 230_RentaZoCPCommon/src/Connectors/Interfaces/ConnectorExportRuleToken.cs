namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// A placeholder a connector offers for export path rules, written in a rule as "&lt;Name&gt;".
    /// </summary>
    public class ConnectorExportRuleToken
    {
        public string Name { get; protected set; }

        public override string ToString()
        {
            return "<" + Name + ">";
        }
    }
}
