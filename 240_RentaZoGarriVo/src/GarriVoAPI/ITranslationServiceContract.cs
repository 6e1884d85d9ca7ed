/*
 * Declares the client-side WCF contract of a remote translation service. Each operation appears
 * once as a blocking method and once as a Begin/End pair in the asynchronous programming model.
 * Both forms carry the same SOAP Action and ReplyAction, so they exchange identical messages. Text
 * operations take strings or string arrays, document operations move file bytes in and out, and
 * term-corpus operations attach and detach corpora for a system. Each synchronous method declares
 * a fault contract of type Fault, so a service fault carrying that detail arrives as
 * FaultException<Fault>. Every End method must receive the IAsyncResult returned by its own Begin
 * method.
 */
namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// The contract Namespace sets the XML namespace of every message. ConfigurationName is the
    /// value that an endpoint's contract attribute in configuration must match for a ChannelFactory
    /// or generated client to pick up its binding and address. GeneratedCodeAttribute marks the
    /// interface as tool-produced, and code analysis tools use that mark to skip it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://peltetor.eu/translationAPI", ConfigurationName="GarriVoAPI.ITranslationServiceContract")]
    public interface ITranslationServiceContract
    {
        /// <summary>
        /// This is a blocking request-reply call. The four strings go out in one request message
        /// with the Translate Action, and the returned string is read from the reply. A service
        /// fault whose detail is a Fault is thrown as FaultException&lt;Fault&gt;, while transport
        /// problems surface as communication or timeout exceptions.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/Translate", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateFaultFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        string Translate(string appID, string systemID, string text, string options);
        
        /// <summary>
        /// Starts the same Translate exchange without blocking the caller. The callback runs when
        /// the reply arrives or the call fails, and asyncState comes back through
        /// IAsyncResult.AsyncState so the callback can recover its context.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/Translate", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateResponse")]
        global::System.IAsyncResult BeginTranslate(string appID, string systemID, string text, string options, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Completes a BeginTranslate call and returns the translated string. It blocks if the
        /// reply has not arrived yet, and any fault or communication error from the exchange is
        /// thrown from this call. Call it once for each IAsyncResult.
        /// </summary>
        string EndTranslate(global::System.IAsyncResult result);
        
        /// <summary>
        /// Takes the same four strings as Translate but has its own Action, so the service handles
        /// it as a separate operation. The reply is read as a TranslateResult object instead of a
        /// plain string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateEx", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateExResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateExFaultFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        RentaZo.GarriVo.GarriVoAPI.TranslateResult TranslateEx(string appID, string systemID, string text, string options);
        
        /// <summary>
        /// Starts a TranslateEx exchange asynchronously. It uses the TranslateEx Action, so on the
        /// wire it is the same operation as the blocking method, not a different service call.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateEx", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateExResponse")]
        global::System.IAsyncResult BeginTranslateEx(string appID, string systemID, string text, string options, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Finishes the matching BeginTranslateEx and returns its TranslateResult. Any fault from
        /// the exchange is thrown from this call.
        /// </summary>
        RentaZo.GarriVo.GarriVoAPI.TranslateResult EndTranslateEx(global::System.IAsyncResult result);
        
        /// <summary>
        /// One request carries every element of textArray, so n texts cost one round trip instead
        /// of n. The reply is read as a string array. The split Action and fault literals are
        /// concatenated string constants, which form a single constant expression as attribute
        /// arguments require, so each still yields one Action string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateArray", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateArrayResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateArrayFaultFault" +
            "", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        string[] TranslateArray(string appID, string systemID, string[] textArray, string options);
        
        /// <summary>
        /// Starts a TranslateArray exchange. The callback and asyncState behave as they do for
        /// BeginTranslate.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateArray", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateArrayResponse")]
        global::System.IAsyncResult BeginTranslateArray(string appID, string systemID, string[] textArray, string options, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Returns the string array from the reply to the matching BeginTranslateArray, blocking
        /// until it is available. Faults are thrown from this call.
        /// </summary>
        string[] EndTranslateArray(global::System.IAsyncResult result);
        
        /// <summary>
        /// Batch form of TranslateEx. One request carries all of textArray, and the reply is read
        /// as an array of TranslateResult objects rather than strings.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateArrayEx", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateArrayExResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateArrayExFaultFault" +
            "", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        RentaZo.GarriVo.GarriVoAPI.TranslateResult[] TranslateArrayEx(string appID, string systemID, string[] textArray, string options);
        
        /// <summary>
        /// Asynchronous start of TranslateArrayEx, sharing its Action and ReplyAction.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateArrayEx", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/TranslateArrayExResponse")]
        global::System.IAsyncResult BeginTranslateArrayEx(string appID, string systemID, string[] textArray, string options, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Completes BeginTranslateArrayEx and returns the TranslateResult array, or throws the
        /// fault or communication error from the exchange.
        /// </summary>
        RentaZo.GarriVo.GarriVoAPI.TranslateResult[] EndTranslateArrayEx(global::System.IAsyncResult result);
        
        /// <summary>
        /// Sends appID, uiLanguageID and options, with no systemID, and reads the reply as a single
        /// Systems object rather than an array.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetSystemList", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetSystemListResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetSystemListFaultFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        RentaZo.GarriVo.GarriVoAPI.Systems GetSystemList(string appID, string uiLanguageID, string options);
        
        /// <summary>
        /// Starts a GetSystemList exchange without blocking; it takes the same three strings as the
        /// blocking form.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetSystemList", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetSystemListResponse")]
        global::System.IAsyncResult BeginGetSystemList(string appID, string uiLanguageID, string options, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Returns the Systems object for the matching BeginGetSystemList, blocking until the reply
        /// arrives.
        /// </summary>
        RentaZo.GarriVo.GarriVoAPI.Systems EndGetSystemList(global::System.IAsyncResult result);
        
        /// <summary>
        /// The only operation whose sole argument is appID. The reply is read as a UserData object.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetUserInfo", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetUserInfoResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetUserInfoFaultFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        RentaZo.GarriVo.GarriVoAPI.UserData GetUserInfo(string appID);
        
        /// <summary>
        /// Asynchronous start of GetUserInfo; besides appID it takes only the callback and state.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetUserInfo", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetUserInfoResponse")]
        global::System.IAsyncResult BeginGetUserInfo(string appID, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Completes BeginGetUserInfo and returns the UserData, or throws what the exchange raised.
        /// </summary>
        RentaZo.GarriVo.GarriVoAPI.UserData EndGetUserInfo(global::System.IAsyncResult result);
        
        /// <summary>
        /// Returns nothing, but it is not marked IsOneWay. The client therefore still waits for the
        /// reply message named by ReplyAction, and a failure in the service comes back as a fault
        /// instead of going unreported.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/UpdateTranslation", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/UpdateTranslationResponse" +
            "")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/UpdateTranslationFaultFault" +
            "", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        void UpdateTranslation(string appID, string systemID, string text, string translation, string options);
        
        /// <summary>
        /// The asynchronous form carries the same five strings, with text and translation alongside
        /// appID, systemID and options.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/UpdateTranslation", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/UpdateTranslationResponse" +
            "")]
        global::System.IAsyncResult BeginUpdateTranslation(string appID, string systemID, string text, string translation, string options, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Returns void but must still be called. It is where the reply is awaited and where any
        /// fault for the update is thrown.
        /// </summary>
        void EndUpdateTranslation(global::System.IAsyncResult result);
        
        /// <summary>
        /// Takes the same four strings as Translate, but the reply is an array of Translation
        /// objects rather than one value.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetTranslations", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetTranslationsResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetTranslationsFaultFault" +
            "", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        RentaZo.GarriVo.GarriVoAPI.Translation[] GetTranslations(string appID, string systemID, string text, string options);
        
        /// <summary>
        /// Starts a GetTranslations exchange; the callback fires when the array reply or a failure
        /// arrives.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetTranslations", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetTranslationsResponse")]
        global::System.IAsyncResult BeginGetTranslations(string appID, string systemID, string text, string options, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Returns the Translation array for the matching BeginGetTranslations, blocking if the
        /// reply is still pending.
        /// </summary>
        RentaZo.GarriVo.GarriVoAPI.Translation[] EndGetTranslations(global::System.IAsyncResult result);
        
        /// <summary>
        /// Has the same five-string shape as UpdateTranslation and, like it, is request-reply
        /// despite returning void, so the caller learns of a failed removal through a fault.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveTranslation", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveTranslationResponse" +
            "")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveTranslationFaultFault" +
            "", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        void RemoveTranslation(string appID, string systemID, string text, string translation, string options);
        
        /// <summary>
        /// Asynchronous start of RemoveTranslation with the same text and translation arguments.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveTranslation", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveTranslationResponse" +
            "")]
        global::System.IAsyncResult BeginRemoveTranslation(string appID, string systemID, string text, string translation, string options, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Must be called to observe completion; a fault for the removal is thrown here.
        /// </summary>
        void EndRemoveTranslation(global::System.IAsyncResult result);
        
        /// <summary>
        /// Uploads an entire file as a byte array inside one SOAP message, together with its file
        /// name. The bindings' message-size and array-length quotas therefore bound how large
        /// content may be. Note the argument order: fileName and content come before systemID,
        /// unlike the text operations, where systemID is second. The reply is a single string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/StartDocumentTranslation", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/StartDocumentTranslationResponse" +
            "")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/StartDocumentTranslationFa" +
            "ultFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        string StartDocumentTranslation(string appID, string fileName, byte[] content, string systemID, string options);
        
        /// <summary>
        /// Starts the upload asynchronously; the argument order matches the blocking form, followed
        /// by callback and state.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/StartDocumentTranslation", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/StartDocumentTranslationResponse" +
            "")]
        global::System.IAsyncResult BeginStartDocumentTranslation(string appID, string fileName, byte[] content, string systemID, string options, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Returns the string from the reply to the matching BeginStartDocumentTranslation, or
        /// throws the fault.
        /// </summary>
        string EndStartDocumentTranslation(global::System.IAsyncResult result);
        
        /// <summary>
        /// Returns the file as a byte array in the reply, so this client's binding must allow the
        /// whole document in its MaxReceivedMessageSize and reader quotas, or the call fails. For
        /// example, with a text message encoder a 60,000-byte file is base64-encoded to about
        /// 80,000 characters, which is already over the default limit of 65,536 bytes.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/DownloadDocumentTranslation", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/DownloadDocumentTranslation" +
            "Response")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/DownloadDocumentTranslation" +
            "FaultFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        byte[] DownloadDocumentTranslation(string appID, string id, string options);
        
        /// <summary>
        /// Starts a download; the size limits described for the blocking form apply to the reply
        /// here as well.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/DownloadDocumentTranslation", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/DownloadDocumentTranslation" +
            "Response")]
        global::System.IAsyncResult BeginDownloadDocumentTranslation(string appID, string id, string options, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Returns the downloaded bytes once the full reply has been received, or throws if the
        /// message exceeded the quotas or the service faulted.
        /// </summary>
        byte[] EndDownloadDocumentTranslation(global::System.IAsyncResult result);
        
        /// <summary>
        /// Takes appID and id but no options, and reads the reply as a single Document.
        /// GetDocumentTranslationList returns the same type in an array.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetDocumentTranslationState", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetDocumentTranslationSta" +
            "teResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetDocumentTranslationSta" +
            "teFaultFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        RentaZo.GarriVo.GarriVoAPI.Document GetDocumentTranslationState(string appID, string id);
        
        /// <summary>
        /// Asynchronous start of GetDocumentTranslationState with only appID and id as data.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetDocumentTranslationState", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetDocumentTranslationSta" +
            "teResponse")]
        global::System.IAsyncResult BeginGetDocumentTranslationState(string appID, string id, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Completes BeginGetDocumentTranslationState and returns the Document.
        /// </summary>
        RentaZo.GarriVo.GarriVoAPI.Document EndGetDocumentTranslationState(global::System.IAsyncResult result);
        
        /// <summary>
        /// Void request-reply operation taking appID and id; a fault reports a failed removal.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveDocumentTranslation", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveDocumentTranslationRes" +
            "ponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveDocumentTranslationFau" +
            "ltFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        void RemoveDocumentTranslation(string appID, string id);
        
        /// <summary>
        /// Starts RemoveDocumentTranslation without blocking.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveDocumentTranslation", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveDocumentTranslationRes" +
            "ponse")]
        global::System.IAsyncResult BeginRemoveDocumentTranslation(string appID, string id, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Waits for the reply of the matching BeginRemoveDocumentTranslation and throws any fault
        /// it carried.
        /// </summary>
        void EndRemoveDocumentTranslation(global::System.IAsyncResult result);
        
        /// <summary>
        /// Takes appID and options only, with no id, and returns an array of Document objects.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetDocumentTranslationList", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetDocumentTranslationList" +
            "Response")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetDocumentTranslationList" +
            "FaultFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        RentaZo.GarriVo.GarriVoAPI.Document[] GetDocumentTranslationList(string appID, string options);
        
        /// <summary>
        /// Starts a GetDocumentTranslationList exchange.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetDocumentTranslationList", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetDocumentTranslationList" +
            "Response")]
        global::System.IAsyncResult BeginGetDocumentTranslationList(string appID, string options, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Returns the Document array for the matching BeginGetDocumentTranslationList.
        /// </summary>
        RentaZo.GarriVo.GarriVoAPI.Document[] EndGetDocumentTranslationList(global::System.IAsyncResult result);
        
        /// <summary>
        /// Unlike the text and document operations, the term-corpus operations send no appID. This
        /// one takes only systemID and returns an array of TermCorpus objects.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetSystemTermCorpora", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetSystemTermCorporaResp" +
            "onse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetSystemTermCorporaFau" +
            "ltFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        RentaZo.GarriVo.GarriVoAPI.TermCorpus[] GetSystemTermCorpora(string systemID);
        
        /// <summary>
        /// Asynchronous start of GetSystemTermCorpora, taking only systemID plus callback and
        /// state.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetSystemTermCorpora", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/GetSystemTermCorporaResp" +
            "onse")]
        global::System.IAsyncResult BeginGetSystemTermCorpora(string systemID, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Completes BeginGetSystemTermCorpora and returns the TermCorpus array, or throws the
        /// fault.
        /// </summary>
        RentaZo.GarriVo.GarriVoAPI.TermCorpus[] EndGetSystemTermCorpora(global::System.IAsyncResult result);
        
        /// <summary>
        /// Uploads the corpus file bytes with a title, file name and file type. As with
        /// StartDocumentTranslation, the byte array travels inside the message, so message-size
        /// quotas limit the corpus size. Returns a string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/AttachTermCorpusToSystem", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/AttachTermCorpusToSystemRes" +
            "ponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/AttachTermCorpusToSystemFau" +
            "ltFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        string AttachTermCorpusToSystem(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, byte[] termCorpusBytes);
        
        /// <summary>
        /// Starts the corpus upload asynchronously with the same five data arguments.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/AttachTermCorpusToSystem", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/AttachTermCorpusToSystemRes" +
            "ponse")]
        global::System.IAsyncResult BeginAttachTermCorpusToSystem(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, byte[] termCorpusBytes, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Returns the string from the reply to the matching BeginAttachTermCorpusToSystem.
        /// </summary>
        string EndAttachTermCorpusToSystem(global::System.IAsyncResult result);
        
        /// <summary>
        /// Shares its first four parameters with AttachTermCorpusToSystem, but the last one is the
        /// string uploadedFileName instead of a byte array, so no file content travels in this
        /// message.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/AttachPreloadedTermCorpusToSystem", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/AttachPreloadedTermCorp" +
            "usToSystemResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/AttachPreloadedTermCorp" +
            "usToSystemFaultFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        string AttachPreloadedTermCorpusToSystem(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, string uploadedFileName);
        
        /// <summary>
        /// Asynchronous start of AttachPreloadedTermCorpusToSystem.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/AttachPreloadedTermCorpusToSystem", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/AttachPreloadedTermCorp" +
            "usToSystemResponse")]
        global::System.IAsyncResult BeginAttachPreloadedTermCorpusToSystem(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, string uploadedFileName, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Returns the string reply, or throws the fault, for the matching
        /// BeginAttachPreloadedTermCorpusToSystem.
        /// </summary>
        string EndAttachPreloadedTermCorpusToSystem(global::System.IAsyncResult result);
        
        /// <summary>
        /// Takes systemID and termCorpusID. It returns void but is request-reply, so a failure to
        /// detach comes back as a fault.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveTermCorpusFromSystem", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveTermCorpusFromSyst" +
            "emResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(RentaZo.GarriVo.GarriVoAPI.Fault), Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveTermCorpusFromSyst" +
            "emFaultFault", Name="Fault", Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
        void RemoveTermCorpusFromSystem(string systemID, string termCorpusID);
        
        /// <summary>
        /// Starts RemoveTermCorpusFromSystem without blocking.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveTermCorpusFromSystem", ReplyAction="http://peltetor.eu/translationAPI/ITranslationServiceContract/RemoveTermCorpusFromSyst" +
            "emResponse")]
        global::System.IAsyncResult BeginRemoveTermCorpusFromSystem(string systemID, string termCorpusID, global::System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Waits for the reply of the matching BeginRemoveTermCorpusFromSystem and throws any fault
        /// from the exchange.
        /// </summary>
        void EndRemoveTermCorpusFromSystem(global::System.IAsyncResult result);
    }
}
