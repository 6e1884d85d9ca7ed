/*
 * Represents one translation engine bound to a fixed source and target language code and a
 * settings object. It hands these three values to each new MosesMTSession it creates for lookups.
 * Storing translations is refused, SetProperty and Dispose do nothing, and fuzzy correction is
 * reported as unsupported.
 */
using System;
using System.Drawing;
using System.Reflection;
using RentaZo.MTInterfaces;

namespace RentaZo.MosesMT
{
    public class MosesMTEngine : EngineBase
    {
        # region Private members
        private readonly MosesMTOptions options;
        private readonly String srcLangCode;
        private readonly String trgLangCode;       
        #endregion

        # region Constructor
        public MosesMTEngine(String srcLangCode, String trgLangCode, MosesMTOptions options)
        {
            this.options = options;
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
        }
        #endregion      
           
        # region Methods 
        public override void SetProperty(string name, string value)
        {
            
        }

        /// <summary>
        /// Each read decodes a new Image from the embedded bitmap resource, so every access returns
        /// a separate object.
        /// </summary>
        public override Image SmallIcon { get { return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.MosesMT.smallmoses.bmp")); } }
        
        public override Boolean SupportsFuzzyCorrection { get { return false; } }

        public override ISession CreateLookupSession()
        {
            return new MosesMTSession(this.srcLangCode, this.trgLangCode, this.options);
        }

        public override ISessionForStoringTranslations CreateStoreTranslationSession()
        {
            // Consistent with the director reporting StoringTranslationSupported as false.
            throw new NotSupportedException();
        }

        public override void Dispose()
        {
            
        }
        # endregion
    }
}
