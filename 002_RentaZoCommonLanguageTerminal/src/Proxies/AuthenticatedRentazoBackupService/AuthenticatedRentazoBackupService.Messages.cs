namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService {
    using System;
    
    // The uploaded-file base type, the request/reply messages and the faults of AuthenticatedRentazoBackupService
    // (AuthenticatedRentazoBackupService.cs), in the form of listBackupsResponse and projectBackup (Reference.cs):
    // XmlSerializer format, arguments arg0..argN and the reply "return" as unqualified elements.
    
    /// <summary>Written from its callers (no part holds it): BackupProjectJob sets fileName, size and uri; RestSelectOnlineBackupControl reads them.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(projectBackup))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class uploadedFile {
        
        private string fileNameField;
        
        private long sizeField;
        
        private string uriField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string fileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public long size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string uri {
            get {
                return this.uriField;
            }
            set {
                this.uriField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class DeprecatedOperationException {
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class IllegalArgumentException {
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="backupUploaded", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class backupUploaded {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService.projectBackup arg0;
        
        public backupUploaded() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="backupUploadedResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class backupUploadedResponse {
        
        public backupUploadedResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="removeBackup", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class removeBackup {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int arg0;
        
        public removeBackup() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="removeBackupResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class removeBackupResponse {
        
        public removeBackupResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="listBackups", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class listBackups {
        
        public listBackups() {
        }
    }
}
