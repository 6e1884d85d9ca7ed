/*
 * Copies an HTML file to a new UTF-8 file while switching its text direction from the source to
 * the target direction. WriteFileWithInvertDirectionAttributes streams the input through
 * RentaZoXmlReader and hands every start tag to writeTagWithInvertedDirectionAttributes to be
 * rebuilt. All other content is copied as read, with text-align values swapped in some of it. When
 * sourceRTL equals targetRTL nothing is changed, but tags are still written out again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.XPath;
using System.IO.Compression;
using Bridarix.Utils;

using RentaZo.Common.Resources;

namespace RentaZo.Common {
    public static class HtmlPreviewBidiHelper {
        public static void WriteFileWithInvertDirectionAttributes(string fileName, string newFileName, bool sourceRTL, bool targetRTL) {
            // The output file is overwritten, not appended to, because the append argument is
            // false.
            using (StreamWriter sw = new StreamWriter(newFileName, false, System.Text.Encoding.UTF8)) {
                using (StreamReader sr = new StreamReader(fileName, System.Text.Encoding.UTF8)) {
                    using (RentaZoXmlReader reader = new RentaZoXmlReader(sr, null, false)) {
                        while (!reader.EOF) {
                            reader.Read();
                            // For start tags this raw text is not used; the tag is written again
                            // from reader.Tag instead.
                            String ws = reader.FullValue;
                            if (reader.State == RentaZoXmlReaderStates.stag) {
                                writeTagWithInvertedDirectionAttributes(sw, reader.Tag, sourceRTL, targetRTL);
                            } else {
                                // Only these three states get the text-align swap. The match is
                                // exact, so "text-align: right" with a space is left as it is.
                                if ((reader.State == RentaZoXmlReaderStates.sbase) || (reader.State == RentaZoXmlReaderStates.scdata) || (reader.State == RentaZoXmlReaderStates.sscript)) {
                                    if (sourceRTL && !targetRTL) {
                                        ws = ws.Replace("text-align:right", "text-align:left");
                                    } else if (!sourceRTL && targetRTL) {
                                        ws = ws.Replace("text-align:left", "text-align:right");
                                    }
                                }
                                sw.Write(ws);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the tag from its name, type and attributes, so the original spacing and quoting
        /// are lost. Values are changed in place on the attribute objects it shares with
        /// tag.Attributes.
        /// </summary>
        private static void writeTagWithInvertedDirectionAttributes(StreamWriter sw, RentaZoXmlITag tag, bool sourceRTL, bool targetRTL) {
            sw.Write("<");
            if (tag.Type == RentaZoXmlITagType.Close) sw.Write("/");
            sw.Write(tag.Name);

            // Copying into a list lets a dir attribute be added without changing the tag's array.
            List<RentaZoXmlAttr> attributes = new List<RentaZoXmlAttr>(tag.Attributes);

            // Only an opening html tag with no dir gets one. It is given the source direction so
            // that the loop below flips it: for RTL to LTR, "rtl" is added and then written as
            // "ltr".
            if ((tag.Name.ToLowerInvariant() == "html") && (tag.Type == RentaZoXmlITagType.Open)) {
                if (attributes.Count(a => a.Name.ToLowerInvariant() == "dir") == 0) {
                    RentaZoXmlAttr directionAttr = new RentaZoXmlAttr();
                    directionAttr.Name = "dir";
                    if (sourceRTL && !targetRTL) {
                        directionAttr.Value = "rtl";
                        attributes.Add(directionAttr);
                    } else if (!sourceRTL && targetRTL) {
                        directionAttr.Value = "ltr";
                        attributes.Add(directionAttr);
                    }
                }
            }


            foreach (var attr in attributes) {
                if (attr.Name.ToLowerInvariant() == "dir") {
                    if (sourceRTL && !targetRTL && attr.Value?.ToLowerInvariant() == "rtl") {
                        attr.Value = "ltr";
                    } else if (!sourceRTL && targetRTL && attr.Value?.ToLowerInvariant() == "ltr") {
                        attr.Value = "rtl";
                    }
                }
                // This applies to every attribute, not only style, and null values stay null.
                if (sourceRTL && !targetRTL) {
                    attr.Value = attr.Value?.Replace("text-align:right", "text-align:left");
                } else if (!sourceRTL && targetRTL) {
                    attr.Value = attr.Value?.Replace("text-align:left", "text-align:right");
                }
                sw.Write(" " + attr.Name);
                sw.Write("=");
                char quote = '\"';
                // A value that contains a double quote is wrapped in single quotes.
                if (attr.Value != null && attr.Value.Contains("\"")) quote = '\'';
                sw.Write(quote);
                sw.Write(attr.Value);
                sw.Write(quote);
            }
            if (tag.Type == RentaZoXmlITagType.OpenClose) sw.Write(" /");
            sw.Write(">");
        }
    }
}
