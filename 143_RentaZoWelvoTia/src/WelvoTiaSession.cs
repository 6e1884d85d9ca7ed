using System;
using System.Linq;
using System.Net;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.WelvoTia
{
    /// <summary>
    /// A lookup session (not in the first commit; written from the director and the plug-in's texts): checks that the
    /// pair's engine on the service is running, then translates the segments' plain text in one request. Each failure
    /// becomes an <see cref="MTException"/> with the plug-in's own text (missing or invalid token, engine not running,
    /// network or other error) for every segment.
    /// </summary>
    public class WelvoTiaSession : ISession
    {
        private readonly string srcLangCode;
        private readonly string trgLangCode;
        private readonly WelvoTiaPluginOptions options;

        public WelvoTiaSession(string srcLangCode, string trgLangCode, WelvoTiaPluginOptions options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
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
                var token = options.SecureSettings.ApiToken;
                if (string.IsNullOrEmpty(token))
                    throw Error("MissingTokenErrorText", null);
                var pair = options.FindLanguagePair(srcLangCode, trgLangCode);
                var profile = pair?.ProfileName ?? options.GeneralSettings.ClientProfile;

                switch (WelvoTiaPluginServiceHelper.GetApiStatus(token, profile))
                {
                    case "offline": throw Error("ApiOfflineText", null);
                    case "initialising": throw Error("ApiInitializingText", null);
                    case "terminating": throw Error("ApiTerminatingText", null);
                }

                var translations = WelvoTiaPluginServiceHelper.Translate(token, profile, pair?.Source, pair?.Target, segs.Select(s => s.PlainText).ToArray());
                for (int i = 0; i < segs.Length; i++)
                {
                    var sb = new SegmentBuilder();
                    sb.AppendString(translations[i]);
                    foreach (InlineTag iTag in segs[i].ITags)
                        sb.AppendInlineTag(iTag);
                    results[i].Translation = sb.ToSegment();
                }
            }
            catch (Exception e)
            {
                var error = e as MTException ?? Convert(e);
                foreach (var result in results)
                    result.Exception = error;
            }
            return results;
        }

        private static MTException Convert(Exception e)
        {
            var web = e as WebException;
            if ((web?.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized)
                return Error("InvalidTokenErrorText", e);
            if (web != null)
                return new MTException(string.Format(LocalizationHelper.Instance.GetResourceString("NetworkError"), e.Message), e.Message, e);
            return new MTException(string.Format(LocalizationHelper.Instance.GetResourceString("GenericError"), e.Message), e.Message, e);
        }

        private static MTException Error(string key, Exception inner)
        {
            var text = LocalizationHelper.Instance.GetResourceString(key);
            return new MTException(text, text, inner);
        }

        public void Dispose()
        {
        }
    }
}
