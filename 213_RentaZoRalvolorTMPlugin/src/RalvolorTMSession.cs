/*
 * Answers a segment lookup by sending the segment's plain text to the remote service and turning
 * each returned match at or above the caller's threshold into a TMPluginHit. The source side of a
 * hit is rebuilt character by character from the returned text. The target side gets the returned
 * translation, optionally with whole-segment bold, italic or underline copied from the queried
 * segment, and optionally with the queried segment's tags appended. Settings are read from the
 * RalvolorTMSettings singleton for each hit, and a failure inside the lookup leaves the method as
 * a TMPluginException carrying a localized message and an English one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.TMInterfaces;
using RentaZo.Addins.Common.Utils;
using System.Net;

namespace RentaZo.RalvolorTMPlugin
{
    class RalvolorTMSession : SessionBase
    {
        public RalvolorTMSession()
            : base()
        { }
        public override TMPluginHit[] Lookup(Addins.Common.DataStructures.Segment segment, Addins.Common.DataStructures.Segment precedingSegment, Addins.Common.DataStructures.Segment followingSegment, int matchThreshold)
        {
            try
            {
                var ralvolorResponse = RalvolorTMServiceHelper.LookupInRalvolor(segment.PlainText);
                List<TMPluginHit> TMPluginHitCollection = new List<TMPluginHit>();
                foreach (var t in ralvolorResponse.Segment)
                {
                    // Fuzzy is a fraction while matchThreshold is a percentage: a match with Fuzzy
                    // 0.85 gives 85, which passes a threshold of 80 but not one of 90.
                    if (t.Fuzzy * 100>=matchThreshold)
                    {
                        Addins.Common.DataStructures.SegmentBuilder sourceBuilder = new Addins.Common.DataStructures.SegmentBuilder();
                        // The source text carries no formatting or tags; only its characters are
                        // copied.
                        for (int k = 0; k < t.Src.Length; k++)
                        {
                            sourceBuilder.AppendChar(t.Src[k]);
                        }
                        RentaZo.Addins.Common.DataStructures.Segment sourceSeg = sourceBuilder.ToSegment();

                        Addins.Common.DataStructures.SegmentBuilder targetBuilder = new Addins.Common.DataStructures.SegmentBuilder();
                        bool isWholeSegmentBold, isWholeSegmentItalic, isWholeSegmentUnderlined;
                        isWholeSegmentBold = isWholeSegmentItalic = isWholeSegmentUnderlined = false;
                        // When this option is off, all three flags stay false and the translation
                        // is appended without formatting.
                        if (RalvolorTMSettings.Instance.AdjustBIU == true)
                        {
                            determineEntireSegmentFormatings(segment, out isWholeSegmentBold, out isWholeSegmentItalic, out isWholeSegmentUnderlined);
                        }
                        // The whole translation is appended as one run, so each flag applies to
                        // all of it or to none of it.
                        targetBuilder.AppendString(t.Tgt, isWholeSegmentBold, isWholeSegmentItalic, isWholeSegmentUnderlined, false, false);
                        if (RalvolorTMSettings.Instance.InsertRequiredTags==true)
                        {
                            // Tags are not placed inside the translation: each inline tag of the
                            // queried segment, and a structural tag for each structural position,
                            // is appended after the text in source order.
                            for (int k = 0; k < segment.Length; k++)
                            {
                                if (segment[k].IsInlineTag)
                                {
                                    targetBuilder.AppendInlineTag(segment.GetInlineTagAtPos(k));
                                }
                                else if (segment[k].IsStructuralTag)
                                {
                                    targetBuilder.AppendStructuralTag();
                                }
                            }
                        }
                        Addins.Common.DataStructures.Segment targetSeg = targetBuilder.ToSegment();

                        TMPluginEntry tPluginEntry = new TMPluginEntry(sourceSeg, targetSeg, DateTime.Now, t.User, "Ralvolor TM", "Ralvolor", RalvolorTMSettings.Instance.UserName, "Ralvolor");
                        // The hit score is the percentage truncated toward zero by the int cast,
                        // so Fuzzy 0.857 gives 85.
                        TMPluginHit tPluginHit = new TMPluginHit(tPluginEntry, (int)(t.Fuzzy * 100), 0);
                        TMPluginHitCollection.Add(tPluginHit);
                    }
                }
                return TMPluginHitCollection.ToArray();
            }
            catch (WebException e)
            {
                string s1, s2;
                if (e.Status == WebExceptionStatus.ConnectFailure)
                {
                    s1 = "The remote service could not be contacted.";
                    s2 = LocalizationHelper.Instance.GetResourceString("ConnectFailure");
                }
                else if (e.Status == WebExceptionStatus.NameResolutionFailure)
                {
                    s1 = "The remote service could not be contacted.";
                    s2 = LocalizationHelper.Instance.GetResourceString("NameResolutionFailure");
                }
                else if (e.Status == WebExceptionStatus.Timeout)
                {
                    s1 = "No response was received during the time-out period for a request.";
                    s2 = LocalizationHelper.Instance.GetResourceString("Timeout");
                }
                else if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    s1 = "The response received from the server was complete but indicated a protocol-level error.";
                    s2 = LocalizationHelper.Instance.GetResourceString("ProtocolError");
                }
                else
                {
                    s1 = String.Format("Lookup error: {0}", e.Message);
                    s2 = String.Format(LocalizationHelper.Instance.GetResourceString("LookupError"), e.Message);
                }
                throw new RentaZo.TMInterfaces.TMPluginException(s2, s1, null);
            }
            catch (Exception e)
            {
                string s1 = String.Format("Lookup error: {0}", e.Message);
                string s2 = String.Format(LocalizationHelper.Instance.GetResourceString("LookupError"), e.Message);
                throw new RentaZo.TMInterfaces.TMPluginException(s2, s1, null);
            }
        }



        public override void Dispose()
        {

        }

        /// <summary>
        /// A flag ends true only when every non-marker character of the segment has that
        /// formatting; markers are skipped. An empty segment, or one made only of markers, gives
        /// all three false. For text "ab" with both characters bold and only "a" italic, the result
        /// is bold true, italic false and underline false.
        /// </summary>
        private static void determineEntireSegmentFormatings(Addins.Common.DataStructures.Segment seg, out bool bold, out bool italic, out bool underline)
        {
            underline = bold = italic = false;

            if (seg.Length > 0)
            {
                int firstRealTextIndex = -1;
                for (int i = 0; i < seg.Length; i++)
                {
                    if (!seg[i].IsMarker)
                    {
                        firstRealTextIndex = i;
                        break;
                    }
                }

                if (firstRealTextIndex != -1)
                {
                    underline = bold = italic = true;
                    for (int i = firstRealTextIndex; i < seg.Length; i++)
                    {
                        if (!seg[i].IsMarker)
                        {
                            if (!seg[i].IsFmtBold)
                            {
                                bold = false;
                            }
                            if (!seg[i].IsFmtItalic)
                            {
                                italic = false;
                            }
                            if (!seg[i].IsFmtUnderline)
                            {
                                underline = false;
                            }
                        }
                    }
                }
            }
        }


    }
}
