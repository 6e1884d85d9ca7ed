namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS
{
    using System.Xml.Serialization;
    using System.IO;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="store", WrapperNamespace="http://ws.cs.bridarix.weblib.hu/", IsWrapped=true)]
    public class store
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public System.IO.Stream stream;
        
        [System.ServiceModel.MessageHeaderAttribute()]
        public string Filename;
        
        [System.ServiceModel.MessageHeaderAttribute()]
        public string ChecksumAlgorithm;
        
        [System.ServiceModel.MessageHeaderAttribute()]
        public string Checksum;
        
        public store()
        {
        }
        
        public store(System.IO.Stream stream, string filename, string checksumAlgorithm, string checksum)
        {
            this.stream = stream;
            this.Filename = filename;
            this.ChecksumAlgorithm = checksumAlgorithm;
            this.Checksum = checksum;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="batchDelete", WrapperNamespace="http://ws.cs.bridarix.weblib.hu/", IsWrapped=true)]
    public class batchDelete
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.cs.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("uris", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] uris;
        
        public batchDelete()
        {
        }
        
        public batchDelete(string[] uris)
        {
            this.uris = uris;
        }
    }
}
