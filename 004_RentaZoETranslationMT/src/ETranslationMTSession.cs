using System;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;

namespace RentaZo.ETranslationMT
{
    /// <summary>
    /// Lookup session of one language pair: each segment's plain text goes through the account's web driver in the
    /// domain of the settings; the source's inline tags follow the translation. The driver logs in first when its
    /// account is not logged in.
    /// </summary>
    internal class ETranslationMTSession : ISession
    {
        private readonly string srcLangName;
        private readonly string trgLangName;
        private readonly ETranslationMTOptions options;
        private readonly ETranslationWebDriver webDriver;

        public ETranslationMTSession(string srcLangName, string trgLangName, ETranslationMTOptions options, ETranslationWebDriver webDriver)
        {
            this.srcLangName = srcLangName;
            this.trgLangName = trgLangName;
            this.options = options;
            this.webDriver = webDriver;
        }

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            return TranslateCorrectSegment(new[] { segm }, null, null)[0];
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            var results = segs.Select(s => new TranslationResult()).ToArray();
            try
            {
                if (webDriver.LastLoginState != LoginState.Succeeded &&
                    webDriver.Login(options.SecureSettings.UserName, options.SecureSettings.Password, false) != LoginState.Succeeded)
                    throw new InvalidOperationException(ETranslationMTLocalizationHelper.Instance.GetResourceString("LoginError"));
                string source = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(srcLangName).ToUpper();
                string target = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(trgLangName).ToUpper();
                for (int i = 0; i < segs.Length; i++)
                {
                    var sb = new SegmentBuilder();
                    sb.AppendString(webDriver.Translate(segs[i].PlainText, source, target, options.GeneralSettings.Domain.DomainCode));
                    foreach (InlineTag iTag in segs[i].ITags)
                        sb.AppendInlineTag(iTag);
                    results[i].Translation = sb.ToSegment();
                }
            }
            catch (Exception exc)
            {
                foreach (var result in results.Where(r => r.Translation == null))
                    result.Exception = new MTException(exc.Message, exc.Message, exc);
            }
            return results;
        }

        public void Dispose()
        {
        }
    }
}
