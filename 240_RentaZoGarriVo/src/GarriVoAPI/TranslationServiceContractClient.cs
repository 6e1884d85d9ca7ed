namespace RentaZo.GarriVo.GarriVoAPI {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class TranslationServiceContractClient : System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>, RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract {
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginTranslateDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndTranslateDelegate;
        
        private System.Threading.SendOrPostCallback onTranslateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginTranslateExDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndTranslateExDelegate;
        
        private System.Threading.SendOrPostCallback onTranslateExCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginTranslateArrayDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndTranslateArrayDelegate;
        
        private System.Threading.SendOrPostCallback onTranslateArrayCompletedDelegate;

        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginTranslateArrayExDelegate;

        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndTranslateArrayExDelegate;

        private System.Threading.SendOrPostCallback onTranslateArrayExCompletedDelegate;

        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginGetSystemListDelegate;

        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndGetSystemListDelegate;

        private System.Threading.SendOrPostCallback onGetSystemListCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginGetUserInfoDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndGetUserInfoDelegate;
        
        private System.Threading.SendOrPostCallback onGetUserInfoCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginUpdateTranslationDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndUpdateTranslationDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateTranslationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginGetTranslationsDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndGetTranslationsDelegate;
        
        private System.Threading.SendOrPostCallback onGetTranslationsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginRemoveTranslationDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndRemoveTranslationDelegate;
        
        private System.Threading.SendOrPostCallback onRemoveTranslationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginStartDocumentTranslationDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndStartDocumentTranslationDelegate;
        
        private System.Threading.SendOrPostCallback onStartDocumentTranslationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginDownloadDocumentTranslationDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndDownloadDocumentTranslationDelegate;
        
        private System.Threading.SendOrPostCallback onDownloadDocumentTranslationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginGetDocumentTranslationStateDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndGetDocumentTranslationStateDelegate;
        
        private System.Threading.SendOrPostCallback onGetDocumentTranslationStateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginRemoveDocumentTranslationDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndRemoveDocumentTranslationDelegate;
        
        private System.Threading.SendOrPostCallback onRemoveDocumentTranslationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginGetDocumentTranslationListDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndGetDocumentTranslationListDelegate;
        
        private System.Threading.SendOrPostCallback onGetDocumentTranslationListCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginGetSystemTermCorporaDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndGetSystemTermCorporaDelegate;
        
        private System.Threading.SendOrPostCallback onGetSystemTermCorporaCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginAttachTermCorpusToSystemDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndAttachTermCorpusToSystemDelegate;
        
        private System.Threading.SendOrPostCallback onAttachTermCorpusToSystemCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginAttachPreloadedTermCorpusToSystemDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndAttachPreloadedTermCorpusToSystemDelegate;
        
        private System.Threading.SendOrPostCallback onAttachPreloadedTermCorpusToSystemCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate onBeginRemoveTermCorpusFromSystemDelegate;
        
        private System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate onEndRemoveTermCorpusFromSystemDelegate;
        
        private System.Threading.SendOrPostCallback onRemoveTermCorpusFromSystemCompletedDelegate;
        
        public TranslationServiceContractClient() {
        }
        
        public TranslationServiceContractClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TranslationServiceContractClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TranslationServiceContractClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TranslationServiceContractClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<TranslateCompletedEventArgs> TranslateCompleted;
        
        public event System.EventHandler<TranslateExCompletedEventArgs> TranslateExCompleted;
        
        public event System.EventHandler<TranslateArrayCompletedEventArgs> TranslateArrayCompleted;

        public event System.EventHandler<TranslateArrayExCompletedEventArgs> TranslateArrayExCompleted;

        public event System.EventHandler<GetSystemListCompletedEventArgs> GetSystemListCompleted;
        
        public event System.EventHandler<GetUserInfoCompletedEventArgs> GetUserInfoCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UpdateTranslationCompleted;
        
        public event System.EventHandler<GetTranslationsCompletedEventArgs> GetTranslationsCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> RemoveTranslationCompleted;
        
        public event System.EventHandler<StartDocumentTranslationCompletedEventArgs> StartDocumentTranslationCompleted;
        
        public event System.EventHandler<DownloadDocumentTranslationCompletedEventArgs> DownloadDocumentTranslationCompleted;
        
        public event System.EventHandler<GetDocumentTranslationStateCompletedEventArgs> GetDocumentTranslationStateCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> RemoveDocumentTranslationCompleted;
        
        public event System.EventHandler<GetDocumentTranslationListCompletedEventArgs> GetDocumentTranslationListCompleted;
        
        public event System.EventHandler<GetSystemTermCorporaCompletedEventArgs> GetSystemTermCorporaCompleted;
        
        public event System.EventHandler<AttachTermCorpusToSystemCompletedEventArgs> AttachTermCorpusToSystemCompleted;
        
        public event System.EventHandler<AttachPreloadedTermCorpusToSystemCompletedEventArgs> AttachPreloadedTermCorpusToSystemCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> RemoveTermCorpusFromSystemCompleted;
        
        public string Translate(string appID, string systemID, string text, string options) {
            return base.Channel.Translate(appID, systemID, text, options);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginTranslate(string appID, string systemID, string text, string options, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginTranslate(appID, systemID, text, options, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndTranslate(System.IAsyncResult result) {
            return base.Channel.EndTranslate(result);
        }
        
        private System.IAsyncResult OnBeginTranslate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string systemID = ((string)(inValues[1]));
            string text = ((string)(inValues[2]));
            string options = ((string)(inValues[3]));
            return this.BeginTranslate(appID, systemID, text, options, callback, asyncState);
        }
        
        private object[] OnEndTranslate(System.IAsyncResult result) {
            string retVal = this.EndTranslate(result);
            return new object[] {
                    retVal};
        }
        
        private void OnTranslateCompleted(object state) {
            if ((this.TranslateCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.TranslateCompleted(this, new TranslateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void TranslateAsync(string appID, string systemID, string text, string options) {
            this.TranslateAsync(appID, systemID, text, options, null);
        }
        
        public void TranslateAsync(string appID, string systemID, string text, string options, object userState) {
            if ((this.onBeginTranslateDelegate == null)) {
                this.onBeginTranslateDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginTranslate);
            }
            if ((this.onEndTranslateDelegate == null)) {
                this.onEndTranslateDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndTranslate);
            }
            if ((this.onTranslateCompletedDelegate == null)) {
                this.onTranslateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnTranslateCompleted);
            }
            base.InvokeAsync(this.onBeginTranslateDelegate, new object[] {
                        appID,
                        systemID,
                        text,
                        options}, this.onEndTranslateDelegate, this.onTranslateCompletedDelegate, userState);
        }
        
        public RentaZo.GarriVo.GarriVoAPI.TranslateResult TranslateEx(string appID, string systemID, string text, string options) {
            return base.Channel.TranslateEx(appID, systemID, text, options);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginTranslateEx(string appID, string systemID, string text, string options, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginTranslateEx(appID, systemID, text, options, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RentaZo.GarriVo.GarriVoAPI.TranslateResult EndTranslateEx(System.IAsyncResult result) {
            return base.Channel.EndTranslateEx(result);
        }
        
        private System.IAsyncResult OnBeginTranslateEx(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string systemID = ((string)(inValues[1]));
            string text = ((string)(inValues[2]));
            string options = ((string)(inValues[3]));
            return this.BeginTranslateEx(appID, systemID, text, options, callback, asyncState);
        }
        
        private object[] OnEndTranslateEx(System.IAsyncResult result) {
            RentaZo.GarriVo.GarriVoAPI.TranslateResult retVal = this.EndTranslateEx(result);
            return new object[] {
                    retVal};
        }
        
        private void OnTranslateExCompleted(object state) {
            if ((this.TranslateExCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.TranslateExCompleted(this, new TranslateExCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void TranslateExAsync(string appID, string systemID, string text, string options) {
            this.TranslateExAsync(appID, systemID, text, options, null);
        }
        
        public void TranslateExAsync(string appID, string systemID, string text, string options, object userState) {
            if ((this.onBeginTranslateExDelegate == null)) {
                this.onBeginTranslateExDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginTranslateEx);
            }
            if ((this.onEndTranslateExDelegate == null)) {
                this.onEndTranslateExDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndTranslateEx);
            }
            if ((this.onTranslateExCompletedDelegate == null)) {
                this.onTranslateExCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnTranslateExCompleted);
            }
            base.InvokeAsync(this.onBeginTranslateExDelegate, new object[] {
                        appID,
                        systemID,
                        text,
                        options}, this.onEndTranslateExDelegate, this.onTranslateExCompletedDelegate, userState);
        }
        
        public string[] TranslateArray(string appID, string systemID, string[] textArray, string options) {
            return base.Channel.TranslateArray(appID, systemID, textArray, options);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginTranslateArray(string appID, string systemID, string[] textArray, string options, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginTranslateArray(appID, systemID, textArray, options, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string[] EndTranslateArray(System.IAsyncResult result) {
            return base.Channel.EndTranslateArray(result);
        }
        
        private System.IAsyncResult OnBeginTranslateArray(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string systemID = ((string)(inValues[1]));
            string[] textArray = ((string[])(inValues[2]));
            string options = ((string)(inValues[3]));
            return this.BeginTranslateArray(appID, systemID, textArray, options, callback, asyncState);
        }
        
        private object[] OnEndTranslateArray(System.IAsyncResult result) {
            string[] retVal = this.EndTranslateArray(result);
            return new object[] {
                    retVal};
        }
        
        private void OnTranslateArrayCompleted(object state) {
            if ((this.TranslateArrayCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.TranslateArrayCompleted(this, new TranslateArrayCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void TranslateArrayAsync(string appID, string systemID, string[] textArray, string options) {
            this.TranslateArrayAsync(appID, systemID, textArray, options, null);
        }
        
        public void TranslateArrayAsync(string appID, string systemID, string[] textArray, string options, object userState) {
            if ((this.onBeginTranslateArrayDelegate == null)) {
                this.onBeginTranslateArrayDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginTranslateArray);
            }
            if ((this.onEndTranslateArrayDelegate == null)) {
                this.onEndTranslateArrayDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndTranslateArray);
            }
            if ((this.onTranslateArrayCompletedDelegate == null)) {
                this.onTranslateArrayCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnTranslateArrayCompleted);
            }
            base.InvokeAsync(this.onBeginTranslateArrayDelegate, new object[] {
                        appID,
                        systemID,
                        textArray,
                        options}, this.onEndTranslateArrayDelegate, this.onTranslateArrayCompletedDelegate, userState);
        }

        public TranslateResult[] TranslateArrayEx(string appID, string systemID, string[] textArray, string options)
        {
            return base.Channel.TranslateArrayEx(appID, systemID, textArray, options);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginTranslateArrayEx(string appID, string systemID, string[] textArray, string options, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginTranslateArrayEx(appID, systemID, textArray, options, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public TranslateResult[] EndTranslateArrayEx(System.IAsyncResult result)
        {
            return base.Channel.EndTranslateArrayEx(result);
        }

        private System.IAsyncResult OnBeginTranslateArrayEx(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string appID = ((string)(inValues[0]));
            string systemID = ((string)(inValues[1]));
            string[] textArray = ((string[])(inValues[2]));
            string options = ((string)(inValues[3]));
            return this.BeginTranslateArrayEx(appID, systemID, textArray, options, callback, asyncState);
        }

        private object[] OnEndTranslateArrayEx(System.IAsyncResult result)
        {
            TranslateResult[] retVal = this.EndTranslateArrayEx(result);
            return new object[] {
                    retVal};
        }

        private void OnTranslateArrayExCompleted(object state)
        {
            if ((this.TranslateArrayExCompleted != null))
            {
                System.ServiceModel.ClientBase<ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.TranslateArrayExCompleted(this, new TranslateArrayExCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void TranslateArrayExAsync(string appID, string systemID, string[] textArray, string options)
        {
            this.TranslateArrayExAsync(appID, systemID, textArray, options, null);
        }

        public void TranslateArrayExAsync(string appID, string systemID, string[] textArray, string options, object userState)
        {
            if ((this.onBeginTranslateArrayExDelegate == null))
            {
                this.onBeginTranslateArrayExDelegate = new System.ServiceModel.ClientBase<ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginTranslateArrayEx);
            }
            if ((this.onEndTranslateArrayExDelegate == null))
            {
                this.onEndTranslateArrayExDelegate = new System.ServiceModel.ClientBase<ITranslationServiceContract>.EndOperationDelegate(this.OnEndTranslateArrayEx);
            }
            if ((this.onTranslateArrayExCompletedDelegate == null))
            {
                this.onTranslateArrayExCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnTranslateArrayExCompleted);
            }
            base.InvokeAsync(this.onBeginTranslateArrayExDelegate, new object[] {
                        appID,
                        systemID,
                        textArray,
                        options}, this.onEndTranslateArrayExDelegate, this.onTranslateArrayExCompletedDelegate, userState);
        }

        public RentaZo.GarriVo.GarriVoAPI.Systems GetSystemList(string appID, string uiLanguageID, string options) {
            return base.Channel.GetSystemList(appID, uiLanguageID, options);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetSystemList(string appID, string uiLanguageID, string options, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSystemList(appID, uiLanguageID, options, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RentaZo.GarriVo.GarriVoAPI.Systems EndGetSystemList(System.IAsyncResult result) {
            return base.Channel.EndGetSystemList(result);
        }
        
        private System.IAsyncResult OnBeginGetSystemList(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string uiLanguageID = ((string)(inValues[1]));
            string options = ((string)(inValues[2]));
            return this.BeginGetSystemList(appID, uiLanguageID, options, callback, asyncState);
        }
        
        private object[] OnEndGetSystemList(System.IAsyncResult result) {
            RentaZo.GarriVo.GarriVoAPI.Systems retVal = this.EndGetSystemList(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetSystemListCompleted(object state) {
            if ((this.GetSystemListCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.GetSystemListCompleted(this, new GetSystemListCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetSystemListAsync(string appID, string uiLanguageID, string options) {
            this.GetSystemListAsync(appID, uiLanguageID, options, null);
        }
        
        public void GetSystemListAsync(string appID, string uiLanguageID, string options, object userState) {
            if ((this.onBeginGetSystemListDelegate == null)) {
                this.onBeginGetSystemListDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginGetSystemList);
            }
            if ((this.onEndGetSystemListDelegate == null)) {
                this.onEndGetSystemListDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndGetSystemList);
            }
            if ((this.onGetSystemListCompletedDelegate == null)) {
                this.onGetSystemListCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSystemListCompleted);
            }
            base.InvokeAsync(this.onBeginGetSystemListDelegate, new object[] {
                        appID,
                        uiLanguageID,
                        options}, this.onEndGetSystemListDelegate, this.onGetSystemListCompletedDelegate, userState);
        }
        
        public RentaZo.GarriVo.GarriVoAPI.UserData GetUserInfo(string appID) {
            return base.Channel.GetUserInfo(appID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetUserInfo(string appID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUserInfo(appID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RentaZo.GarriVo.GarriVoAPI.UserData EndGetUserInfo(System.IAsyncResult result) {
            return base.Channel.EndGetUserInfo(result);
        }
        
        private System.IAsyncResult OnBeginGetUserInfo(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            return this.BeginGetUserInfo(appID, callback, asyncState);
        }
        
        private object[] OnEndGetUserInfo(System.IAsyncResult result) {
            RentaZo.GarriVo.GarriVoAPI.UserData retVal = this.EndGetUserInfo(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetUserInfoCompleted(object state) {
            if ((this.GetUserInfoCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUserInfoCompleted(this, new GetUserInfoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetUserInfoAsync(string appID) {
            this.GetUserInfoAsync(appID, null);
        }
        
        public void GetUserInfoAsync(string appID, object userState) {
            if ((this.onBeginGetUserInfoDelegate == null)) {
                this.onBeginGetUserInfoDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginGetUserInfo);
            }
            if ((this.onEndGetUserInfoDelegate == null)) {
                this.onEndGetUserInfoDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndGetUserInfo);
            }
            if ((this.onGetUserInfoCompletedDelegate == null)) {
                this.onGetUserInfoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserInfoCompleted);
            }
            base.InvokeAsync(this.onBeginGetUserInfoDelegate, new object[] {
                        appID}, this.onEndGetUserInfoDelegate, this.onGetUserInfoCompletedDelegate, userState);
        }
        
        public void UpdateTranslation(string appID, string systemID, string text, string translation, string options) {
            base.Channel.UpdateTranslation(appID, systemID, text, translation, options);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginUpdateTranslation(string appID, string systemID, string text, string translation, string options, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateTranslation(appID, systemID, text, translation, options, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndUpdateTranslation(System.IAsyncResult result) {
            base.Channel.EndUpdateTranslation(result);
        }
        
        private System.IAsyncResult OnBeginUpdateTranslation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string systemID = ((string)(inValues[1]));
            string text = ((string)(inValues[2]));
            string translation = ((string)(inValues[3]));
            string options = ((string)(inValues[4]));
            return this.BeginUpdateTranslation(appID, systemID, text, translation, options, callback, asyncState);
        }
        
        private object[] OnEndUpdateTranslation(System.IAsyncResult result) {
            this.EndUpdateTranslation(result);
            return null;
        }
        
        private void OnUpdateTranslationCompleted(object state) {
            if ((this.UpdateTranslationCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.UpdateTranslationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateTranslationAsync(string appID, string systemID, string text, string translation, string options) {
            this.UpdateTranslationAsync(appID, systemID, text, translation, options, null);
        }
        
        public void UpdateTranslationAsync(string appID, string systemID, string text, string translation, string options, object userState) {
            if ((this.onBeginUpdateTranslationDelegate == null)) {
                this.onBeginUpdateTranslationDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginUpdateTranslation);
            }
            if ((this.onEndUpdateTranslationDelegate == null)) {
                this.onEndUpdateTranslationDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndUpdateTranslation);
            }
            if ((this.onUpdateTranslationCompletedDelegate == null)) {
                this.onUpdateTranslationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateTranslationCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateTranslationDelegate, new object[] {
                        appID,
                        systemID,
                        text,
                        translation,
                        options}, this.onEndUpdateTranslationDelegate, this.onUpdateTranslationCompletedDelegate, userState);
        }
        
        public RentaZo.GarriVo.GarriVoAPI.Translation[] GetTranslations(string appID, string systemID, string text, string options) {
            return base.Channel.GetTranslations(appID, systemID, text, options);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetTranslations(string appID, string systemID, string text, string options, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetTranslations(appID, systemID, text, options, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RentaZo.GarriVo.GarriVoAPI.Translation[] EndGetTranslations(System.IAsyncResult result) {
            return base.Channel.EndGetTranslations(result);
        }
        
        private System.IAsyncResult OnBeginGetTranslations(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string systemID = ((string)(inValues[1]));
            string text = ((string)(inValues[2]));
            string options = ((string)(inValues[3]));
            return this.BeginGetTranslations(appID, systemID, text, options, callback, asyncState);
        }
        
        private object[] OnEndGetTranslations(System.IAsyncResult result) {
            RentaZo.GarriVo.GarriVoAPI.Translation[] retVal = this.EndGetTranslations(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetTranslationsCompleted(object state) {
            if ((this.GetTranslationsCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.GetTranslationsCompleted(this, new GetTranslationsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetTranslationsAsync(string appID, string systemID, string text, string options) {
            this.GetTranslationsAsync(appID, systemID, text, options, null);
        }
        
        public void GetTranslationsAsync(string appID, string systemID, string text, string options, object userState) {
            if ((this.onBeginGetTranslationsDelegate == null)) {
                this.onBeginGetTranslationsDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginGetTranslations);
            }
            if ((this.onEndGetTranslationsDelegate == null)) {
                this.onEndGetTranslationsDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndGetTranslations);
            }
            if ((this.onGetTranslationsCompletedDelegate == null)) {
                this.onGetTranslationsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTranslationsCompleted);
            }
            base.InvokeAsync(this.onBeginGetTranslationsDelegate, new object[] {
                        appID,
                        systemID,
                        text,
                        options}, this.onEndGetTranslationsDelegate, this.onGetTranslationsCompletedDelegate, userState);
        }
        
        public void RemoveTranslation(string appID, string systemID, string text, string translation, string options) {
            base.Channel.RemoveTranslation(appID, systemID, text, translation, options);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginRemoveTranslation(string appID, string systemID, string text, string translation, string options, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRemoveTranslation(appID, systemID, text, translation, options, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndRemoveTranslation(System.IAsyncResult result) {
            base.Channel.EndRemoveTranslation(result);
        }
        
        private System.IAsyncResult OnBeginRemoveTranslation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string systemID = ((string)(inValues[1]));
            string text = ((string)(inValues[2]));
            string translation = ((string)(inValues[3]));
            string options = ((string)(inValues[4]));
            return this.BeginRemoveTranslation(appID, systemID, text, translation, options, callback, asyncState);
        }
        
        private object[] OnEndRemoveTranslation(System.IAsyncResult result) {
            this.EndRemoveTranslation(result);
            return null;
        }
        
        private void OnRemoveTranslationCompleted(object state) {
            if ((this.RemoveTranslationCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.RemoveTranslationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RemoveTranslationAsync(string appID, string systemID, string text, string translation, string options) {
            this.RemoveTranslationAsync(appID, systemID, text, translation, options, null);
        }
        
        public void RemoveTranslationAsync(string appID, string systemID, string text, string translation, string options, object userState) {
            if ((this.onBeginRemoveTranslationDelegate == null)) {
                this.onBeginRemoveTranslationDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginRemoveTranslation);
            }
            if ((this.onEndRemoveTranslationDelegate == null)) {
                this.onEndRemoveTranslationDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndRemoveTranslation);
            }
            if ((this.onRemoveTranslationCompletedDelegate == null)) {
                this.onRemoveTranslationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRemoveTranslationCompleted);
            }
            base.InvokeAsync(this.onBeginRemoveTranslationDelegate, new object[] {
                        appID,
                        systemID,
                        text,
                        translation,
                        options}, this.onEndRemoveTranslationDelegate, this.onRemoveTranslationCompletedDelegate, userState);
        }
        
        public string StartDocumentTranslation(string appID, string fileName, byte[] content, string systemID, string options) {
            return base.Channel.StartDocumentTranslation(appID, fileName, content, systemID, options);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginStartDocumentTranslation(string appID, string fileName, byte[] content, string systemID, string options, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginStartDocumentTranslation(appID, fileName, content, systemID, options, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndStartDocumentTranslation(System.IAsyncResult result) {
            return base.Channel.EndStartDocumentTranslation(result);
        }
        
        private System.IAsyncResult OnBeginStartDocumentTranslation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string fileName = ((string)(inValues[1]));
            byte[] content = ((byte[])(inValues[2]));
            string systemID = ((string)(inValues[3]));
            string options = ((string)(inValues[4]));
            return this.BeginStartDocumentTranslation(appID, fileName, content, systemID, options, callback, asyncState);
        }
        
        private object[] OnEndStartDocumentTranslation(System.IAsyncResult result) {
            string retVal = this.EndStartDocumentTranslation(result);
            return new object[] {
                    retVal};
        }
        
        private void OnStartDocumentTranslationCompleted(object state) {
            if ((this.StartDocumentTranslationCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.StartDocumentTranslationCompleted(this, new StartDocumentTranslationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void StartDocumentTranslationAsync(string appID, string fileName, byte[] content, string systemID, string options) {
            this.StartDocumentTranslationAsync(appID, fileName, content, systemID, options, null);
        }
        
        public void StartDocumentTranslationAsync(string appID, string fileName, byte[] content, string systemID, string options, object userState) {
            if ((this.onBeginStartDocumentTranslationDelegate == null)) {
                this.onBeginStartDocumentTranslationDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginStartDocumentTranslation);
            }
            if ((this.onEndStartDocumentTranslationDelegate == null)) {
                this.onEndStartDocumentTranslationDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndStartDocumentTranslation);
            }
            if ((this.onStartDocumentTranslationCompletedDelegate == null)) {
                this.onStartDocumentTranslationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnStartDocumentTranslationCompleted);
            }
            base.InvokeAsync(this.onBeginStartDocumentTranslationDelegate, new object[] {
                        appID,
                        fileName,
                        content,
                        systemID,
                        options}, this.onEndStartDocumentTranslationDelegate, this.onStartDocumentTranslationCompletedDelegate, userState);
        }
        
        public byte[] DownloadDocumentTranslation(string appID, string id, string options) {
            return base.Channel.DownloadDocumentTranslation(appID, id, options);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginDownloadDocumentTranslation(string appID, string id, string options, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDownloadDocumentTranslation(appID, id, options, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public byte[] EndDownloadDocumentTranslation(System.IAsyncResult result) {
            return base.Channel.EndDownloadDocumentTranslation(result);
        }
        
        private System.IAsyncResult OnBeginDownloadDocumentTranslation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string id = ((string)(inValues[1]));
            string options = ((string)(inValues[2]));
            return this.BeginDownloadDocumentTranslation(appID, id, options, callback, asyncState);
        }
        
        private object[] OnEndDownloadDocumentTranslation(System.IAsyncResult result) {
            byte[] retVal = this.EndDownloadDocumentTranslation(result);
            return new object[] {
                    retVal};
        }
        
        private void OnDownloadDocumentTranslationCompleted(object state) {
            if ((this.DownloadDocumentTranslationCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.DownloadDocumentTranslationCompleted(this, new DownloadDocumentTranslationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DownloadDocumentTranslationAsync(string appID, string id, string options) {
            this.DownloadDocumentTranslationAsync(appID, id, options, null);
        }
        
        public void DownloadDocumentTranslationAsync(string appID, string id, string options, object userState) {
            if ((this.onBeginDownloadDocumentTranslationDelegate == null)) {
                this.onBeginDownloadDocumentTranslationDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginDownloadDocumentTranslation);
            }
            if ((this.onEndDownloadDocumentTranslationDelegate == null)) {
                this.onEndDownloadDocumentTranslationDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndDownloadDocumentTranslation);
            }
            if ((this.onDownloadDocumentTranslationCompletedDelegate == null)) {
                this.onDownloadDocumentTranslationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDownloadDocumentTranslationCompleted);
            }
            base.InvokeAsync(this.onBeginDownloadDocumentTranslationDelegate, new object[] {
                        appID,
                        id,
                        options}, this.onEndDownloadDocumentTranslationDelegate, this.onDownloadDocumentTranslationCompletedDelegate, userState);
        }
        
        public RentaZo.GarriVo.GarriVoAPI.Document GetDocumentTranslationState(string appID, string id) {
            return base.Channel.GetDocumentTranslationState(appID, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetDocumentTranslationState(string appID, string id, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetDocumentTranslationState(appID, id, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RentaZo.GarriVo.GarriVoAPI.Document EndGetDocumentTranslationState(System.IAsyncResult result) {
            return base.Channel.EndGetDocumentTranslationState(result);
        }
        
        private System.IAsyncResult OnBeginGetDocumentTranslationState(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string id = ((string)(inValues[1]));
            return this.BeginGetDocumentTranslationState(appID, id, callback, asyncState);
        }
        
        private object[] OnEndGetDocumentTranslationState(System.IAsyncResult result) {
            RentaZo.GarriVo.GarriVoAPI.Document retVal = this.EndGetDocumentTranslationState(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetDocumentTranslationStateCompleted(object state) {
            if ((this.GetDocumentTranslationStateCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.GetDocumentTranslationStateCompleted(this, new GetDocumentTranslationStateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetDocumentTranslationStateAsync(string appID, string id) {
            this.GetDocumentTranslationStateAsync(appID, id, null);
        }
        
        public void GetDocumentTranslationStateAsync(string appID, string id, object userState) {
            if ((this.onBeginGetDocumentTranslationStateDelegate == null)) {
                this.onBeginGetDocumentTranslationStateDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginGetDocumentTranslationState);
            }
            if ((this.onEndGetDocumentTranslationStateDelegate == null)) {
                this.onEndGetDocumentTranslationStateDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndGetDocumentTranslationState);
            }
            if ((this.onGetDocumentTranslationStateCompletedDelegate == null)) {
                this.onGetDocumentTranslationStateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetDocumentTranslationStateCompleted);
            }
            base.InvokeAsync(this.onBeginGetDocumentTranslationStateDelegate, new object[] {
                        appID,
                        id}, this.onEndGetDocumentTranslationStateDelegate, this.onGetDocumentTranslationStateCompletedDelegate, userState);
        }
        
        public void RemoveDocumentTranslation(string appID, string id) {
            base.Channel.RemoveDocumentTranslation(appID, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginRemoveDocumentTranslation(string appID, string id, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRemoveDocumentTranslation(appID, id, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndRemoveDocumentTranslation(System.IAsyncResult result) {
            base.Channel.EndRemoveDocumentTranslation(result);
        }
        
        private System.IAsyncResult OnBeginRemoveDocumentTranslation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string id = ((string)(inValues[1]));
            return this.BeginRemoveDocumentTranslation(appID, id, callback, asyncState);
        }
        
        private object[] OnEndRemoveDocumentTranslation(System.IAsyncResult result) {
            this.EndRemoveDocumentTranslation(result);
            return null;
        }
        
        private void OnRemoveDocumentTranslationCompleted(object state) {
            if ((this.RemoveDocumentTranslationCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.RemoveDocumentTranslationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RemoveDocumentTranslationAsync(string appID, string id) {
            this.RemoveDocumentTranslationAsync(appID, id, null);
        }
        
        public void RemoveDocumentTranslationAsync(string appID, string id, object userState) {
            if ((this.onBeginRemoveDocumentTranslationDelegate == null)) {
                this.onBeginRemoveDocumentTranslationDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginRemoveDocumentTranslation);
            }
            if ((this.onEndRemoveDocumentTranslationDelegate == null)) {
                this.onEndRemoveDocumentTranslationDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndRemoveDocumentTranslation);
            }
            if ((this.onRemoveDocumentTranslationCompletedDelegate == null)) {
                this.onRemoveDocumentTranslationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRemoveDocumentTranslationCompleted);
            }
            base.InvokeAsync(this.onBeginRemoveDocumentTranslationDelegate, new object[] {
                        appID,
                        id}, this.onEndRemoveDocumentTranslationDelegate, this.onRemoveDocumentTranslationCompletedDelegate, userState);
        }
        
        public RentaZo.GarriVo.GarriVoAPI.Document[] GetDocumentTranslationList(string appID, string options) {
            return base.Channel.GetDocumentTranslationList(appID, options);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetDocumentTranslationList(string appID, string options, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetDocumentTranslationList(appID, options, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RentaZo.GarriVo.GarriVoAPI.Document[] EndGetDocumentTranslationList(System.IAsyncResult result) {
            return base.Channel.EndGetDocumentTranslationList(result);
        }
        
        private System.IAsyncResult OnBeginGetDocumentTranslationList(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string options = ((string)(inValues[1]));
            return this.BeginGetDocumentTranslationList(appID, options, callback, asyncState);
        }
        
        private object[] OnEndGetDocumentTranslationList(System.IAsyncResult result) {
            RentaZo.GarriVo.GarriVoAPI.Document[] retVal = this.EndGetDocumentTranslationList(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetDocumentTranslationListCompleted(object state) {
            if ((this.GetDocumentTranslationListCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.GetDocumentTranslationListCompleted(this, new GetDocumentTranslationListCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetDocumentTranslationListAsync(string appID, string options) {
            this.GetDocumentTranslationListAsync(appID, options, null);
        }
        
        public void GetDocumentTranslationListAsync(string appID, string options, object userState) {
            if ((this.onBeginGetDocumentTranslationListDelegate == null)) {
                this.onBeginGetDocumentTranslationListDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginGetDocumentTranslationList);
            }
            if ((this.onEndGetDocumentTranslationListDelegate == null)) {
                this.onEndGetDocumentTranslationListDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndGetDocumentTranslationList);
            }
            if ((this.onGetDocumentTranslationListCompletedDelegate == null)) {
                this.onGetDocumentTranslationListCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetDocumentTranslationListCompleted);
            }
            base.InvokeAsync(this.onBeginGetDocumentTranslationListDelegate, new object[] {
                        appID,
                        options}, this.onEndGetDocumentTranslationListDelegate, this.onGetDocumentTranslationListCompletedDelegate, userState);
        }
        
        public RentaZo.GarriVo.GarriVoAPI.TermCorpus[] GetSystemTermCorpora(string systemID) {
            return base.Channel.GetSystemTermCorpora(systemID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetSystemTermCorpora(string systemID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSystemTermCorpora(systemID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RentaZo.GarriVo.GarriVoAPI.TermCorpus[] EndGetSystemTermCorpora(System.IAsyncResult result) {
            return base.Channel.EndGetSystemTermCorpora(result);
        }
        
        private System.IAsyncResult OnBeginGetSystemTermCorpora(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string systemID = ((string)(inValues[0]));
            return this.BeginGetSystemTermCorpora(systemID, callback, asyncState);
        }
        
        private object[] OnEndGetSystemTermCorpora(System.IAsyncResult result) {
            RentaZo.GarriVo.GarriVoAPI.TermCorpus[] retVal = this.EndGetSystemTermCorpora(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetSystemTermCorporaCompleted(object state) {
            if ((this.GetSystemTermCorporaCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.GetSystemTermCorporaCompleted(this, new GetSystemTermCorporaCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetSystemTermCorporaAsync(string systemID) {
            this.GetSystemTermCorporaAsync(systemID, null);
        }
        
        public void GetSystemTermCorporaAsync(string systemID, object userState) {
            if ((this.onBeginGetSystemTermCorporaDelegate == null)) {
                this.onBeginGetSystemTermCorporaDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginGetSystemTermCorpora);
            }
            if ((this.onEndGetSystemTermCorporaDelegate == null)) {
                this.onEndGetSystemTermCorporaDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndGetSystemTermCorpora);
            }
            if ((this.onGetSystemTermCorporaCompletedDelegate == null)) {
                this.onGetSystemTermCorporaCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSystemTermCorporaCompleted);
            }
            base.InvokeAsync(this.onBeginGetSystemTermCorporaDelegate, new object[] {
                        systemID}, this.onEndGetSystemTermCorporaDelegate, this.onGetSystemTermCorporaCompletedDelegate, userState);
        }
        
        public string AttachTermCorpusToSystem(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, byte[] termCorpusBytes) {
            return base.Channel.AttachTermCorpusToSystem(systemID, termCorpusTitle, termCorpusFileName, termCorpusFileType, termCorpusBytes);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginAttachTermCorpusToSystem(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, byte[] termCorpusBytes, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAttachTermCorpusToSystem(systemID, termCorpusTitle, termCorpusFileName, termCorpusFileType, termCorpusBytes, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndAttachTermCorpusToSystem(System.IAsyncResult result) {
            return base.Channel.EndAttachTermCorpusToSystem(result);
        }
        
        private System.IAsyncResult OnBeginAttachTermCorpusToSystem(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string systemID = ((string)(inValues[0]));
            string termCorpusTitle = ((string)(inValues[1]));
            string termCorpusFileName = ((string)(inValues[2]));
            string termCorpusFileType = ((string)(inValues[3]));
            byte[] termCorpusBytes = ((byte[])(inValues[4]));
            return this.BeginAttachTermCorpusToSystem(systemID, termCorpusTitle, termCorpusFileName, termCorpusFileType, termCorpusBytes, callback, asyncState);
        }
        
        private object[] OnEndAttachTermCorpusToSystem(System.IAsyncResult result) {
            string retVal = this.EndAttachTermCorpusToSystem(result);
            return new object[] {
                    retVal};
        }
        
        private void OnAttachTermCorpusToSystemCompleted(object state) {
            if ((this.AttachTermCorpusToSystemCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.AttachTermCorpusToSystemCompleted(this, new AttachTermCorpusToSystemCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void AttachTermCorpusToSystemAsync(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, byte[] termCorpusBytes) {
            this.AttachTermCorpusToSystemAsync(systemID, termCorpusTitle, termCorpusFileName, termCorpusFileType, termCorpusBytes, null);
        }
        
        public void AttachTermCorpusToSystemAsync(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, byte[] termCorpusBytes, object userState) {
            if ((this.onBeginAttachTermCorpusToSystemDelegate == null)) {
                this.onBeginAttachTermCorpusToSystemDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginAttachTermCorpusToSystem);
            }
            if ((this.onEndAttachTermCorpusToSystemDelegate == null)) {
                this.onEndAttachTermCorpusToSystemDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndAttachTermCorpusToSystem);
            }
            if ((this.onAttachTermCorpusToSystemCompletedDelegate == null)) {
                this.onAttachTermCorpusToSystemCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAttachTermCorpusToSystemCompleted);
            }
            base.InvokeAsync(this.onBeginAttachTermCorpusToSystemDelegate, new object[] {
                        systemID,
                        termCorpusTitle,
                        termCorpusFileName,
                        termCorpusFileType,
                        termCorpusBytes}, this.onEndAttachTermCorpusToSystemDelegate, this.onAttachTermCorpusToSystemCompletedDelegate, userState);
        }
        
        public string AttachPreloadedTermCorpusToSystem(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, string uploadedFileName) {
            return base.Channel.AttachPreloadedTermCorpusToSystem(systemID, termCorpusTitle, termCorpusFileName, termCorpusFileType, uploadedFileName);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginAttachPreloadedTermCorpusToSystem(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, string uploadedFileName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAttachPreloadedTermCorpusToSystem(systemID, termCorpusTitle, termCorpusFileName, termCorpusFileType, uploadedFileName, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndAttachPreloadedTermCorpusToSystem(System.IAsyncResult result) {
            return base.Channel.EndAttachPreloadedTermCorpusToSystem(result);
        }
        
        private System.IAsyncResult OnBeginAttachPreloadedTermCorpusToSystem(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string systemID = ((string)(inValues[0]));
            string termCorpusTitle = ((string)(inValues[1]));
            string termCorpusFileName = ((string)(inValues[2]));
            string termCorpusFileType = ((string)(inValues[3]));
            string uploadedFileName = ((string)(inValues[4]));
            return this.BeginAttachPreloadedTermCorpusToSystem(systemID, termCorpusTitle, termCorpusFileName, termCorpusFileType, uploadedFileName, callback, asyncState);
        }
        
        private object[] OnEndAttachPreloadedTermCorpusToSystem(System.IAsyncResult result) {
            string retVal = this.EndAttachPreloadedTermCorpusToSystem(result);
            return new object[] {
                    retVal};
        }
        
        private void OnAttachPreloadedTermCorpusToSystemCompleted(object state) {
            if ((this.AttachPreloadedTermCorpusToSystemCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.AttachPreloadedTermCorpusToSystemCompleted(this, new AttachPreloadedTermCorpusToSystemCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void AttachPreloadedTermCorpusToSystemAsync(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, string uploadedFileName) {
            this.AttachPreloadedTermCorpusToSystemAsync(systemID, termCorpusTitle, termCorpusFileName, termCorpusFileType, uploadedFileName, null);
        }
        
        public void AttachPreloadedTermCorpusToSystemAsync(string systemID, string termCorpusTitle, string termCorpusFileName, string termCorpusFileType, string uploadedFileName, object userState) {
            if ((this.onBeginAttachPreloadedTermCorpusToSystemDelegate == null)) {
                this.onBeginAttachPreloadedTermCorpusToSystemDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginAttachPreloadedTermCorpusToSystem);
            }
            if ((this.onEndAttachPreloadedTermCorpusToSystemDelegate == null)) {
                this.onEndAttachPreloadedTermCorpusToSystemDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndAttachPreloadedTermCorpusToSystem);
            }
            if ((this.onAttachPreloadedTermCorpusToSystemCompletedDelegate == null)) {
                this.onAttachPreloadedTermCorpusToSystemCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAttachPreloadedTermCorpusToSystemCompleted);
            }
            base.InvokeAsync(this.onBeginAttachPreloadedTermCorpusToSystemDelegate, new object[] {
                        systemID,
                        termCorpusTitle,
                        termCorpusFileName,
                        termCorpusFileType,
                        uploadedFileName}, this.onEndAttachPreloadedTermCorpusToSystemDelegate, this.onAttachPreloadedTermCorpusToSystemCompletedDelegate, userState);
        }
        
        public void RemoveTermCorpusFromSystem(string systemID, string termCorpusID) {
            base.Channel.RemoveTermCorpusFromSystem(systemID, termCorpusID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginRemoveTermCorpusFromSystem(string systemID, string termCorpusID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRemoveTermCorpusFromSystem(systemID, termCorpusID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndRemoveTermCorpusFromSystem(System.IAsyncResult result) {
            base.Channel.EndRemoveTermCorpusFromSystem(result);
        }
        
        private System.IAsyncResult OnBeginRemoveTermCorpusFromSystem(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string systemID = ((string)(inValues[0]));
            string termCorpusID = ((string)(inValues[1]));
            return this.BeginRemoveTermCorpusFromSystem(systemID, termCorpusID, callback, asyncState);
        }
        
        private object[] OnEndRemoveTermCorpusFromSystem(System.IAsyncResult result) {
            this.EndRemoveTermCorpusFromSystem(result);
            return null;
        }
        
        private void OnRemoveTermCorpusFromSystemCompleted(object state) {
            if ((this.RemoveTermCorpusFromSystemCompleted != null)) {
                System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.InvokeAsyncCompletedEventArgs)(state));
                this.RemoveTermCorpusFromSystemCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RemoveTermCorpusFromSystemAsync(string systemID, string termCorpusID) {
            this.RemoveTermCorpusFromSystemAsync(systemID, termCorpusID, null);
        }
        
        public void RemoveTermCorpusFromSystemAsync(string systemID, string termCorpusID, object userState) {
            if ((this.onBeginRemoveTermCorpusFromSystemDelegate == null)) {
                this.onBeginRemoveTermCorpusFromSystemDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.BeginOperationDelegate(this.OnBeginRemoveTermCorpusFromSystem);
            }
            if ((this.onEndRemoveTermCorpusFromSystemDelegate == null)) {
                this.onEndRemoveTermCorpusFromSystemDelegate = new System.ServiceModel.ClientBase<RentaZo.GarriVo.GarriVoAPI.ITranslationServiceContract>.EndOperationDelegate(this.OnEndRemoveTermCorpusFromSystem);
            }
            if ((this.onRemoveTermCorpusFromSystemCompletedDelegate == null)) {
                this.onRemoveTermCorpusFromSystemCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRemoveTermCorpusFromSystemCompleted);
            }
            base.InvokeAsync(this.onBeginRemoveTermCorpusFromSystemDelegate, new object[] {
                        systemID,
                        termCorpusID}, this.onEndRemoveTermCorpusFromSystemDelegate, this.onRemoveTermCorpusFromSystemCompletedDelegate, userState);
        }
    }
}
