namespace RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3 {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class UserServiceV3Client : System.ServiceModel.ClientBase<UserServiceV3>, UserServiceV3 {
         private RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<UserServiceV3> channelFactoryProvider;
        public static UserServiceV3Client CreateClient() {
    	    UserServiceV3Client result = new UserServiceV3Client();
    	    result.channelFactoryProvider = new RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<UserServiceV3>(endpointConfigName, true, null, null, RentaZo.Common.LanguageTerminal.LTServiceEndpoints.CLIENT_USER, null);
    	    return result;
    	}
            
        protected override UserServiceV3 CreateChannel() {
    	    if (channelFactoryProvider == null) {
    		throw new System.InvalidOperationException("ChannelFactoryProvider is not set. Bad ctor is used to instantiate the proxy.");
    	    }
    	    return channelFactoryProvider.ChannelFactory.CreateChannel();
    	}
    	
        public UserServiceV3Client() {
        }

        // The older wrappers' constructor (105's ProxyWrappers/UserServiceClientWrapper): any session type but None calls with the session's authentication.
        public UserServiceV3Client(RentaZo.Common.LanguageTerminal.CasSessionType sessionType) {
            this.channelFactoryProvider = new RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<UserServiceV3>(
                endpointConfigName, sessionType != RentaZo.Common.LanguageTerminal.CasSessionType.None, null, null, RentaZo.Common.LanguageTerminal.LTServiceEndpoints.CLIENT_USER, null);
        }
        
