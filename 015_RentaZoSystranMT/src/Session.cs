/*
 * Translates segments through the Systran web service, using an options array that describes the
 * login, the language pair and the profile. Session_v7 fills nine fixed options in its constructor
 * and writes the input text into the tenth slot on each call. Single segments are sent as plain
 * text. Batches are sent as one base64 UTF-8 text with one line per segment, and the reply is
 * split back into lines. Failures are never thrown to the caller; they are returned as an
 * MTException on the TranslationResult.
 */
extern alias MiCore;
using System;
using System.Net;
using System.Text;
using RentaZo.MTInterfaces;
using MiCore::RentaZo.Addins.Common.DataStructures;
using RentaZo.SystranMT.Systran;

namespace RentaZo.SystranMT
{
    public abstract class SessionBase : ISession
    {
        public abstract TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget);
        public abstract TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets);
        public virtual void Dispose() { }
    }

    public class Session_v7 : SessionBase
    {
        private SystranTranslationWebService ws;
        /// <summary>
        /// Slots 0 to 8 are set once in the constructor, and slot 9 holds the input of the current
        /// call.
        /// </summary>
        private Option[] options = new Option[10];

        public Session_v7(string srcLangCode, string trgLangCode, Options sessionOptions)
        {
            this.ws = new SystranTranslationWebService();
            this.ws.Url = sessionOptions.GeneralSettings.Url;
            this.options[0] = new Option();
            this.options[0].name = "login.name";
            this.options[0].value = sessionOptions.GeneralSettings.User;
            this.options[1] = new Option();
            this.options[1].name = "login.password";
            this.options[1].value = sessionOptions.SecureSettings.Password;
            this.options[2] = new Option();
            this.options[2].name = "lp";
            // The language pair is sent as the two codes joined by an underscore, for example
            // "en_fr".
            this.options[2].value = srcLangCode + "_" + trgLangCode;
            this.options[3] = new Option();
            this.options[3].name = "profile";
            // Uses the code of the profile at ActiveProfile in the settings' profile list.
            this.options[3].value = sessionOptions.GeneralSettings.Profiles[sessionOptions.GeneralSettings.ActiveProfile].Code;
            this.options[4] = new Option();
            this.options[4].name = "tr.altmeaning_marker";
            this.options[4].value = "";
            this.options[5] = new Option();
            this.options[5].name = "tr.nfw_marker";
            this.options[5].value = "";
            this.options[6] = new Option();
            this.options[6].name = "tr.ud_marker";
            this.options[6].value = "";
            this.options[7] = new Option();
            this.options[7].name = "tr.tm_marker";
            this.options[7].value = "";
            this.options[8] = new Option();
            this.options[8].name = "text_filter_pars";
            this.options[8].value = "line";
        }

        public override TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            // The OR adds TLS 1.2 to the protocols already enabled. ServicePointManager is
            // process-wide, so this also affects other connections.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            TranslationResult result = new TranslationResult();
            Request request = new Request();
            // request.option refers to the same array as this.options, so writing slot 9 replaces
            // the previous call's input.
            request.option = this.options;
            request.option[9] = new Option();
            request.option[9].name = "input_text";
            request.option[9].value = segm.PlainText;
            try
            {
                Response response = this.ws.Translate(request);
                string sysOut = null;
                bool hasError = false;
                string sysError = null;
                string sysErrno = null;
                // The reply is a flat option list. An "error" entry marks failure, and "errno"
                // supplies its code, shown as "n/a" when absent.
                foreach (Option opt in response.option)
                {
                    if (opt.name == "error")
                    {
                        hasError = true;
                        sysError = opt.value;
                    }
                    else if (opt.name == "errno")
                    {
                        sysErrno = opt.value;
                    }
                    else if (opt.name == "output_text")
                    {
                        sysOut = opt.value;
                    }
                }
                if (hasError)
                {
                    throw new Exception(String.Format("Systran MT error: [{0}] {1}", sysErrno ?? "n/a", sysError));
                }

                // Rebuilds the target segment from the returned text and the source segment's
                // inline tags.
                result.Translation = SegmentBuilder.CreateFromTrimmedStringAndITags(sysOut, segm.ITags);
            }
            catch (Exception exp)
            {
                result.Exception = new MTException(LocalizationHelper.Instance.GetResourceString("Translation.Error"), LocalizationHelper.Instance.GetEnglishString("Translation.Error"), exp);
            }

            return result;
        }

        public override TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            TranslationResult[] result = new TranslationResult[segs.Length];
            for (int tLoop = 0; tLoop < result.Length; tLoop++)
            {
                result[tLoop] = new TranslationResult();
            }
            string[] inputPlainText = new string[segs.Length];
            for (int tLoop = 0; tLoop < segs.Length; tLoop++)
            {
                // Line breaks inside a segment become spaces, so that joining with "\n" gives
                // exactly one line per segment. For example, "a", "b\r\nc" and "d" become "a\nb
                // c\nd", and three output lines are expected back.
                inputPlainText[tLoop] = segs[tLoop].PlainText.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            }
            Request request = new Request();
            request.option = this.options;
            request.option[9] = new Option();
            request.option[9].name = "input_file_data";
            request.option[9].value = Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(string.Join("\n", inputPlainText)));
            try
            {
                Response response = this.ws.Translate(request);
                string[] sysOut = null;
                bool hasError = false;
                string sysError = null;
                string sysErrno = null;
                foreach (Option opt in response.option)
                {
                    if (opt.name == "error")
                    {
                        hasError = true;
                        sysError = opt.value;
                    }
                    else if (opt.name == "errno")
                    {
                        sysErrno = opt.value;
                    }
                    if (opt.name == "output_file_data")
                    {
                        sysOut = UTF8Encoding.UTF8.GetString(Convert.FromBase64String(opt.value)).Split(new char[] { '\n' });
                    }
                }
                if (hasError)
                {
                    throw new Exception(String.Format("Systran MT error: [{0}] {1}", sysErrno ?? "n/a", sysError));
                }
                // A line-count mismatch means outputs cannot be matched to segments, so the whole
                // batch is treated as failed.
                if (sysOut.Length != segs.Length)
                {
                    throw new MTException(LocalizationHelper.Instance.GetResourceString("Translation.Error"), LocalizationHelper.Instance.GetEnglishString("Translation.Error"), null);
                }

                for (int tLoop = 0; tLoop < segs.Length; tLoop++)
                {
                    // Each translation gets its text first, and then all of its source segment's
                    // inline tags are appended at the end.
                    SegmentBuilder builder = new SegmentBuilder();
                    builder.AppendString(sysOut[tLoop]);
                    foreach (InlineTag tag in segs[tLoop].ITags)
                    {
                        builder.AppendInlineTag(tag);
                    }
                    result[tLoop].Translation = builder.ToSegment();
                }
            }
            catch (Exception exp)
            {
                // On any failure every result in the batch gets an MTException wrapping the same
                // cause, even results that were already filled.
                foreach (TranslationResult item in result)
                {
                    item.Exception = new MTException(LocalizationHelper.Instance.GetResourceString("Translation.Error"), LocalizationHelper.Instance.GetEnglishString("Translation.Error"), exp);
                }
            }

            return result;
        }

        public override void Dispose()
        {
            // Releases the web service client created in the constructor.
            this.ws.Dispose();
            base.Dispose();
        }
    }
}
