using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.MiraiCotohaTranslatorPlugin
{
    /// <summary>
    /// Lookup session: the segments' plain texts, after the pre-edit table, go to the service in one call; each
    /// translation, after the post-edit table, gets its source's inline tags appended. A refusal or a failed call is
    /// every segment's error, with its cause.
    /// </summary>
    public class MiraiCotohaTranslatorSession : ISession
    {
        private readonly MiraiCotohaTranslatorOptions options;

        public MiraiCotohaTranslatorSession(MiraiCotohaTranslatorOptions options)
        {
            this.options = options;
        }

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            return TranslateCorrectSegment(new[] { segm }, null, null)[0];
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            var general = options.GeneralSettings;
            TranslationResult[] results = segs.Select(s => new TranslationResult()).ToArray();
            try
            {
                var texts = segs.Select(s => Edit(s.PlainText, general.PreeditEnableConversionTable, general.PreeditTableEntries)).ToList();
                var answer = MiraiCotohaTranslatorService.TranslateAsync(options, texts).Result;
                if (answer.Error != null || answer.Translations.Count != segs.Length)
                    throw new InvalidOperationException(answer.Error ?? "no translation");
                for (int i = 0; i < segs.Length; i++)
                {
                    var sb = new SegmentBuilder();
                    sb.AppendString(Edit(answer.Translations[i], general.PosteditEnableConversionTable, general.PosteditTableEntries));
                    foreach (InlineTag iTag in segs[i].ITags)
                        sb.AppendInlineTag(iTag);
                    results[i].Translation = sb.ToSegment();
                }
            }
            catch (Exception exc)
            {
                Exception cause = exc is AggregateException agg ? agg.GetBaseException() : exc;
                string msg = string.Format(LocalizationHelper.Instance.GetResourceString("TranslationError"), cause.Message);
                foreach (TranslationResult result in results)
                    result.Exception = new MTException(msg, msg, cause);
            }
            return results;
        }

        /// <summary>The enabled, valid entries of a table applied in order (each to the previous one's output).</summary>
        private static string Edit(string text, bool enabled, List<TableEntry> table)
        {
            if (!enabled || table == null)
                return text;
            foreach (var entry in table.Where(x => x.IsValid() && x.IsEnabled))
                text = entry.Edit(text);
            return text;
        }

        public void Dispose() { }
    }
}