        public UserServiceV3Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public UserServiceV3Client(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UserServiceV3Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UserServiceV3Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getSubjectsResponse UserServiceV3.getSubjects(getSubjects request) {
            return base.Channel.getSubjects(request);
        }
        
        private static readonly string endpointConfigName = "UserServicePort";
        
        public subject[] getSubjects() {
            getSubjects inValue = new getSubjects();
            getSubjectsResponse retVal = ((UserServiceV3)(this)).getSubjects(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addClientResponse UserServiceV3.addClient(addClient request) {
            return base.Channel.addClient(request);
        }
        
        public string addClient(client client) {
            addClient inValue = new addClient();
            inValue.client = client;
            addClientResponse retVal = ((UserServiceV3)(this)).addClient(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getPricingStrategyResponse UserServiceV3.getPricingStrategy(getPricingStrategy request) {
            return base.Channel.getPricingStrategy(request);
        }
        
        public pricingStrategy getPricingStrategy(string uuid) {
            getPricingStrategy inValue = new getPricingStrategy();
            inValue.uuid = uuid;
            getPricingStrategyResponse retVal = ((UserServiceV3)(this)).getPricingStrategy(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addSubjectResponse UserServiceV3.addSubject(addSubject request) {
            return base.Channel.addSubject(request);
        }
        
        public string addSubject(subject subject) {
            addSubject inValue = new addSubject();
            inValue.subject = subject;
            addSubjectResponse retVal = ((UserServiceV3)(this)).addSubject(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurrencyCodesResponse UserServiceV3.getCurrencyCodes(getCurrencyCodes request) {
            return base.Channel.getCurrencyCodes(request);
        }
        
        public string[] getCurrencyCodes() {
            getCurrencyCodes inValue = new getCurrencyCodes();
            getCurrencyCodesResponse retVal = ((UserServiceV3)(this)).getCurrencyCodes(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getUsernameResponse UserServiceV3.getUsername(getUsername request) {
            return base.Channel.getUsername(request);
        }
        
        public string getUsername() {
            getUsername inValue = new getUsername();
            getUsernameResponse retVal = ((UserServiceV3)(this)).getUsername(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getQuotaResponse UserServiceV3.getQuota(getQuota request) {
            return base.Channel.getQuota(request);
        }
        
        public long getQuota() {
            getQuota inValue = new getQuota();
            getQuotaResponse retVal = ((UserServiceV3)(this)).getQuota(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getLanguagesResponse UserServiceV3.getLanguages(getLanguages request) {
            return base.Channel.getLanguages(request);
        }
        
        public string[] getLanguages() {
            getLanguages inValue = new getLanguages();
            getLanguagesResponse retVal = ((UserServiceV3)(this)).getLanguages(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getRoleResponse UserServiceV3.getRole(getRole request) {
            return base.Channel.getRole(request);
        }
        
        public role getRole() {
            getRole inValue = new getRole();
            getRoleResponse retVal = ((UserServiceV3)(this)).getRole(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getClientsResponse UserServiceV3.getClients(getClients request) {
            return base.Channel.getClients(request);
        }
        
        public client[] getClients() {
            getClients inValue = new getClients();
            getClientsResponse retVal = ((UserServiceV3)(this)).getClients(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getAuthenticatedLinkResponse UserServiceV3.getAuthenticatedLink(getAuthenticatedLink request) {
            return base.Channel.getAuthenticatedLink(request);
        }
        
        public string getAuthenticatedLink(authenticatedLink link, linkParam[] param) {
            getAuthenticatedLink inValue = new getAuthenticatedLink();
            inValue.link = link;
            inValue.param = param;
            getAuthenticatedLinkResponse retVal = ((UserServiceV3)(this)).getAuthenticatedLink(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addLanguagePairResponse UserServiceV3.addLanguagePair(addLanguagePair request) {
            return base.Channel.addLanguagePair(request);
        }
        
        public string addLanguagePair(languagePair languagePair) {
            addLanguagePair inValue = new addLanguagePair();
            inValue.languagePair = languagePair;
            addLanguagePairResponse retVal = ((UserServiceV3)(this)).addLanguagePair(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        setTGTResponse UserServiceV3.setTGT(setTGT request) {
            return base.Channel.setTGT(request);
        }
        
        public void setTGT(string tgt) {
            setTGT inValue = new setTGT();
            inValue.tgt = tgt;
            setTGTResponse retVal = ((UserServiceV3)(this)).setTGT(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getLanguagePairsResponse UserServiceV3.getLanguagePairs(getLanguagePairs request) {
            return base.Channel.getLanguagePairs(request);
        }
        
        public languagePair[] getLanguagePairs() {
            getLanguagePairs inValue = new getLanguagePairs();
            getLanguagePairsResponse retVal = ((UserServiceV3)(this)).getLanguagePairs(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getPricingStrategiesResponse UserServiceV3.getPricingStrategies(getPricingStrategies request) {
            return base.Channel.getPricingStrategies(request);
        }
        
        public pricingStrategy[] getPricingStrategies() {
            getPricingStrategies inValue = new getPricingStrategies();
            getPricingStrategiesResponse retVal = ((UserServiceV3)(this)).getPricingStrategies(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        helloResponse UserServiceV3.hello(hello request) {
            return base.Channel.hello(request);
        }
        
        public string hello() {
            hello inValue = new hello();
            helloResponse retVal = ((UserServiceV3)(this)).hello(inValue);
            return retVal.@return;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class price {
        
        private decimal amountField;
        
        private bool amountFieldSpecified;
        
        private string currencyField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public decimal amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool amountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class fuzzyBand {
        
        private int b50_74Field;
        
        private int b75_84Field;
        
        private int b85_94Field;
        
        private int b95_99Field;
        
        private int contextMatchField;
        
        private int exactMatchField;
        
        private int noMatchField;
        
        private int repetitionField;
        
        private int xTranslatedField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public int b50_74 {
            get {
                return this.b50_74Field;
            }
            set {
                this.b50_74Field = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public int b75_84 {
            get {
                return this.b75_84Field;
            }
            set {
                this.b75_84Field = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public int b85_94 {
            get {
                return this.b85_94Field;
            }
            set {
                this.b85_94Field = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public int b95_99 {
            get {
                return this.b95_99Field;
            }
            set {
                this.b95_99Field = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public int contextMatch {
            get {
                return this.contextMatchField;
            }
            set {
                this.contextMatchField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public int exactMatch {
            get {
                return this.exactMatchField;
            }
            set {
                this.exactMatchField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public int noMatch {
            get {
                return this.noMatchField;
            }
            set {
                this.noMatchField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public int repetition {
            get {
                return this.repetitionField;
            }
            set {
                this.repetitionField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public int XTranslated {
            get {
                return this.xTranslatedField;
            }
            set {
                this.xTranslatedField = value;
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class pricingStrategy {
        
        private pricingStrategyActivity activityField;
        
        private bool activityFieldSpecified;
        
        private analysisOptions analysisOptionsField;
        
        private client clientField;
        
        private fuzzyBand fuzzybandField;
        
        private languagePair languagePairField;
        
        private price priceField;
        
        private pricingUnit priceUnitField;
        
        private bool priceUnitFieldSpecified;
        
        private string shortDescriptionField;
        
        private string uuidField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public pricingStrategyActivity activity {
            get {
                return this.activityField;
            }
            set {
                this.activityField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool activitySpecified {
            get {
                return this.activityFieldSpecified;
            }
            set {
                this.activityFieldSpecified = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public analysisOptions analysisOptions {
            get {
                return this.analysisOptionsField;
            }
            set {
                this.analysisOptionsField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public client client {
            get {
                return this.clientField;
            }
            set {
                this.clientField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public fuzzyBand fuzzyband {
            get {
                return this.fuzzybandField;
            }
            set {
                this.fuzzybandField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public languagePair languagePair {
            get {
                return this.languagePairField;
            }
            set {
                this.languagePairField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public price price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public pricingUnit priceUnit {
            get {
                return this.priceUnitField;
            }
            set {
                this.priceUnitField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool priceUnitSpecified {
            get {
                return this.priceUnitFieldSpecified;
            }
            set {
                this.priceUnitFieldSpecified = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public string shortDescription {
            get {
                return this.shortDescriptionField;
            }
            set {
                this.shortDescriptionField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public string uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
    }
}
