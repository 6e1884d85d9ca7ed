/*
 * Translates segments for one language pair through the helper calls, first converting the host's
 * Chinese codes to the service's own. Each translation becomes a new segment that holds the
 * translated text followed by the source segment's inline tags. Failures are returned inside the
 * results rather than thrown.
 */
using System;
using System.ServiceModel;

using Bridarix.Utils;
using RentaZo.Addins.Common.DataStructures;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;
using RentaZo.Common;
using RentaZo.MTInterfaces;

namespace RentaZo.MicrosoftMT
{
    public class Session : ISession
    {
        private string srcLang;
        private string trgLang;

		internal Session(string srcLangCode, string trgLangCode)
        {
            //Check the language codes
            if (Options.MQLangCodeToMSLangCodeMap.ContainsKey(srcLangCode))
                srcLang = Options.MQLangCodeToMSLangCodeMap[srcLangCode];
            else
                srcLang = srcLangCode;

            if (Options.MQLangCodeToMSLangCodeMap.ContainsKey(trgLangCode))
                trgLang = Options.MQLangCodeToMSLangCodeMap[trgLangCode];
            else
                trgLang = trgLangCode;

        }

        #region ISession interface implementation

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            TranslationResult result = new TranslationResult();

            try
            {
                string translation = MSMTHelper.TranslateSegment(segm, srcLang, trgLang);
                
                SegmentBuilder sb = new SegmentBuilder();
                sb.AppendString(translation);

                // Tags are added after the translated text in source order, so their original
                // positions within the text are not kept.
                foreach (InlineTag iTag in segm.ITags)
                    sb.AppendInlineTag(iTag);

                result.Translation = sb.ToSegment();
            }
            catch (Exception exc)
            {
                // The error carries a localized message, the English message and the original
                // exception.
                result.Exception = new MTException(RentaZoResourceManager.Instance.GetString("MicrosoftMT.Translation.Error"),
                    RentaZoResourceManager.Instance.GetString("MicrosoftMT.Translation.Error", RentaZoResourceManager.EnglishCulture), exc);
            }

            return result;
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
           // All results are created up front so that the catch block can attach the error to each
           // of them.
           TranslationResult[] results = new TranslationResult[segs.Length];
            for (int i = 0; i < results.Length; i++)
                results[i] = new TranslationResult();

            try
            {
                int i = 0;
                // Translations are matched to segments by position, which relies on
                // TranslateSegments returning one entry per input segment.
                foreach (string trans in MSMTHelper.TranslateSegments(segs, srcLang, trgLang))
                {
                    SegmentBuilder sb = new SegmentBuilder();
                    sb.AppendString(trans);

                    foreach (InlineTag iTag in segs[i].ITags)
                        sb.AppendInlineTag(iTag);

                    results[i].Translation = sb.ToSegment();
                    i++;
                }
            }
            catch (Exception exc)
            {
                // A failure anywhere marks every result with the same error, including results
                // whose translation was already set.
                foreach (TranslationResult result in results)
                    result.Exception = new MTException(RentaZoResourceManager.Instance.GetString("MicrosoftMT.Translation.Error"),
                    RentaZoResourceManager.Instance.GetString("MicrosoftMT.Translation.Error", RentaZoResourceManager.EnglishCulture), exc);

            }
            return results;
        }

        #endregion ISession interface implementation

        public void Dispose()
        { }


    }
}
