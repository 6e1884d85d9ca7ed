namespace RentaZo.Common.LanguageTerminal.Proxies.TMTBService
{
    using System.Runtime.Serialization;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TBHit", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class TBHit : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int LengthInSegmentField;
        
        private int MatchRateField;
        
        private string SourceLangField;
        
        private string SourceTermField;
        
        private int SourceTermIndexField;
        
        private int StartPosInSegmentField;
        
        private string TargetLangField;
        
        private string TargetTermField;
        
        private int TargetTermIndexField;
        
        private TermBaseEntry EntryField;
        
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
        public int LengthInSegment
        {
            get
            {
                return this.LengthInSegmentField;
            }
            set
            {
                this.LengthInSegmentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MatchRate
        {
            get
            {
                return this.MatchRateField;
            }
            set
            {
                this.MatchRateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceLang
        {
            get
            {
                return this.SourceLangField;
            }
            set
            {
                this.SourceLangField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceTerm
        {
            get
            {
                return this.SourceTermField;
            }
            set
            {
                this.SourceTermField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SourceTermIndex
        {
            get
            {
                return this.SourceTermIndexField;
            }
            set
            {
                this.SourceTermIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StartPosInSegment
        {
            get
            {
                return this.StartPosInSegmentField;
            }
            set
            {
                this.StartPosInSegmentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TargetLang
        {
            get
            {
                return this.TargetLangField;
            }
            set
            {
                this.TargetLangField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TargetTerm
        {
            get
            {
                return this.TargetTermField;
            }
            set
            {
                this.TargetTermField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TargetTermIndex
        {
            get
            {
                return this.TargetTermIndexField;
            }
            set
            {
                this.TargetTermIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public TermBaseEntry Entry
        {
            get
            {
                return this.EntryField;
            }
            set
            {
                this.EntryField = value;
            }
        }
    }
}
