using System;
using System.Collections.Concurrent;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.TexTraMT
{
    /// <summary>
    /// Lookup session: each segment's plain text goes to the first of the settings' engines that translates the pair;
    /// the translation gets the source's inline tags appended. Translations are kept for the process (the settings form
    /// clears them); a refusal is the segment's error, with the server's message.
    /// </summary>
    public class TexTraSession : ISession
    {
        private static readonly ConcurrentDictionary<string, string> kept = new ConcurrentDictionary<string, string>();

        private readonly ModuleConstants.Language langOrg, langTrans;
        private readonly TexTraOptions options;

        public TexTraSession(string srcLangCode, string trgLangCode, TexTraOptions options)
        {
            langOrg = Language(srcLangCode);
            langTrans = Language(trgLangCode);
            this.options = options;
        }

        /// <summary>The service's language of a host language code (the major language where the code has a region).</summary>
        internal static ModuleConstants.Language Language(string langCode)
        {
            if (ModuleConstants.table_lang3.TryGetValue(langCode ?? "", out ModuleConstants.Language lang))
                return lang;
            return ModuleConstants.table_lang3.TryGetValue((langCode ?? "").Split('-')[0], out lang) ? lang : ModuleConstants.Language.none;
        }

        /// <summary>Forgets the translations kept so far.</summary>
        internal static void clear_result_search_translation() => kept.Clear();

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            return TranslateCorrectSegment(new[] { segm }, null, null)[0];
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            var results = segs.Select(s => new TranslationResult()).ToArray();
            using (var settings = new CommonInfo.Settings(options))
            {
                for (int i = 0; i < segs.Length; i++)
                {
                    try
                    {
                        var sb = new SegmentBuilder();
                        sb.AppendString(Translate(segs[i].PlainText, settings));
                        foreach (InlineTag iTag in segs[i].ITags)
                            sb.AppendInlineTag(iTag);
                        results[i].Translation = sb.ToSegment();
                    }
                    catch (MTException e)
                    {
                        results[i].Exception = e;
                    }
                    catch (Exception e)
                    {
                        results[i].Exception = new MTException(e.Message, e.Message, e);
                    }
                }
            }
            return results;
        }

        private string Translate(string text, CommonInfo.Settings settings)
        {
            string key = (int)langOrg + "\t" + (int)langTrans + "\t" + text;
            if (kept.TryGetValue(key, out string done))
                return done;
            var bean = ModuleBean.GetVeldeVikInfo.get_all_veldevik_info(text, langOrg, langTrans, settings).FirstOrDefault();
            if (bean == null)
                throw new InvalidOperationException(ModuleConstants.get_lang_name(langOrg) + " - " + ModuleConstants.get_lang_name(langTrans));
            var response = ServerAccessor.get_veldevik(bean, settings);
            if (response.is_error)
            {
                string message = response.error_message ?? response.code_message ?? response.code;
                throw new MTException(message, message);
            }
            string translation = ((ModuleBean.VeldeVikInfo)response.value).text_translated;
            kept[key] = translation;
            return translation;
        }

        public void Dispose() { }
    }
}
