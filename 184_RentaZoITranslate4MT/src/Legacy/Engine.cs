namespace RentaZo.ITranslate4MT.Legacy {
    using System;
    using System.Drawing;
    using RentaZo.MTInterfaces;
    
    /// <summary>
    /// Holds the rentaZo language names and passes them to each new Session. The engine owns no
    /// resources of its own.
    /// </summary>
    public class Engine : IEngine, IDisposable {
        private readonly string srcLang;
        private readonly string trgLang;

        internal Engine(string srcLang, string trgLang) {
            this.srcLang = srcLang;
            this.trgLang = trgLang;
        }

        #region IEngine Members

        public bool SupportsFuzzyCorrection {
            get { return false; }
        }

        public Image SmallIcon {
            get { return null; }
        }

        public ISession CreateSession() {
            return new Session(srcLang, trgLang);
        }

        /// <summary>
        /// Any call throws, so the host must not pass properties to this engine.
        /// </summary>
        public void SetProperty(string name, string value) {
            throw new NotImplementedException();
        }

        #endregion

        #region IDisposable Members

        public void Dispose() {
            
        }

        #endregion
    }
}
