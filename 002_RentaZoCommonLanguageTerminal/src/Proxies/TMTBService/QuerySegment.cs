namespace RentaZo.Common.LanguageTerminal.Proxies.TMTBService
{
    using System.Runtime.Serialization;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QuerySegment", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class QuerySegment : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string ContextIDField;
        
        private string FollowingSegmentField;
        
        private string PrecedingSegmentField;
        
        private string SegmentField;
        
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
        public string ContextID
        {
            get
            {
                return this.ContextIDField;
            }
            set
            {
                this.ContextIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FollowingSegment
        {
            get
            {
                return this.FollowingSegmentField;
            }
            set
            {
                this.FollowingSegmentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrecedingSegment
        {
            get
            {
                return this.PrecedingSegmentField;
            }
            set
            {
                this.PrecedingSegmentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Segment
        {
            get
            {
                return this.SegmentField;
            }
            set
            {
                this.SegmentField = value;
            }
        }
    }
}
