namespace RentaZo.Common.LanguageTerminal.Proxies.TMTBService
{
    using System.Runtime.Serialization;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TMInfo", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class TMInfo : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ResourceAccessLevel AccessLevelField;
        
        private string ClientField;
        
        private string DomainField;
        
        private string FriendlyNameField;
        
        private int NumEntriesField;
        
        private string ProjectField;
        
        private string SourceLanguageCodeField;
        
        private string SubjectField;
        
        private string TMGuidField;
        
        private string TMOwnerField;
        
        private string TargetLanguageCodeField;
        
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
        public ResourceAccessLevel AccessLevel
        {
            get
            {
                return this.AccessLevelField;
            }
            set
            {
                this.AccessLevelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Client
        {
            get
            {
                return this.ClientField;
            }
            set
            {
                this.ClientField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Domain
        {
            get
            {
                return this.DomainField;
            }
            set
            {
                this.DomainField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FriendlyName
        {
            get
            {
                return this.FriendlyNameField;
            }
            set
            {
                this.FriendlyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumEntries
        {
            get
            {
                return this.NumEntriesField;
            }
            set
            {
                this.NumEntriesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Project
        {
            get
            {
                return this.ProjectField;
            }
            set
            {
                this.ProjectField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceLanguageCode
        {
            get
            {
                return this.SourceLanguageCodeField;
            }
            set
            {
                this.SourceLanguageCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Subject
        {
            get
            {
                return this.SubjectField;
            }
            set
            {
                this.SubjectField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string TMGuid
        {
            get
            {
                return this.TMGuidField;
            }
            set
            {
                this.TMGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TMOwner
        {
            get
            {
                return this.TMOwnerField;
            }
            set
            {
                this.TMOwnerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TargetLanguageCode
        {
            get
            {
                return this.TargetLanguageCodeField;
            }
            set
            {
                this.TargetLanguageCodeField = value;
            }
        }
    }
}
