// The data types and completion events of 015's generated SOAP client (SystranTranslationWebService.cs), which the part
// does not hold: the older Systran (version 7) interface passes every value as a name/value option.
namespace RentaZo.SystranMT.Systran {
    using System.Xml.Serialization;

    [SoapType(Namespace="http://www.systransoft.com/soap/api/5.2")]
    public class Option {
        public string name;
        public string value;
    }

    [SoapType(Namespace="http://www.systransoft.com/soap/api/5.2")]
    public class Request {
        public Option[] option;
    }

    [SoapType(Namespace="http://www.systransoft.com/soap/api/5.2")]
    public class RequestInfo {
        public string infotype;
        public Option[] option;
    }

    [SoapType(Namespace="http://www.systransoft.com/soap/api/5.2")]
    public class DictSearchRequest {
        public Option[] option;
    }

    [SoapType(Namespace="http://www.systransoft.com/soap/api/5.2")]
    public class Response {
        public Option[] option;
    }

    public delegate void TranslateCompletedEventHandler(object sender, TranslateCompletedEventArgs e);

    public class TranslateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal TranslateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void SpellCheckCompletedEventHandler(object sender, SpellCheckCompletedEventArgs e);

    public class SpellCheckCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal SpellCheckCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void PartOfSpeechTaggerCompletedEventHandler(object sender, PartOfSpeechTaggerCompletedEventArgs e);

    public class PartOfSpeechTaggerCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal PartOfSpeechTaggerCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void DictCompileCompletedEventHandler(object sender, DictCompileCompletedEventArgs e);

    public class DictCompileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal DictCompileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void AnalyseCompletedEventHandler(object sender, AnalyseCompletedEventArgs e);

    public class AnalyseCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal AnalyseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void GetInfoCompletedEventHandler(object sender, GetInfoCompletedEventArgs e);

    public class GetInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal GetInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void UpdateInfoCompletedEventHandler(object sender, UpdateInfoCompletedEventArgs e);

    public class UpdateInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal UpdateInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void DictSearchCompletedEventHandler(object sender, DictSearchCompletedEventArgs e);

    public class DictSearchCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal DictSearchCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void FilterTypeCompletedEventHandler(object sender, FilterTypeCompletedEventArgs e);

    public class FilterTypeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal FilterTypeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void GetFiltersCompletedEventHandler(object sender, GetFiltersCompletedEventArgs e);

    public class GetFiltersCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal GetFiltersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void FilterToXliffCompletedEventHandler(object sender, FilterToXliffCompletedEventArgs e);

    public class FilterToXliffCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal FilterToXliffCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void FilterFromXliffCompletedEventHandler(object sender, FilterFromXliffCompletedEventArgs e);

    public class FilterFromXliffCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal FilterFromXliffCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void TermExtractCompletedEventHandler(object sender, TermExtractCompletedEventArgs e);

    public class TermExtractCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal TermExtractCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }

    public delegate void ActionCompletedEventHandler(object sender, ActionCompletedEventArgs e);

    public class ActionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;
        internal ActionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public Response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Response)(this.results[0]));
            }
        }
    }
}
