/*
 * Translates segments through MSMTHelper using language codes converted once in the constructor
 * and kept for the session's lifetime. Each returned string becomes a new segment made of the
 * plain translated text followed by all of the source segment's inline tags. Errors are never
 * thrown to the caller: they are caught and stored on the results as an MTException, with a
 * localized message and an English message.
 */
using System;
using System.Text;
using RentaZo.MTInterfaces;
using RentaZo.Addins.Common.DataStructures;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.MicrosoftMT.Legacy
{
	public class Session : ISession, IDisposable
	{
        private readonly string srcLang;
        private readonly string trgLang;

        private readonly string categoryId;

        /// <summary>
        /// Each code found as a key in the map is replaced by its mapped value; any code not in the
        /// map is kept exactly as given.
        /// </summary>
        internal Session(string srcLangCode, string trgLangCode, string categoryId)
        {
            if (Options.MQLangCodeToMSLangCodeMap.ContainsKey(srcLangCode))
            {
                srcLang = Options.MQLangCodeToMSLangCodeMap[srcLangCode];
            }
            else
            {
                srcLang = srcLangCode;
            }

            if (Options.MQLangCodeToMSLangCodeMap.ContainsKey(trgLangCode))
            {
                trgLang = Options.MQLangCodeToMSLangCodeMap[trgLangCode];
            }
            else
            {
                trgLang = trgLangCode;
            }

            this.categoryId = categoryId;
        }

		public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
		{
            TranslationResult res = new TranslationResult();

            try
            {
                string translation = MSMTHelper.TranslateSegment(segm, this.srcLang, this.trgLang, this.categoryId);

                SegmentBuilder sb = new SegmentBuilder();
                sb.AppendString(translation);

                // The tags go after the whole translation, in source order, rather than at their
                // original positions in the text.
                foreach (InlineTag itag in segm.ITags)
                {
                    sb.AppendInlineTag(itag);
                }

                res.Translation = sb.ToSegment();
            }
            catch (Exception exc)
            {
                res.Exception = new MTException(RentaZoResourceManager.Instance.GetString("MicrosoftMT.Translation.Error"),
                    RentaZoResourceManager.Instance.GetString("MicrosoftMT.Translation.Error", RentaZoResourceManager.EnglishCulture), exc);
            }

            return res;
		}

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            // Results exist before the call so a failure can still mark every entry, and entries
            // the helper returns no string for keep no Translation.
            TranslationResult[] res = new TranslationResult[segs.Length];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = new TranslationResult();
            }

            try
            {
                int n = 0;
                foreach (string translation in MSMTHelper.TranslateSegments(segs, this.srcLang, this.trgLang, this.categoryId))
                {
                    SegmentBuilder sb = new SegmentBuilder();
                    sb.AppendString(translation);

                    // n pairs the n-th returned string with segs[n]; more strings than segments
                    // would raise an IndexOutOfRangeException, which the catch below handles.
                    foreach (InlineTag itag in segs[n].ITags)
                    {
                        sb.AppendInlineTag(itag);
                    }

                    res[n].Translation = sb.ToSegment();

                    n++;
                }
            }
            catch (Exception exc)
            {
                // A single failure marks every result, including entries already filled in, whose
                // Translation stays set beside the exception.
                foreach (TranslationResult tr in res)
                {
                    tr.Exception = new MTException(RentaZoResourceManager.Instance.GetString("MicrosoftMT.Translation.Error"),
                        RentaZoResourceManager.Instance.GetString("MicrosoftMT.Translation.Error", RentaZoResourceManager.EnglishCulture), exc);
                }
            }

            return res;
        }

        #region IDisposable Members

        /// <summary>
        /// The session holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
	}
}
