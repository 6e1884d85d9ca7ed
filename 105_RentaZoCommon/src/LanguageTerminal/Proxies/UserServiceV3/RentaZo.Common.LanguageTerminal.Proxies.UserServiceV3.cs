namespace RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3 {
    using System;
    
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", ConfigurationName="RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.UserServiceV3")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface UserServiceV3 {
        
        [System.ServiceModel.OperationContractAttribute(Action="getSubjects", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="getSubjects", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getSubjectsResponse getSubjects(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getSubjects request);
        
        [System.ServiceModel.OperationContractAttribute(Action="addClient", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.UUIDConflictException), Action="addClient", Name="UUIDConflictException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="addClient", Name="DeprecatedOperationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.ConflictingDataException), Action="addClient", Name="ConflictingDataException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.addClientResponse addClient(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.addClient request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getPricingStrategy", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="getPricingStrategy", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getPricingStrategyResponse getPricingStrategy(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getPricingStrategy request);
        
        [System.ServiceModel.OperationContractAttribute(Action="addSubject", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="addSubject", Name="DeprecatedOperationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.ConflictingDataException), Action="addSubject", Name="ConflictingDataException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.UUIDConflictException), Action="addSubject", Name="UUIDConflictException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.addSubjectResponse addSubject(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.addSubject request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getCurrencyCodes", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="getCurrencyCodes", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getCurrencyCodesResponse getCurrencyCodes(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getCurrencyCodes request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getUsername", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="getUsername", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getUsernameResponse getUsername(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getUsername request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getQuota", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="getQuota", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getQuotaResponse getQuota(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getQuota request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getLanguages", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="getLanguages", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getLanguagesResponse getLanguages(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getLanguages request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getRole", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="getRole", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getRoleResponse getRole(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getRole request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getClients", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="getClients", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getClientsResponse getClients(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getClients request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getAuthenticatedLink", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="getAuthenticatedLink", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getAuthenticatedLinkResponse getAuthenticatedLink(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getAuthenticatedLink request);
        
        [System.ServiceModel.OperationContractAttribute(Action="addLanguagePair", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.UUIDConflictException), Action="addLanguagePair", Name="UUIDConflictException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="addLanguagePair", Name="DeprecatedOperationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.ConflictingDataException), Action="addLanguagePair", Name="ConflictingDataException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.addLanguagePairResponse addLanguagePair(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.addLanguagePair request);
        
        [System.ServiceModel.OperationContractAttribute(Action="setTgt", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="setTgt", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.setTGTResponse setTGT(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.setTGT request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getLanguagePairs", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="getLanguagePairs", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getLanguagePairsResponse getLanguagePairs(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getLanguagePairs request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getPricingStrategies", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="getPricingStrategies", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getPricingStrategiesResponse getPricingStrategies(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.getPricingStrategies request);
        
        [System.ServiceModel.OperationContractAttribute(Action="hello", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.DeprecatedOperationException), Action="hello", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.helloResponse hello(RentaZo.Common.LanguageTerminal.Proxies.UserServiceV3.hello request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/")]
    public enum pricingStrategyActivity {
        
        TRANSLATION,
        
        REVIEW,

        REVIEW_1,

        REVIEW_2,
        
        TRANSLATION_AND_REVIEW,
        
        ANY,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/")]
    public enum authenticatedLink {
        
        index,
        
        profile,
        
        storage,
        
        project,
        
        vendor,
        
        login,
        
        pricingStrategy,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/")]
    public enum pricingUnit {
        
        WORD,
        
        CHARACTER,
    }
}
