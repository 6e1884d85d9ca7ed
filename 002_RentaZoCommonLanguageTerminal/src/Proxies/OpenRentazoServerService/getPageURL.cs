namespace RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getPageURL", WrapperNamespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", IsWrapped=true)]
    public class getPageURL
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public page page;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("params", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public kvPair[] @params;
        
        public getPageURL()
        {
        }
        
        public getPageURL(page page, kvPair[] @params)
        {
            this.page = page;
            this.@params = @params;
        }
    }
}
