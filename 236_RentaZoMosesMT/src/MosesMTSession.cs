using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.MosesMT
{
    /// <summary>
    /// Lookup session of one language pair: sends each segment's plain text to the Moses server
    /// named in the options and appends the source's inline tags after the translation.
    /// </summary>
    public class MosesMTSession : ISession
    {
        private readonly MosesMTOptions options;

        public MosesMTSession(string srcLangCode, string trgLangCode, MosesMTOptions options)
        {
            this.options = options;
        }

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            return TranslateCorrectSegment(new[] { segm }, null, null)[0];
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            TranslationResult[] results = segs.Select(s => new TranslationResult()).ToArray();
            try
            {
                List<string> translations = MosesMTServiceHelper.BatchTranslate(segs.Select(s => s.PlainText).ToList(), options.GeneralSettings.ServerURL);
                for (int i = 0; i < segs.Length; i++)
                {
                    SegmentBuilder sb = new SegmentBuilder();
                    sb.AppendString(translations[i]);
                    foreach (InlineTag iTag in segs[i].ITags)
                        sb.AppendInlineTag(iTag);
                    results[i].Translation = sb.ToSegment();
                }
            }
            catch (Exception exc)
            {
                string msg = string.Format(LocalizationHelper.Instance.GetResourceString("GenericError"), exc.Message);
                foreach (TranslationResult result in results)
                    result.Exception = new MTException(msg, msg, exc);
            }
            return results;
        }

        public void Dispose()
        { }
    }
}
