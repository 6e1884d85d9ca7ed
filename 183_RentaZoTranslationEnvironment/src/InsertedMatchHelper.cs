/*
 * Builds InsertedMatch records for the translation grid from the various hit kinds. The IFuzzyHit
 * extension tests the hit's runtime type in a fixed sequence. It takes the source and target
 * segments, a two-part display name and the match rates. Anything it doesn't recognise goes to the
 * plugin helper, which throws when that check also fails. Separate overloads cover plugin hits,
 * live and manual MT hits, embedded MT hits and two fixed engines. The MT paths can replace the
 * target and append an engine name taken from the hit info.
 */
using System;
using System.Text;

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TMInterfaces;
using RentaZo.Termbase.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment
{
    public static class InsertedMatchHelper
    {
        /// <summary>
        /// Type bytes passed as the first InsertedMatch argument. MTMatchType shares the value 1
        /// with TMPluginMatchType, so those two kinds carry the same byte.
        /// </summary>
        private const byte TMMatchType = 0;
        private const byte TMPluginMatchType = 1;
        private const byte MTMatchType = 1;
        private const byte XTranslateMatchType = 2;

        #region TM
        
        /// <summary>
        /// Helper method which can create an InsertedMatch for the translation grid.
        /// </summary>
        /// <param name="h">Hit, which we will use for make the InsertedMatch object</param>
        /// <param name="multiple">If multiple translation is allowed or not</param>
        /// <param name="storePatchedMatchRate">Whether the patched matchrate works or not.</param>
        /// <returns></returns>
        public static InsertedMatch CreateInsertedMatch(this IFuzzyHit h, bool multiple, bool storePatchedMatchRate = false)
        {
            #region TMHit
            // The checks run in this order and the first matching type returns. TM-like hits share
            // the name format "resource / user".
            if (h is TranslationMemory.Common.TMHit)
            {
                TranslationMemory.Common.TMHit hit = (TranslationMemory.Common.TMHit)h;
                

                return new InsertedMatch(TMMatchType, hit.SourceSegment, hit.TargetSegment,
                                         string.Format("{0} / {1}", hit.SourceResourceName, hit.UserName),
                                         hit.MatchRate, 0, multiple, hit.HitForOriginalSegementVersion, false, null, null);
            }
            #endregion
            
            #region CorpusHit
            // Corpus hits name the source resource and the corpus row's document. They pass false
            // where TM hits pass HitForOriginalSegementVersion.
            if (h is CorpusHit)
            {
                CorpusHit corpusHit = (CorpusHit)h;

                InsertedMatch match = new InsertedMatch(TMMatchType, corpusHit.SourceSegment, corpusHit.TargetSegment,
                                         string.Format("{0} / {1}", corpusHit.SourceResourceName, corpusHit.CorpusRow.DocumentName),
                                         corpusHit.MatchRate, 0, multiple, false, false, null, null);

                return match;
            }
            #endregion
            
            #region TMHitClient
            if (h is TranslationMemory.Common.TMHitClient)
            {
                TranslationMemory.Common.TMHitClient hit = (TranslationMemory.Common.TMHitClient)h;
                return new InsertedMatch(TMMatchType, hit.SourceSegment, hit.TargetSegment,
                                         string.Format("{0} / {1}", hit.SourceResourceName, hit.UserName),
                                         hit.MatchRate, 0, multiple, hit.HitForOriginalSegementVersion, false, null, null);
                                         
            }
            #endregion
            
            #region EmbeddedFuzzyHit
            // Embedded hits use Origin instead of a resource name, and their MatchRate is cast to
            // int.
            if (h is EmbeddedFuzzyHit)
            {
                EmbeddedFuzzyHit hit = (EmbeddedFuzzyHit)h;
                return new InsertedMatch(TMMatchType, hit.SourceSegment, hit.TargetSegment,
                                         string.Format("{0} / {1}", hit.Origin, hit.UserName),
                                         (int)hit.MatchRate, 0, multiple, false, false, null, null);
            }
            #endregion
            
            #region PatchedCorpusHit
            if (h is TranslationEnvironment.Common.PatchedCorpusHit) {
                TranslationEnvironment.Common.PatchedCorpusHit hit = (TranslationEnvironment.Common.PatchedCorpusHit) h;

                // With storePatchedMatchRate, the patched and original rates are stored
                // separately; without it, only the original rate is stored, as the main rate. E.g.
                // patched 95 and original 80 give 95 and 80 when true, and 80 and 0 when false.
                int matchRateForPatchedHit = storePatchedMatchRate ? hit.MatchRate : hit.OriginalMatchRate;
                int matchRateForOriginalHit =  storePatchedMatchRate ? hit.OriginalMatchRate : 0;

                return new InsertedMatch(TMMatchType, hit.SourceSegment,
                                         hit.TargetSegment,
                                         string.Format("{0} / {1}", hit.SourceResourceName,
                                                       hit.OriginalCorpusHit.CorpusRow.DocumentName),
                                         matchRateForPatchedHit,
                                         matchRateForOriginalHit, multiple, false, false, null, null);
            }
            #endregion
            
            #region PatchedTMHit
            // Same rate selection as the patched corpus case, but the name uses the user name
            // instead of the corpus document.
            if (h is TranslationEnvironment.Common.PatchedTMHit)
            {
                TranslationEnvironment.Common.PatchedTMHit hit = (TranslationEnvironment.Common.PatchedTMHit) h;
                
                int matchRateForPatchedHit = storePatchedMatchRate ? hit.MatchRate : hit.OriginalMatchRate;
                int matchRateForOriginalHit =  storePatchedMatchRate ? hit.OriginalMatchRate : 0;
                
                return new InsertedMatch(TMMatchType, hit.SourceSegment, hit.TargetSegment,
                                         string.Format("{0} / {1}", hit.SourceResourceName, hit.UserName),
                                         matchRateForPatchedHit,
                                         matchRateForOriginalHit, multiple, false, false, null, null);
            }
            #endregion

            #region TMPluginHit
            // Any hit not matched by the checks above ends up here.
            return createInsertedMatchTMPlugin(h, multiple);
            #endregion
        }

        private static InsertedMatch createInsertedMatchTMPlugin(this IFuzzyHit h, bool multiple)
        {
            // Plugin hits use the plugin name as the display name. They pass false for multiple
            // and for both flags, whatever the caller asked for.
            if (h is TranslationEnvironment.Common.AddinAdapters.TMPluginHit)
            {
                TranslationEnvironment.Common.AddinAdapters.TMPluginHit hit = (TranslationEnvironment.Common.AddinAdapters.TMPluginHit)h;
                return new InsertedMatch(TMPluginMatchType, hit.SourceSegment, hit.TargetSegment,
                                         hit.PluginName, hit.MatchRate, 0, false, false, false, null, null);
            }
            // Reached for any hit type that none of the checks recognise; it is thrown without a
            // message.
            throw new ArgumentException();
        }
        
        /// <summary>
        /// Helper method which can create an InsertedMatch for the translation grid.
        /// </summary>
        /// <param name="h"> Hit, which we will use for make the InsertedMatch object</param>
        /// <param name="multiple">If multiple translation is allowed or not</param>
        /// <returns></returns>
        public static InsertedMatch CreateInsertedMatch(this TMPluginHit hit, bool multiple)
        {
            // Converts the entry's segments with SegmentConverter and stores match rate 0, because
            // this overload reads no rate from the hit. The multiple argument is ignored.
            return new InsertedMatch(TMPluginMatchType,
                                      TranslationEnvironment.Common.AddinAdapters.SegmentConverter.Convert(hit.Entry.SourceSegment),
                                      TranslationEnvironment.Common.AddinAdapters.SegmentConverter.Convert(hit.Entry.TargetSegment),
                                      hit.PluginName, 0, 0, false, false, false, null, null);
        }
        #endregion
        
        #region MT
        /// <summary>
        /// Helper method which can create an InsertedMatch for the translation grid.
        /// </summary>
        /// <param name="hit">MachineTranslatableHit, which we will use for make the InsertedMatch object</param>
        /// <param name="targetSegment">TargetSegment of the InsertedMatch If it would be null, we will use the targetsegment of the hit so we will make in this case an outright transaltion.</param>
        /// <returns></returns>
        public static InsertedMatch CreateInsertedMatch(this TranslationEnvironment.Common.MachineTranslatableHit hit, Segment targetSegment = null)
        {
            byte type = MTMatchType;
            Segment src = hit.GetText1;
            // A target supplied by the caller replaces the MT output; null keeps the hit's own
            // second text.
            Segment tgt = targetSegment ?? hit.GetText2;
            
            // The display name is the localized MT label followed by the source name. That source
            // name gets an engine suffix when GetMTHitSourceName detects that case.
            string name = string.Format("{0} / {1}", RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.InsertedMatch.MT"), GetMTHitSourceName(hit.PluginName, hit.Info));
            
            /* matchRate, matchRateForOriginalHit */
            int matchRate = 0, matchRateForOriginalHit = 0;
            
            bool versioningHit = false;
            bool patchedHit    = false;
            bool justProtected = false;
            string confidenceProviderName = hit.ConfidenceProviderName;

            double? confidence = hit.Confidence;
            
            // Unlike the manual overload, this one passes the hit's confidence and provider name.
            // The rates stay 0 and all three flags stay false.
            InsertedMatch insertedMatch = new InsertedMatch(type, src, tgt, name, 
                                      matchRate, matchRateForOriginalHit, 
                                      versioningHit, patchedHit, 
                                      justProtected, confidence, confidenceProviderName);

            return insertedMatch;
        }

        private static string GetMTHitSourceName(string pluginName, string hitInfo)
        {
            // Only plugin names containing the checked text, with non-empty info, get the engine
            // suffix; every other name is returned unchanged.
            if (isIntentoMTHit(pluginName, hitInfo))
            {
                return AddEngineNameToIntentoPluginName(pluginName, hitInfo);
            }
            return pluginName;
        }

        private static bool isIntentoMTHit (string pluginName, string hitInfo)
        {
            // A null pluginName makes the lifted comparison null >= 0, which is false, so null
            // names never match. The substring test ignores case.
            return (pluginName?.IndexOf("Intento", StringComparison.OrdinalIgnoreCase) >= 0 &&
                    !string.IsNullOrEmpty(hitInfo));
        }

        private static string AddEngineNameToIntentoPluginName(string pluginName, string info)
        {
            string keyword = "translated using";
            // The engine is the trimmed text after the keyword, or the whole trimmed info when the
            // keyword is absent. E.g. info "Text translated using Y " with plugin "X" yields "X /
            // Y".
            int i = info.IndexOf(keyword);
            string engine = i < 0 ? info.Trim() : info.Substring(i + keyword.Length).Trim();
            return pluginName + " / " + engine;
        }

        public static InsertedMatch CreateInsertedMatch(this TranslationEnvironment.Common.ManualMachineTranslatableHit hit,
                                                        Segment targetSegment = null)
        {
            byte type = MTMatchType;
            Segment src = hit.GetText1;
            Segment tgt = targetSegment ?? hit.GetText2;
            
            // Same naming and target fallback as the live MT overload, but no confidence data is
            // passed.
            string name = string.Format("{0} / {1}", RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.InsertedMatch.MT"), GetMTHitSourceName(hit.PluginName, hit.Info));
            
            /* matchRate, matchRateForOriginalHit */
            int matchRate = 0, matchRateForOriginalHit = 0;
            
            bool versioningHit = false;
            bool patchedHit    = false;
            bool justProtected = false;

            return new InsertedMatch(type, src, tgt, name, 
                                      matchRate, matchRateForOriginalHit, 
                                      versioningHit, patchedHit, 
                                      justProtected);
        }

        public static InsertedMatch CreateInsertedMatch(this EmbeddedMTHit hit)
        {
            /* matchRate, matchRateForOriginalHit */
            int matchRate = 0, matchRateForOriginalHit = 0;
            
            bool versioningHit = false;
            bool patchedHit    = false;
            bool justProtected = false;
            
            // Embedded MT hits use the hit's Origin as the display name and take both segments
            // straight from the hit.
            return new InsertedMatch(MTMatchType, 
                                     hit.GetText1, hit.GetText2, 
                                     hit.Origin, matchRate, matchRateForOriginalHit, 
                                     versioningHit, patchedHit, 
                                     justProtected);
        }
        
        public static InsertedMatch CreateAsiaOnline(Segment source, Segment target)
        {
            /* matchRate, matchRateForOriginalHit */
            int rowMatchRate = 0, matchRateForOriginalHit = 0;
            
            bool versioningHit = false;
            bool patchedHit    = false;
            bool justProtected = false;

            // A fixed name string and zero rates; the caller supplies both segments.
            return new InsertedMatch(MTMatchType, source, target, "AsiaOnline", rowMatchRate,
                                     matchRateForOriginalHit, versioningHit, patchedHit, justProtected);
        }

        public static InsertedMatch CreateXTranslate (Segment source, Segment target)
        {
            // A fixed match rate of 102 is stored for every match built here, and the name comes
            // from a localized resource string.
            int rowMatchRate = 102;
            int matchRateForOriginalHit = 0;
            bool versioningHit = false;
            bool patchedHit = false;
            bool justProtected = false;

            return new InsertedMatch(XTranslateMatchType,
                                     source, target,
                                     RentaZoResourceManager.Instance.GetTrickyString ("ReviewPane.InsertedMatch.XTranslate"),
                                     rowMatchRate, matchRateForOriginalHit,
                                     versioningHit, patchedHit, justProtected);
        }
        #endregion
    }
}
