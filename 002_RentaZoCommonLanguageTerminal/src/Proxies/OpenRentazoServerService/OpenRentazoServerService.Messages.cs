namespace RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService
{
    using System.Xml.Serialization;

    // The request, reply and fault messages of OpenRentazoServerService (OpenRentazoServerService.cs) and its
    // kvPair data type, in the form of getPageURL.cs beside them (the other half of this service reference, in
    // no part): members as OpenRentazoServerServiceClient sets and reads them, unqualified elements.

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getServiceEndpoint", WrapperNamespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", IsWrapped=true)]
    public class getServiceEndpoint
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public serviceEndpoint endPointName;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getServiceEndpointResponse", WrapperNamespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", IsWrapped=true)]
    public class getServiceEndpointResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUserStatus", WrapperNamespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", IsWrapped=true)]
    public class getUserStatus
    {
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUserStatusResponse", WrapperNamespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", IsWrapped=true)]
    public class getUserStatusResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public userStatus @return;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getPageURLResponse", WrapperNamespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", IsWrapped=true)]
    public class getPageURLResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    /// <summary>Written from its callers (no part holds it): a key and its value of getPageURL's params.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class kvPair
    {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string key;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string value;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class DeprecatedOperationException
    {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string message;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class RentaZoServerNotFoundException
    {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string message;
    }
}
