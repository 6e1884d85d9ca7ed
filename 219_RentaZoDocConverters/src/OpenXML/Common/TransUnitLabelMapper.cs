/*
 * Builds a lookup from each trans-unit id to the label numbers written inside it as #L<digits>#
 * markers, read from a UTF-16 XML file at construction. The constructor walks the file token by
 * token with RentaZoXmlReader and collects matches from both text content and attribute values.
 * The finished map is read through the indexer or the TransUnitLabels property, which exposes the
 * live dictionary rather than a copy.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using System.Text.RegularExpressions;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.OpenXML.Common
{
    public class TransUnitLabelMapper
    {
        /// <summary>
        /// Key is the trans-unit id; value lists label numbers in the order found, duplicates kept.
        /// </summary>
        private readonly Dictionary<string, List<string>> transunitlabels = new Dictionary<string, List<string>>();
        /// <summary>
        /// Throws KeyNotFoundException for an id that was never mapped.
        /// </summary>
        public List<string> this[string index] => transunitlabels[index];
        public Dictionary<string, List<string>> TransUnitLabels => transunitlabels;

        public TransUnitLabelMapper(string filepath)
        {
            using (var rfile = DocConverterFileSystem.Default.File.OpenRead(filepath))
            {
                // Encoding.Unicode reads the file as UTF-16 little-endian, and false turns off
                // byte-order-mark detection, so a UTF-8 file would be misread.
                using (var stream = new RentaZoXmlReader(new System.IO.StreamReader(rfile, System.Text.Encoding.Unicode, false), null, false))
                {
                    Regex _rx = new Regex("#L[0-9]+#");
                    while (!stream.EOF)
                    {
                        stream.Read();
                        if ((stream.State == RentaZoXmlReaderStates.stag) && (stream.Tag.Name == "trans-unit"))
                        {
                            string id = null;
                            foreach (RentaZoXmlAttr attr in stream.Tag.Attributes)
                            {
                                if (attr.Name == "id")
                                {
                                    id = attr.Value;
                                    break;
                                }
                            }

                            // A trans-unit with no id attribute aborts the whole mapping.
                            if (id == null)
                                throw new Exception();

                            var labels = new List<string>();
                            // A self-closing trans-unit gets an empty label list.
                            if (stream.Tag.Type != RentaZoXmlITagType.OpenClose)
                            {
                                stream.Read();
                                // Only an opening trans-unit start tag ends the scan; closing tags
                                // do not.
                                while (!(stream.State == RentaZoXmlReaderStates.stag && stream.Tag.Type == RentaZoXmlITagType.Open && stream.Tag.Name == "trans-unit"))
                                {
                                    if (stream.State == RentaZoXmlReaderStates.sbase)
                                    {
                                        MatchCollection _matches = _rx.Matches(stream.Value);
                                        foreach (Match _match in _matches)
                                        {
                                            // Strips the leading "#L" and trailing "#": "#L12#"
                                            // has length 5, so Substring(2, 2) gives "12".
                                            string foundtag = _match.Value.Substring(2, _match.Value.Length - 3);
                                            labels.Add(foundtag);
                                        }

                                    }
                                    if (stream.State == RentaZoXmlReaderStates.stag)
                                    {
                                        RentaZoXmlITag tag = stream.Tag;
                                        foreach (RentaZoXmlAttr attr in tag.Attributes)
                                        {
                                            MatchCollection _matches = _rx.Matches(attr.Value);
                                            foreach (Match _match in _matches)
                                            {
                                                string foundtag = _match.Value.Substring(2, _match.Value.Length - 3);
                                                labels.Add(foundtag);
                                            }
                                        }
                                    }
                                    stream.Read();
                                }
                            }
                            // Dictionary.Add throws ArgumentException if the same id appears
                            // twice.
                            transunitlabels.Add(id, labels);
                        }
                    }
                    stream.Close();
                }
            }
        }
    }
}
