namespace RentaZo.SystranMT.Systran {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SystranTranslationSoapBinding", Namespace="http://www.systransoft.com/soap/api/5.2")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Option))]
    public class SystranTranslationWebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback TranslateOperationCompleted;
        
        private System.Threading.SendOrPostCallback SpellCheckOperationCompleted;
        
        private System.Threading.SendOrPostCallback PartOfSpeechTaggerOperationCompleted;
        
        private System.Threading.SendOrPostCallback DictCompileOperationCompleted;
        
        private System.Threading.SendOrPostCallback AnalyseOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DictSearchOperationCompleted;
        
        private System.Threading.SendOrPostCallback FilterTypeOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFiltersOperationCompleted;
        
        private System.Threading.SendOrPostCallback FilterToXliffOperationCompleted;
        
        private System.Threading.SendOrPostCallback FilterFromXliffOperationCompleted;
        
        private System.Threading.SendOrPostCallback TermExtractOperationCompleted;

        private System.Threading.SendOrPostCallback ActionOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public SystranTranslationWebService() {
            this.Url = global::RentaZo.SystranMT.Properties.Settings.Default.RentaZo_SystranMT_Systran_SystranTranslationWebService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event TranslateCompletedEventHandler TranslateCompleted;
        
        /// <remarks/>
        public event SpellCheckCompletedEventHandler SpellCheckCompleted;
        
        /// <remarks/>
        public event PartOfSpeechTaggerCompletedEventHandler PartOfSpeechTaggerCompleted;
        
        /// <remarks/>
        public event DictCompileCompletedEventHandler DictCompileCompleted;
        
        /// <remarks/>
        public event AnalyseCompletedEventHandler AnalyseCompleted;
        
        /// <remarks/>
        public event GetInfoCompletedEventHandler GetInfoCompleted;
        
        /// <remarks/>
        public event UpdateInfoCompletedEventHandler UpdateInfoCompleted;
        
        /// <remarks/>
        public event DictSearchCompletedEventHandler DictSearchCompleted;
        
        /// <remarks/>
        public event FilterTypeCompletedEventHandler FilterTypeCompleted;
        
        /// <remarks/>
        public event GetFiltersCompletedEventHandler GetFiltersCompleted;
        
        /// <remarks/>
        public event FilterToXliffCompletedEventHandler FilterToXliffCompleted;
        
        /// <remarks/>
        public event FilterFromXliffCompletedEventHandler FilterFromXliffCompleted;
        
        /// <remarks/>
        public event TermExtractCompletedEventHandler TermExtractCompleted;

        /// <remarks/>
        public event ActionCompletedEventHandler ActionCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/Translate", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response Translate(Request request) {
            object[] results = this.Invoke("Translate", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void TranslateAsync(Request request) {
            this.TranslateAsync(request, null);
        }
        
        /// <remarks/>
        public void TranslateAsync(Request request, object userState) {
            if ((this.TranslateOperationCompleted == null)) {
                this.TranslateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTranslateOperationCompleted);
            }
            this.InvokeAsync("Translate", new object[] {
                        request}, this.TranslateOperationCompleted, userState);
        }
        
        private void OnTranslateOperationCompleted(object arg) {
            if ((this.TranslateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TranslateCompleted(this, new TranslateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/SpellCheck", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response SpellCheck(Request request) {
            object[] results = this.Invoke("SpellCheck", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void SpellCheckAsync(Request request) {
            this.SpellCheckAsync(request, null);
        }
        
        /// <remarks/>
        public void SpellCheckAsync(Request request, object userState) {
            if ((this.SpellCheckOperationCompleted == null)) {
                this.SpellCheckOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSpellCheckOperationCompleted);
            }
            this.InvokeAsync("SpellCheck", new object[] {
                        request}, this.SpellCheckOperationCompleted, userState);
        }
        
        private void OnSpellCheckOperationCompleted(object arg) {
            if ((this.SpellCheckCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SpellCheckCompleted(this, new SpellCheckCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/PartOfSpeechTagger", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response PartOfSpeechTagger(Request request) {
            object[] results = this.Invoke("PartOfSpeechTagger", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void PartOfSpeechTaggerAsync(Request request) {
            this.PartOfSpeechTaggerAsync(request, null);
        }
        
        /// <remarks/>
        public void PartOfSpeechTaggerAsync(Request request, object userState) {
            if ((this.PartOfSpeechTaggerOperationCompleted == null)) {
                this.PartOfSpeechTaggerOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPartOfSpeechTaggerOperationCompleted);
            }
            this.InvokeAsync("PartOfSpeechTagger", new object[] {
                        request}, this.PartOfSpeechTaggerOperationCompleted, userState);
        }
        
        private void OnPartOfSpeechTaggerOperationCompleted(object arg) {
            if ((this.PartOfSpeechTaggerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PartOfSpeechTaggerCompleted(this, new PartOfSpeechTaggerCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/DictCompile", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response DictCompile(Request request) {
            object[] results = this.Invoke("DictCompile", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void DictCompileAsync(Request request) {
            this.DictCompileAsync(request, null);
        }
        
        /// <remarks/>
        public void DictCompileAsync(Request request, object userState) {
            if ((this.DictCompileOperationCompleted == null)) {
                this.DictCompileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDictCompileOperationCompleted);
            }
            this.InvokeAsync("DictCompile", new object[] {
                        request}, this.DictCompileOperationCompleted, userState);
        }
        
        private void OnDictCompileOperationCompleted(object arg) {
            if ((this.DictCompileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DictCompileCompleted(this, new DictCompileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/Analyse", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response Analyse(Request request) {
            object[] results = this.Invoke("Analyse", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void AnalyseAsync(Request request) {
            this.AnalyseAsync(request, null);
        }
        
        /// <remarks/>
        public void AnalyseAsync(Request request, object userState) {
            if ((this.AnalyseOperationCompleted == null)) {
                this.AnalyseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAnalyseOperationCompleted);
            }
            this.InvokeAsync("Analyse", new object[] {
                        request}, this.AnalyseOperationCompleted, userState);
        }
        
        private void OnAnalyseOperationCompleted(object arg) {
            if ((this.AnalyseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AnalyseCompleted(this, new AnalyseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/GetInfo", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response GetInfo(RequestInfo request) {
            object[] results = this.Invoke("GetInfo", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void GetInfoAsync(RequestInfo request) {
            this.GetInfoAsync(request, null);
        }
        
        /// <remarks/>
        public void GetInfoAsync(RequestInfo request, object userState) {
            if ((this.GetInfoOperationCompleted == null)) {
                this.GetInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInfoOperationCompleted);
            }
            this.InvokeAsync("GetInfo", new object[] {
                        request}, this.GetInfoOperationCompleted, userState);
        }
        
        private void OnGetInfoOperationCompleted(object arg) {
            if ((this.GetInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInfoCompleted(this, new GetInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/UpdateInfo", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response UpdateInfo(RequestInfo request) {
            object[] results = this.Invoke("UpdateInfo", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateInfoAsync(RequestInfo request) {
            this.UpdateInfoAsync(request, null);
        }
        
        /// <remarks/>
        public void UpdateInfoAsync(RequestInfo request, object userState) {
            if ((this.UpdateInfoOperationCompleted == null)) {
                this.UpdateInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateInfoOperationCompleted);
            }
            this.InvokeAsync("UpdateInfo", new object[] {
                        request}, this.UpdateInfoOperationCompleted, userState);
        }
        
        private void OnUpdateInfoOperationCompleted(object arg) {
            if ((this.UpdateInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateInfoCompleted(this, new UpdateInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/DictSearch", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response DictSearch(Request request, DictSearchRequest dictSearchRequest) {
            object[] results = this.Invoke("DictSearch", new object[] {
                        request,
                        dictSearchRequest});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void DictSearchAsync(Request request, DictSearchRequest dictSearchRequest) {
            this.DictSearchAsync(request, dictSearchRequest, null);
        }
        
        /// <remarks/>
        public void DictSearchAsync(Request request, DictSearchRequest dictSearchRequest, object userState) {
            if ((this.DictSearchOperationCompleted == null)) {
                this.DictSearchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDictSearchOperationCompleted);
            }
            this.InvokeAsync("DictSearch", new object[] {
                        request,
                        dictSearchRequest}, this.DictSearchOperationCompleted, userState);
        }
        
        private void OnDictSearchOperationCompleted(object arg) {
            if ((this.DictSearchCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DictSearchCompleted(this, new DictSearchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/FilterType", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response FilterType(Request request) {
            object[] results = this.Invoke("FilterType", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void FilterTypeAsync(Request request) {
            this.FilterTypeAsync(request, null);
        }
        
        /// <remarks/>
        public void FilterTypeAsync(Request request, object userState) {
            if ((this.FilterTypeOperationCompleted == null)) {
                this.FilterTypeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFilterTypeOperationCompleted);
            }
            this.InvokeAsync("FilterType", new object[] {
                        request}, this.FilterTypeOperationCompleted, userState);
        }
        
        private void OnFilterTypeOperationCompleted(object arg) {
            if ((this.FilterTypeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FilterTypeCompleted(this, new FilterTypeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/GetFilters", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response GetFilters(Request request) {
            object[] results = this.Invoke("GetFilters", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void GetFiltersAsync(Request request) {
            this.GetFiltersAsync(request, null);
        }
        
        /// <remarks/>
        public void GetFiltersAsync(Request request, object userState) {
            if ((this.GetFiltersOperationCompleted == null)) {
                this.GetFiltersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFiltersOperationCompleted);
            }
            this.InvokeAsync("GetFilters", new object[] {
                        request}, this.GetFiltersOperationCompleted, userState);
        }
        
        private void OnGetFiltersOperationCompleted(object arg) {
            if ((this.GetFiltersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFiltersCompleted(this, new GetFiltersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/FilterToXliff", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response FilterToXliff(Request request) {
            object[] results = this.Invoke("FilterToXliff", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void FilterToXliffAsync(Request request) {
            this.FilterToXliffAsync(request, null);
        }
        
        /// <remarks/>
        public void FilterToXliffAsync(Request request, object userState) {
            if ((this.FilterToXliffOperationCompleted == null)) {
                this.FilterToXliffOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFilterToXliffOperationCompleted);
            }
            this.InvokeAsync("FilterToXliff", new object[] {
                        request}, this.FilterToXliffOperationCompleted, userState);
        }
        
        private void OnFilterToXliffOperationCompleted(object arg) {
            if ((this.FilterToXliffCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FilterToXliffCompleted(this, new FilterToXliffCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/FilterFromXliff", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response FilterFromXliff(Request request) {
            object[] results = this.Invoke("FilterFromXliff", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void FilterFromXliffAsync(Request request) {
            this.FilterFromXliffAsync(request, null);
        }
        
        /// <remarks/>
        public void FilterFromXliffAsync(Request request, object userState) {
            if ((this.FilterFromXliffOperationCompleted == null)) {
                this.FilterFromXliffOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFilterFromXliffOperationCompleted);
            }
            this.InvokeAsync("FilterFromXliff", new object[] {
                        request}, this.FilterFromXliffOperationCompleted, userState);
        }
        
        private void OnFilterFromXliffOperationCompleted(object arg) {
            if ((this.FilterFromXliffCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FilterFromXliffCompleted(this, new FilterFromXliffCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/TermExtract", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response TermExtract(Request request) {
            object[] results = this.Invoke("TermExtract", new object[] {
                        request});
            return ((Response)(results[0]));
        }
        
        /// <remarks/>
        public void TermExtractAsync(Request request) {
            this.TermExtractAsync(request, null);
        }
        
        /// <remarks/>
        public void TermExtractAsync(Request request, object userState) {
            if ((this.TermExtractOperationCompleted == null)) {
                this.TermExtractOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTermExtractOperationCompleted);
            }
            this.InvokeAsync("TermExtract", new object[] {
                        request}, this.TermExtractOperationCompleted, userState);
        }
        
        private void OnTermExtractOperationCompleted(object arg) {
            if ((this.TermExtractCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TermExtractCompleted(this, new TermExtractCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://www.systransoft.com/Action", RequestNamespace="http://www.systransoft.com/soap/api/5.2", ResponseNamespace="http://www.systransoft.com/soap/api/5.2")]
        [return: System.Xml.Serialization.SoapElementAttribute("response")]
        public Response Action(Request request) {
            object[] results = this.Invoke("Action", new object[] {
                        request});
            return ((Response)(results[0]));
        }

        /// <remarks/>
        public void ActionAsync(Request request) {
            this.ActionAsync(request, null);
        }

        /// <remarks/>
        public void ActionAsync(Request request, object userState) {
            if ((this.ActionOperationCompleted == null)) {
                this.ActionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActionOperationCompleted);
            }
            this.InvokeAsync("Action", new object[] {
                        request}, this.ActionOperationCompleted, userState);
        }

        private void OnActionOperationCompleted(object arg) {
            if ((this.ActionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ActionCompleted(this, new ActionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
