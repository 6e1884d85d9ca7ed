namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS
{
    // The other request/reply messages and the faults of AuthenticatedStorageWS (AuthenticatedStorageWS.cs), in the
    // form of store and batchDelete (AuthenticatedStorageWSMessages.cs).

    /// <summary>Written from its callers (no part holds it): AuthenticatedStorageWSClient.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieve", WrapperNamespace="http://ws.cs.bridarix.weblib.hu/", IsWrapped=true)]
    public class retrieve
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.cs.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string uri;

        public retrieve()
        {
        }
    }

    /// <summary>Written from its callers (no part holds it): AuthenticatedStorageWSClient.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveResponse", WrapperNamespace="http://ws.cs.bridarix.weblib.hu/", IsWrapped=true)]
    public class retrieveResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="return", Namespace="", Order=0)]
        public System.IO.Stream @return;

        public retrieveResponse()
        {
        }
    }

    /// <summary>Written from its callers (no part holds it): AuthenticatedStorageWSClient.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="storeResponse", WrapperNamespace="http://ws.cs.bridarix.weblib.hu/", IsWrapped=true)]
    public class storeResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.cs.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public storeResponse()
        {
        }
    }

    /// <summary>Written from its callers (no part holds it): AuthenticatedStorageWSClient.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="delete", WrapperNamespace="http://ws.cs.bridarix.weblib.hu/", IsWrapped=true)]
    public class delete
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.cs.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string uri;

        public delete()
        {
        }
    }

    /// <summary>Written from its callers (no part holds it): AuthenticatedStorageWSClient.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="deleteResponse", WrapperNamespace="http://ws.cs.bridarix.weblib.hu/", IsWrapped=true)]
    public class deleteResponse
    {

        public deleteResponse()
        {
        }
    }

    /// <summary>Written from its callers (no part holds it): AuthenticatedStorageWSClient.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="batchDeleteResponse", WrapperNamespace="http://ws.cs.bridarix.weblib.hu/", IsWrapped=true)]
    public class batchDeleteResponse
    {

        public batchDeleteResponse()
        {
        }
    }

    /// <summary>Written from its callers (no part holds it): the fault contracts of AuthenticatedStorageWS.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.cs.bridarix.weblib.hu/")]
    public partial class InvalidUriException
    {
    }

    /// <summary>Written from its callers (no part holds it): the fault contracts of AuthenticatedStorageWS.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.cs.bridarix.weblib.hu/")]
    public partial class IOException
    {
    }

    /// <summary>Written from its callers (no part holds it): the fault contracts of AuthenticatedStorageWS.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.cs.bridarix.weblib.hu/")]
    public partial class InsufficientPrivilegesException
    {
    }
}
