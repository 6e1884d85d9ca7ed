namespace RentaZo.Common.LanguageTerminal.Proxies.TMTBService
{
    using System.Runtime.Serialization;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TermEntry", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class TermEntry : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string ExampleField;
        
        private int IdField;
        
        private bool IsForbiddenField;
        
        private string TermField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Example
        {
            get
            {
                return this.ExampleField;
            }
            set
            {
                this.ExampleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsForbidden
        {
            get
            {
                return this.IsForbiddenField;
            }
            set
            {
                this.IsForbiddenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Term
        {
            get
            {
                return this.TermField;
            }
            set
            {
                this.TermField = value;
            }
        }
    }
}
