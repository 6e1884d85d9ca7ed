namespace RentaZo.Common.LanguageTerminal.Proxies.TMTBService
{
    /// <summary>
    /// Written from their callers (no part holds them; 136's LTDataConversion): a TM hit of a
    /// segment lookup and the parts of a concordance result, as the service sends them.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="TMHit", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class TMHit
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TranslationUnit TransUnit { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MatchRate { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="ConcordanceItem", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class ConcordanceItem
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TranslationUnit TMEntry { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public RangeInfo[] ConcordanceTextRanges { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public TranslationRangeInfo[] ConcordanceTranslationRanges { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="RangeInfo", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class RangeInfo
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Start { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Length { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="TranslationRangeInfo", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class TranslationRangeInfo
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Start { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Length { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Score { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="ConcordanceError", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class ConcordanceError
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RentaZo.CoreStructures.ConcordanceError.ErrorTypes ErrorType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string QueryPart { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="ConcTransItem", Namespace="http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public class ConcTransItem
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Score { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Expression { get; set; }
    }
}
