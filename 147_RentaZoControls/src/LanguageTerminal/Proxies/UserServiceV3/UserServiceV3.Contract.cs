namespace RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3 {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", ConfigurationName="RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.UserServiceV3")]
    public interface UserServiceV3 {
        
        [System.ServiceModel.OperationContractAttribute(Action="getSubjects", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getSubjects", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSubjectsResponse getSubjects(getSubjects request);
        
        [System.ServiceModel.OperationContractAttribute(Action="addClient", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(UUIDConflictException), Action="addClient", Name="UUIDConflictException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="addClient", Name="DeprecatedOperationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ConflictingDataException), Action="addClient", Name="ConflictingDataException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addClientResponse addClient(addClient request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getPricingStrategy", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getPricingStrategy", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getPricingStrategyResponse getPricingStrategy(getPricingStrategy request);
        
        [System.ServiceModel.OperationContractAttribute(Action="addSubject", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(UUIDConflictException), Action="addSubject", Name="UUIDConflictException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="addSubject", Name="DeprecatedOperationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ConflictingDataException), Action="addSubject", Name="ConflictingDataException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addSubjectResponse addSubject(addSubject request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getCurrencyCodes", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getCurrencyCodes", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurrencyCodesResponse getCurrencyCodes(getCurrencyCodes request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getUsername", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getUsername", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getUsernameResponse getUsername(getUsername request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getQuota", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getQuota", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getQuotaResponse getQuota(getQuota request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getLanguages", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getLanguages", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getLanguagesResponse getLanguages(getLanguages request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getRole", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getRole", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getRoleResponse getRole(getRole request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getClients", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getClients", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getClientsResponse getClients(getClients request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getAuthenticatedLink", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getAuthenticatedLink", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAuthenticatedLinkResponse getAuthenticatedLink(getAuthenticatedLink request);
        
        [System.ServiceModel.OperationContractAttribute(Action="addLanguagePair", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(UUIDConflictException), Action="addLanguagePair", Name="UUIDConflictException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="addLanguagePair", Name="DeprecatedOperationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ConflictingDataException), Action="addLanguagePair", Name="ConflictingDataException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addLanguagePairResponse addLanguagePair(addLanguagePair request);
        
        [System.ServiceModel.OperationContractAttribute(Action="setTgt", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="setTgt", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        setTGTResponse setTGT(setTGT request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getLanguagePairs", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getLanguagePairs", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getLanguagePairsResponse getLanguagePairs(getLanguagePairs request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getPricingStrategies", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getPricingStrategies", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getPricingStrategiesResponse getPricingStrategies(getPricingStrategies request);
        
        [System.ServiceModel.OperationContractAttribute(Action="hello", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="hello", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        helloResponse hello(hello request);
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/")]
    public enum authenticatedLink : int {
        
        index,
        
        profile,
        
        storage,
        
        project,
        
        vendor,
        
        login,
        
        pricingStrategy,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/")]
    public enum pricingStrategyActivity : int {
        
        TRANSLATION,
        
        REVIEW,
        
        REVIEW_1,
        
        REVIEW_2,
        
        TRANSLATION_AND_REVIEW,
        
        ANY,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/")]
    public enum pricingUnit : int {
        
        WORD,
        
        CHARACTER,
    }
}
