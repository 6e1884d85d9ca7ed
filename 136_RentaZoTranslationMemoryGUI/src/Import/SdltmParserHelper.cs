/*
 * Exposes the base parser's first language pair as source and target languages. Each value is
 * cached on first read.
 */
using RentaZo.TranslationMemory.Import;
using RentaZo.TranslationMemory.Common;
using RentaZo.Languages;

namespace RentaZo.TranslationMemory.GUI.Import
{
    public class SdltmParserHelper : TMSdltmParser
    {
        public SdltmParserHelper(TMGlobalInfo info, string sourceFile)
            : base(info, sourceFile, ProjectTMManager.Instance.EntryInfo.UserName)
        {
        }
        private Language _sourceLang;
        public Language SourceLang
        {
            get
            {
                // The value is re-read from languagePairs[0] while the cache is still null, so an
                // empty list makes this getter throw.
                if (_sourceLang == null)
                    _sourceLang = languagePairs[0].Source;
                return _sourceLang;
            }
        }

        private Language _targetLang;
        public Language TargetLang
        {
            get
            {
                if (_targetLang == null)
                    _targetLang = languagePairs[0].Target;
                return _targetLang;
            }
        }
    }
}
