using System;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Common;
using RentaZo.MTInterfaces;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;
using SegmentBuilder = RentaZo.Addins.Common.DataStructures.SegmentBuilder;

namespace RentaZo.MicrosoftMTEx
{
    /// <summary>
    /// Lookup session: the segments' plain texts go to the service in one request; each translation gets its source's
    /// inline tags appended. A failed request is every segment's error, with its cause.
    /// </summary>
    public class MSMTSession : ISession
    {
        private readonly string srcMS, trgMS;
        private readonly Options options;

        public MSMTSession(string srcMS, string trgMS, Options options)
        {
            this.srcMS = srcMS;
            this.trgMS = trgMS;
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
                var translations = MSMTCommunicationHelper.Translate(segs.Select(s => s.PlainText).ToList(), srcMS, trgMS, options);
                for (int i = 0; i < segs.Length; i++)
                {
                    var sb = new SegmentBuilder();
                    sb.AppendString(translations[i]);
                    foreach (InlineTag iTag in segs[i].ITags)
                        sb.AppendInlineTag(iTag);
                    results[i].Translation = sb.ToSegment();
                }
            }
            catch (Exception exc)
            {
                string msg = RentaZoResourceManager.Instance.GetString("MicrosoftMTEx.Error.Translation") + " " + exc.Message;
                string msgEn = RentaZoResourceManager.Instance.GetString("MicrosoftMTEx.Error.Translation", RentaZoResourceManager.EnglishCulture) + " " + exc.Message;
                foreach (TranslationResult result in results)
                    result.Exception = new MTException(msg, msgEn, exc);
            }
            return results;
        }

        public void Dispose() { }
    }
}
