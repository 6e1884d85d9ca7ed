namespace RentaZo.Common.LanguageTerminal.Proxies.TMTBService
{
    using System.ServiceModel;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class TMTBServiceClient : System.ServiceModel.ClientBase<TMTBService>, TMTBService
    {
        private static readonly string endpointConfigName = "TMTBServicePort";
        private CustomProxy.LTChannelFactoryProvider<TMTBService> channelFactoryProvider;
        
        public static TMTBServiceClient CreateClient()
        {
            return new TMTBServiceClient()
            {
                channelFactoryProvider = new CustomProxy.LTChannelFactoryProvider<TMTBService>(
                    endpointConfigName: endpointConfigName, 
                    authenticationNeeded: true, 
                    rentazoServerLtIdProvider: null, 
                    ltIdProvider: null, 
                    serviceEndpoint: LTServiceEndpoints.CLIENT_TMTB)
            };
        }

        protected override TMTBService CreateChannel()
        {
            if (this.channelFactoryProvider == null)
            {
                throw new System.InvalidOperationException("ChannelFactoryProvider is not set. Bad ctor is used to instantiate the proxy.");
            }

            return channelFactoryProvider.ChannelFactory.CreateChannel();
        }

        public TMTBServiceClient() : 
                base()
        {
        }
        
        public TMTBServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public TMTBServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public TMTBServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public TMTBServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTMInfoResponse TMTBService.GetTMInfo(GetTMInfo request)
        {
            return base.Channel.GetTMInfo(request);
        }
        
        public TMInfo GetTMInfo(string guid)
        {
            GetTMInfo inValue = new GetTMInfo();
            inValue.Body = new GetTMInfoBody();
            inValue.Body.guid = guid;
            GetTMInfoResponse retVal = ((TMTBService)(this)).GetTMInfo(inValue);
            return retVal.Body.GetTMInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteTBEntryResponse TMTBService.DeleteTBEntry(DeleteTBEntry request)
        {
            return base.Channel.DeleteTBEntry(request);
        }
        
        public void DeleteTBEntry(string tbGuid, int entryId)
        {
            DeleteTBEntry inValue = new DeleteTBEntry();
            inValue.Body = new DeleteTBEntryBody();
            inValue.Body.tbGuid = tbGuid;
            inValue.Body.entryId = entryId;
            ((TMTBService)(this)).DeleteTBEntry(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LookupTermsResponse TMTBService.LookupTerms(LookupTerms request)
        {
            return base.Channel.LookupTerms(request);
        }
        
        public TBHitsPerSegment[] LookupTerms(string tbGuiD, string sourceLanguage, string targetLanguage, ArrayOfstring segments)
        {
            LookupTerms inValue = new LookupTerms();
            inValue.Body = new LookupTermsBody();
            inValue.Body.tbGuiD = tbGuiD;
            inValue.Body.sourceLanguage = sourceLanguage;
            inValue.Body.targetLanguage = targetLanguage;
            inValue.Body.segments = segments;
            LookupTermsResponse retVal = ((TMTBService)(this)).LookupTerms(inValue);
            return retVal.Body.LookupTermsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddTBEntryResponse TMTBService.AddTBEntry(AddTBEntry request)
        {
            return base.Channel.AddTBEntry(request);
        }
        
        public void AddTBEntry(string tbGuid, TermBaseEntry entrydata)
        {
            AddTBEntry inValue = new AddTBEntry();
            inValue.Body = new AddTBEntryBody();
            inValue.Body.tbGuid = tbGuid;
            inValue.Body.entrydata = entrydata;
            ((TMTBService)(this)).AddTBEntry(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteTMEntryResponse TMTBService.DeleteTMEntry(DeleteTMEntry request)
        {
            return base.Channel.DeleteTMEntry(request);
        }
        
        public void DeleteTMEntry(string tmLTGuid, int tuId)
        {
            DeleteTMEntry inValue = new DeleteTMEntry();
            inValue.Body = new DeleteTMEntryBody();
            inValue.Body.tmLTGuid = tmLTGuid;
            inValue.Body.tuId = tuId;
            ((TMTBService)(this)).DeleteTMEntry(inValue);
        }
        
        public TMInfo[] ListTMs()
        {
            return base.Channel.ListTMs();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LookupSegmentsResponse TMTBService.LookupSegments(LookupSegments request)
        {
            return base.Channel.LookupSegments(request);
        }
        
        public TMHitsPerSegment[] LookupSegments(string tmLTGuid, QuerySegment[] segments, LookupSegmentRequest options)
        {
            LookupSegments inValue = new LookupSegments();
            inValue.Body = new LookupSegmentsBody();
            inValue.Body.tmLTGuid = tmLTGuid;
            inValue.Body.segments = segments;
            inValue.Body.options = options;
            LookupSegmentsResponse retVal = ((TMTBService)(this)).LookupSegments(inValue);
            return retVal.Body.LookupSegmentsResult;
        }
        
        public TBInfo[] ListTBs()
        {
            return base.Channel.ListTBs();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ConcordanceResponse TMTBService.Concordance(Concordance request)
        {
            return base.Channel.Concordance(request);
        }
        
        public ConcordanceResult Concordance(string tmLTGuid, ArrayOfstring searchExpression, ConcordanceRequest options)
        {
            Concordance inValue = new Concordance();
            inValue.Body = new ConcordanceBody();
            inValue.Body.tmLTGuid = tmLTGuid;
            inValue.Body.searchExpression = searchExpression;
            inValue.Body.options = options;
            ConcordanceResponse retVal = ((TMTBService)(this)).Concordance(inValue);
            return retVal.Body.ConcordanceResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTMEntryResponse TMTBService.GetTMEntry(GetTMEntry request)
        {
            return base.Channel.GetTMEntry(request);
        }
        
        public TranslationUnit GetTMEntry(string tmLTGuid, int tuId)
        {
            GetTMEntry inValue = new GetTMEntry();
            inValue.Body = new GetTMEntryBody();
            inValue.Body.tmLTGuid = tmLTGuid;
            inValue.Body.tuId = tuId;
            GetTMEntryResponse retVal = ((TMTBService)(this)).GetTMEntry(inValue);
            return retVal.Body.GetTMEntryResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTBInfoResponse TMTBService.GetTBInfo(GetTBInfo request)
        {
            return base.Channel.GetTBInfo(request);
        }
        
        public TBInfo GetTBInfo(string guid)
        {
            GetTBInfo inValue = new GetTBInfo();
            inValue.Body = new GetTBInfoBody();
            inValue.Body.guid = guid;
            GetTBInfoResponse retVal = ((TMTBService)(this)).GetTBInfo(inValue);
            return retVal.Body.GetTBInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTBEntryResponse TMTBService.GetTBEntry(GetTBEntry request)
        {
            return base.Channel.GetTBEntry(request);
        }
        
        public TermBaseEntry GetTBEntry(string tbGuid, int entryId)
        {
            GetTBEntry inValue = new GetTBEntry();
            inValue.Body = new GetTBEntryBody();
            inValue.Body.tbGuid = tbGuid;
            inValue.Body.entryId = entryId;
            GetTBEntryResponse retVal = ((TMTBService)(this)).GetTBEntry(inValue);
            return retVal.Body.GetTBEntryResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddTMEntriesResponse TMTBService.AddTMEntries(AddTMEntries request)
        {
            return base.Channel.AddTMEntries(request);
        }
        
        public void AddTMEntries(string tmLTGuid, TranslationUnit[] transUnits)
        {
            AddTMEntries inValue = new AddTMEntries();
            inValue.Body = new AddTMEntriesBody();
            inValue.Body.tmLTGuid = tmLTGuid;
            inValue.Body.transUnits = transUnits;
            ((TMTBService)(this)).AddTMEntries(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateTBEntryResponse TMTBService.UpdateTBEntry(UpdateTBEntry request)
        {
            return base.Channel.UpdateTBEntry(request);
        }
        
        public void UpdateTBEntry(string tbGuid, int entryId, TermBaseEntry entrydata)
        {
            UpdateTBEntry inValue = new UpdateTBEntry();
            inValue.Body = new UpdateTBEntryBody();
            inValue.Body.tbGuid = tbGuid;
            inValue.Body.entryId = entryId;
            inValue.Body.entrydata = entrydata;
            ((TMTBService)(this)).UpdateTBEntry(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateTMEntryResponse TMTBService.UpdateTMEntry(UpdateTMEntry request)
        {
            return base.Channel.UpdateTMEntry(request);
        }
        
        public void UpdateTMEntry(string tmLTGuid, int tuId, TranslationUnit transUnit)
        {
            UpdateTMEntry inValue = new UpdateTMEntry();
            inValue.Body = new UpdateTMEntryBody();
            inValue.Body.tmLTGuid = tmLTGuid;
            inValue.Body.tuId = tuId;
            inValue.Body.transUnit = transUnit;
            ((TMTBService)(this)).UpdateTMEntry(inValue);
        }
    }
}
