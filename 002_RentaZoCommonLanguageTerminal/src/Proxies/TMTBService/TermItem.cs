namespace RentaZo.Common.LanguageTerminal.Proxies.TMTBService
{
    /// <summary>
    /// Written from its callers (no part holds it; 209's LTDataConversion): one term item of a
    /// language entry, with its definition and terms, as the service sends it.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="TermItem", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class TermItem
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Definition { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public TermEntry[] TermEntries { get; set; }
    }
}
