/*
 * Finds where bracketed WPML tags occur in an XML string by reading it node by node and scanning
 * only the text runs between other nodes. Each node's raw length is summed into a running offset.
 * Consecutive text nodes are joined so that a tag spanning them still matches, and a run is
 * scanned once a non-text node or the end of input closes it. Matches come back as start and
 * inclusive end offsets.
 */
using RentaZo.Common;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System;

namespace RentaZo.DocConverters.WPMLXLIFF {
    internal static class WPMLTagHelper {
        /// <summary>
        /// A start of 10 and a length of 5 give EndPosition 14, and Length gives back 14 - 10 + 1 =
        /// 5.
        /// </summary>
        internal class WPMLTagLocation {
            public readonly int Index;
            public readonly int EndPosition;
            public int Length { get { return EndPosition - Index + 1; } }

            internal WPMLTagLocation(int start, int length) {
                Index = start;
                EndPosition = start + length - 1;
            }
        }

        internal static List<WPMLTagLocation> FindWPMLTagsInXml(string xml, string wpmlTagRegexText) {
            // The caller's pattern is inserted unescaped between literal square brackets, so it is
            // read as regex syntax.
            Regex wpmlTagRegex = new Regex(@"\[" + wpmlTagRegexText + @"\]");
            var wpmlTagLocations = new List<WPMLTagLocation>();

            using (var ms = new MemoryStream()) {
                using (var sw = new StreamWriter(ms, Encoding.UTF8)) {
                    sw.Write(xml);
                    sw.Flush();
                    ms.Position = 0;

                    using (var sr = new StreamReader(ms)) {
                        using (var xr = new RentaZoXmlReader(sr)) {
                            // Offset just past the last node read, summed from each node's
                            // FullValue length.
                            int absoluteIndex = 0;
                            string text = null;
                            while (!xr.EOF) {
                                xr.Read();
                                if (xr.State == RentaZoXmlReaderStates.Text) { // the built reader reads white space, significant or not, as text
                                    text = appendValue(text, xr.FullValue);
                                } else if (xr.State != RentaZoXmlReaderStates.Text) {
                                    var locations = findWPMLTagLocationsInText(text, absoluteIndex, wpmlTagRegex);
                                    if (locations != null) {
                                        wpmlTagLocations.AddRange(locations);
                                    }
                                    text = null;
                                } else {
                                    text = appendValue(text, xr.FullValue);
                                }
                                absoluteIndex += xr.FullValue.Length;
                            }

                            // A text run still open when input ends is scanned here.
                            var lastLocations = findWPMLTagLocationsInText(text, absoluteIndex, wpmlTagRegex);
                            if (lastLocations != null) {
                                wpmlTagLocations.AddRange(lastLocations);
                            }
                        }
                    }
                }
            }

            return wpmlTagLocations;
        }

        private static string appendValue(string text, string value) {
            if (text == null) {
                text = value;
            } else {
                text += value;
            }
            return text;
        }

        /// <summary>
        /// pos is the offset where the run ends, so a match at m.Index in a run of length L starts
        /// at pos - (L - m.Index); a run "ab[x]" ending at 20 puts [x] at 17. Returns null, not an
        /// empty list, when there is no run or no match.
        /// </summary>
        private static List<WPMLTagLocation> findWPMLTagLocationsInText(string value, int pos, Regex wpmlTagRegex) {
            if (value == null) {
                return null;
            }

            MatchCollection wpmlMatches = wpmlTagRegex.Matches(value);
            if (wpmlMatches.Count == 0) {
                return null;
            }

            List<WPMLTagLocation> res = new List<WPMLTagLocation>();
            foreach (Match m in wpmlMatches) {
                res.Add(new WPMLTagLocation(pos - (value.Length - m.Index), m.Length));
            }
            return res;
        }
    }
}
