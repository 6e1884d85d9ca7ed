/*
 * Adapts the service helper to ISession, translating segments with the language pair and key fixed
 * at construction. Each segment's plain text goes to BrivaLorServiceHelper, and the returned
 * string is rebuilt into a segment that carries the original inline tags. The single-segment
 * method lets MTException escape but stores other failures on the result, while the batch method
 * stores any failure on every result.
 */
using System;
using RentaZo.MTInterfaces;

using RentaZo.Addins.Common.DataStructures;
using System.Linq;

namespace RentaZo.BrivaLor
{
    public class BrivaLorSession : ISession
    {

        private string srcLangCode;
        private string trgLangCode;
        private readonly string apiKey;

        public BrivaLorSession(string srcLangCode, string trgLangCode, string apiKey)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.apiKey = apiKey;
        }

        public TranslationResult TranslateCorrectSegment(Segment segment, Segment tmSource, Segment tmTarget)
        {
            TranslationResult tr = new TranslationResult();
            try
            {
                string result = BrivaLorServiceHelper.Translate(segment.PlainText,
                    srcLangCode, trgLangCode, apiKey);
                tr.Translation = SegmentBuilder.CreateFromTrimmedStringAndITags(result,
                    segment.ITags);
            }
            catch (Exception ex)
            {
                // Service errors already carry localized messages and are rethrown. Anything else,
                // such as a WebException, is returned inside the result with the NetworkError
                // text.
                if (ex is MTException)
                    throw;

                string message = LocalizationHelper.Instance.GetResourceString("NetworkError");
                tr.Exception = new MTException(string.Format(message, ex.Message),
                    string.Format("A network error occured ({0}).", ex.Message), ex);
            }

            return tr;
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segments, Segment[] tmSources, Segment[] tmTargets)
        {
            TranslationResult[] trs = new TranslationResult[segments.Length];

            try
            {
                int i = 0;
                // BatchTranslate keeps input order, so i indexes the same segment whose text
                // produced s.
                foreach (string s in BrivaLorServiceHelper.BatchTranslate(segments.Select(s => s.PlainText).ToList(),
                    srcLangCode, trgLangCode, apiKey))
                {
                    trs[i] = new TranslationResult();
                    trs[i].Translation = SegmentBuilder.CreateFromTrimmedStringAndITags(s,
                        segments[i].ITags);
                    i++;
                }

            }
            catch (Exception ex)
            {
                // Any failure, including MTException, marks every slot. Slots filled before a
                // failure in the rebuild step keep their Translation but also get the Exception,
                // and empty slots get a new result so that none is returned null.
                for (int j = 0; j < trs.Length; j++)
                {
                    if (trs[j] == null)
                        trs[j] = new TranslationResult();
                    TranslationResult tr = trs[j];
                    string message = LocalizationHelper.Instance.GetResourceString("NetworkError");
                    tr.Exception = new MTException(string.Format(message, ex.Message),
                        string.Format("A network error occured ({0}).", ex.Message), ex);
                }

            }

            return trs;
        }

        public void Dispose()
        {

        }
    }
}
