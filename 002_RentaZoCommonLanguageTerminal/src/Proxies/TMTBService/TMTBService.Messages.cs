namespace RentaZo.Common.LanguageTerminal.Proxies.TMTBService
{
    // The request and reply messages, faults and data types of TMTBService (TMTBService.cs) that the files beside it
    // do not hold (the other half of this service reference, in no part), written from TMTBServiceClient: each
    // request wraps a Body with the arguments the client sets, each reply a Body with the <Operation>Result it reads.

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTMInfo
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTMInfo", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public GetTMInfoBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class GetTMInfoBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string guid;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTMInfoResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTMInfoResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public GetTMInfoResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class GetTMInfoResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public TMInfo GetTMInfoResult;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class DeleteTBEntry
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteTBEntry", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public DeleteTBEntryBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class DeleteTBEntryBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string tbGuid;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public int entryId;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class DeleteTBEntryResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteTBEntryResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public DeleteTBEntryResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class DeleteTBEntryResponseBody
    {

    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LookupTerms
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LookupTerms", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public LookupTermsBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class LookupTermsBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string tbGuiD;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string sourceLanguage;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string targetLanguage;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public ArrayOfstring segments;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LookupTermsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LookupTermsResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public LookupTermsResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class LookupTermsResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public TBHitsPerSegment[] LookupTermsResult;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AddTBEntry
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AddTBEntry", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public AddTBEntryBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class AddTBEntryBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string tbGuid;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public TermBaseEntry entrydata;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AddTBEntryResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AddTBEntryResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public AddTBEntryResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class AddTBEntryResponseBody
    {

    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class DeleteTMEntry
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteTMEntry", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public DeleteTMEntryBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class DeleteTMEntryBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string tmLTGuid;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public int tuId;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class DeleteTMEntryResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteTMEntryResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public DeleteTMEntryResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class DeleteTMEntryResponseBody
    {

    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LookupSegments
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LookupSegments", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public LookupSegmentsBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class LookupSegmentsBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string tmLTGuid;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public QuerySegment[] segments;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public LookupSegmentRequest options;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LookupSegmentsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LookupSegmentsResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public LookupSegmentsResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class LookupSegmentsResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public TMHitsPerSegment[] LookupSegmentsResult;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Concordance
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Concordance", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public ConcordanceBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class ConcordanceBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string tmLTGuid;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public ArrayOfstring searchExpression;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public ConcordanceRequest options;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ConcordanceResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ConcordanceResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public ConcordanceResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class ConcordanceResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ConcordanceResult ConcordanceResult;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTMEntry
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTMEntry", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public GetTMEntryBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class GetTMEntryBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string tmLTGuid;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public int tuId;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTMEntryResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTMEntryResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public GetTMEntryResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class GetTMEntryResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public TranslationUnit GetTMEntryResult;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTBInfo
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTBInfo", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public GetTBInfoBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class GetTBInfoBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string guid;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTBInfoResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTBInfoResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public GetTBInfoResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class GetTBInfoResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public TBInfo GetTBInfoResult;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTBEntry
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTBEntry", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public GetTBEntryBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class GetTBEntryBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string tbGuid;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public int entryId;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetTBEntryResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTBEntryResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public GetTBEntryResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class GetTBEntryResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public TermBaseEntry GetTBEntryResult;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AddTMEntries
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AddTMEntries", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public AddTMEntriesBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class AddTMEntriesBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string tmLTGuid;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public TranslationUnit[] transUnits;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AddTMEntriesResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AddTMEntriesResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public AddTMEntriesResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class AddTMEntriesResponseBody
    {

    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class UpdateTBEntry
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateTBEntry", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public UpdateTBEntryBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class UpdateTBEntryBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string tbGuid;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public int entryId;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public TermBaseEntry entrydata;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class UpdateTBEntryResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateTBEntryResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public UpdateTBEntryResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class UpdateTBEntryResponseBody
    {

    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class UpdateTMEntry
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateTMEntry", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public UpdateTMEntryBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class UpdateTMEntryBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string tmLTGuid;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public int tuId;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public TranslationUnit transUnit;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class UpdateTMEntryResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateTMEntryResponse", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public UpdateTMEntryResponseBody Body;
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class UpdateTMEntryResponseBody
    {

    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TranslationUnit", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class TranslationUnit
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceSegment { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TargetSegment { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Modified { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Modifier { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Created { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Creator { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Subject { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Domain { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Client { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Project { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Document { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrecedingSegment { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FollowingSegment { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContextID { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Key { get; set; }
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TBInfo", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class TBInfo
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TBGuid { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FriendlyName { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TBOwner { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Domain { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Subject { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Client { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Project { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResourceAccessLevel AccessLevel { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Languages { get; set; }
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LanguageEntry", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class LanguageEntry
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Language { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TermItem[] TermItems { get; set; }
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TMHitsPerSegment", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class TMHitsPerSegment
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TMHit[] TMHits { get; set; }
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TBHitsPerSegment", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class TBHitsPerSegment
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TBHit[] Hits { get; set; }
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConcordanceResult", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class ConcordanceResult
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TotalConcResult { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConcordanceItem[] ConcResult { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConcordanceError[] Errors { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConcTransItem[] ConcTransResult { get; set; }
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConcordanceRequest", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class ConcordanceRequest
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AbsScoreLimit { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Ascending { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CaseSensitive { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RentaZo.CoreStructures.ConcordanceSettings.ColumnField Column { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RentaZo.CoreStructures.ConcordanceSettings.FirstLastField FirstLast { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IgnorePunctuation { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RentaZo.CoreStructures.ConcordanceSettings.MetaField Meta { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NumericEquivalence { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelScroreLimit { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReverseLookup { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ArrayOfstring TargetFilterStrings { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TopScoreCount { get; set; }
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceNotAvailableFault", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class ServiceNotAvailableFault
    {
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResourceNotFoundFault", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class ResourceNotFoundFault
    {
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MaintenanceFault", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class MaintenanceFault
    {
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GenericFault", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class GenericFault
    {
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PermissionFault", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class PermissionFault
    {
    }

    /// <summary>Written from its callers (no part holds it).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeprecatedOperationException", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class DeprecatedOperationException
    {
    }

    /// <summary>Written from its callers (no part holds it): a list of strings as the service sends it.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfstring", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", ItemName="string")]
    public class ArrayOfstring : System.Collections.Generic.List<string>
    {
    }
}
