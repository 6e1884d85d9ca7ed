/*
 * Translates host segments by sending their plain text as one batch to SlateDesktopCode and
 * turning the returned lines back into results in the same order. Failures inside the translation
 * call do not propagate: every segment then gets a result carrying an MTException with the same
 * message.
 */
using System;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.SlateDesktop
{
    public class SlateDesktopSession : ISession, IDisposable
    {
        private readonly SlateDesktopCode implementation;
        private readonly SlateDesktopOptions options;

        internal SlateDesktopSession(SlateDesktopCode implementation, SlateDesktopOptions options)
        {
            this.options = options;
            this.implementation = implementation;
        }

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            // The translation-memory arguments are ignored; a single segment becomes a batch of
            // one.
            return TranslateCorrectSegment(new[] { segm }, null, null)[0];
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            string[] strings = new string[segs.Length];
            for (int index = 0; index < segs.Length; index++)
            {
                // The batch travels as one line per segment, so line breaks inside a segment would
                // split it: a\r\nb becomes a followed by two spaces and b.
                strings[index] = replaceNewlines(segs[index].PlainText);
            }

            try
            {
                // Results follow the order of the output file's lines.
                return makeResults(
                    implementation.RunTranslate(options.GeneralSettings.SlateDesktopEngine, strings));
            }
            catch (Exception exception)
            {
                // The count comes from the input, so each segment still gets a result.
                return makeErrorResults(exception, segs.Length);
            }
        }

        public void Dispose()
        {
            this.dispose(true);
        }

        private void dispose(bool disposing)
        {
        }

        private static string replaceNewlines(string text)
        {
            return text.Replace("\r", "").Replace("\n", "  ");
        }

        private TranslationResult[] makeResults(string[] segments)
        {
            TranslationResult[] results = new TranslationResult[segments.Length];
            for (int i = 0; i < segments.Length; ++i)
            {
                results[i] = new TranslationResult();
                results[i].Translation = SegmentBuilder.CreateFromTrimmedString(segments[i]);
            }
            return results;
        }

        private TranslationResult[] makeErrorResults(Exception exception, int num)
        {
            TranslationResult[] results = new TranslationResult[num];
            // The MTException constructor opens this resource, too, but does not provide
            // the plugin ID to do it!  The UI language is globally set anyway, so this does not matter.
            // READ: don't pass non-English messages to MTException constructor!
            string message = string.Format(
                    LocalizationHelper.Instance.GetResourceString("UnexpectedError"),
                    exception.Message);
            // The English copy uses the built-in table regardless of the host language.
            string originalMessage = String.Format(
                    LocalizationHelper.Instance.GetEnglishResourceString("UnexpectedError"),
                    exception.Message);
            for (int i = 0; i < num; ++i)
            {
                results[i] = new TranslationResult();
                // Each result gets its own MTException object wrapping the original exception.
                results[i].Exception = new MTException(message, originalMessage, exception);
            }
            return results;
        }

    }
}
