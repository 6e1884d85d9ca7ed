namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectBackup : uploadedFile {
        
        private System.DateTime backupDateField;
        
        private bool backupDateFieldSpecified;
        
        private string descriptionField;
        
        private int idField;
        
        private bool idFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public System.DateTime backupDate {
            get {
                return this.backupDateField;
            }
            set {
                this.backupDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool backupDateSpecified {
            get {
                return this.backupDateFieldSpecified;
            }
            set {
                this.backupDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool idSpecified {
            get {
                return this.idFieldSpecified;
            }
            set {
                this.idFieldSpecified = value;
            }
        }
    }
}

namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService {
    using System;
    
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="listBackupsResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class listBackupsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService.projectBackup[] @return;
        
        public listBackupsResponse() {
        }
        
        public listBackupsResponse(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService.projectBackup[] @return) {
            this.@return = @return;
        }
    }
}
