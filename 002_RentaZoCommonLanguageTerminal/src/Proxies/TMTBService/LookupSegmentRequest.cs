namespace RentaZo.Common.LanguageTerminal.Proxies.TMTBService
{
    using System.Runtime.Serialization;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LookupSegmentRequest", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class LookupSegmentRequest : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool AdjustFuzzyMatchesField;
        
        private InlineTagStrictness InlineTagStrictnessField;
        
        private int MatchThresholdField;
        
        private bool OnlyBestField;
        
        private bool OnlyUnambiguousField;
        
        private bool ReverseLookupField;
        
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
        public bool AdjustFuzzyMatches
        {
            get
            {
                return this.AdjustFuzzyMatchesField;
            }
            set
            {
                this.AdjustFuzzyMatchesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public InlineTagStrictness InlineTagStrictness
        {
            get
            {
                return this.InlineTagStrictnessField;
            }
            set
            {
                this.InlineTagStrictnessField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MatchThreshold
        {
            get
            {
                return this.MatchThresholdField;
            }
            set
            {
                this.MatchThresholdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OnlyBest
        {
            get
            {
                return this.OnlyBestField;
            }
            set
            {
                this.OnlyBestField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OnlyUnambiguous
        {
            get
            {
                return this.OnlyUnambiguousField;
            }
            set
            {
                this.OnlyUnambiguousField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReverseLookup
        {
            get
            {
                return this.ReverseLookupField;
            }
            set
            {
                this.ReverseLookupField = value;
            }
        }
    }
}
